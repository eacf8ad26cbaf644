using UnityEngine;

namespace Soapbox
{
    /// <summary>
    /// Base for objects restored by ResetManager; registers in Start and unregisters when
    /// destroyed.
    /// </summary>
    public abstract class ResetableObject : MonoBehaviour
    {
        // all objects must implement an OnResetGame function for cleanly resetting.
        public abstract void OnResetGame();

        /// <summary>
        /// Subclasses that override Start must call base.Start or they never get reset.
        /// </summary>
        protected virtual void Start()
        {
            ResetManager.AddResetObject(this);
        }

        void OnDestroy()
        {
            ResetManager.RemoveResetObject(this);
        }
    }
}
