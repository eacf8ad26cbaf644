// Stand-in for Unity's Input System and TextMeshPro, written from the scripts' calls: input values
// that the host makes with their value, and a text that holds its string.
namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
    }

    public class InputAction
    {
    }

    public class InputValue
    {
        readonly object mValue;

        public InputValue(object value) => mValue = value;

        public TValue Get<TValue>() where TValue : struct => (TValue)mValue;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text { get; set; }
    }
}
