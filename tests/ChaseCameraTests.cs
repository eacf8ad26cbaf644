using UnityEngine;
using Xunit;

public class ChaseCameraTests
{
    static Transform Camera => GameObject.Find("Main Camera").transform;
    static Transform Car => GameObject.Find("racecar").transform;
    static ChaseCamera Chase => Camera.GetComponent<ChaseCamera>();

    static void AssertNear(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-3f, $"expected {expected}, got {actual}");

    // The camera moves a fifth of the way to 7 behind the car along its velocity, 5 up,
    // and a shake on its rig decays at 2 a second.
    [Fact]
    public void CameraChasesTheCarAndShakeDecays()
    {
        Scene.Load("play", "velocity 1 0 0", "step 1");
        AssertNear(new Vector3(-1.4f, 5f, -4f), Camera.position);

        Chase.Shake(ChaseCamera.ShakeIntensity.Heavy, Camera.position);
        Scene.Run("step 9");
        Assert.NotEqual(Vector3.zero, Camera.parent.localPosition);
        Scene.Run("step 3");
        Assert.Equal(Vector3.zero, Camera.parent.localPosition);
    }

    [Fact]
    public void CameraStepIsCappedFollowsFacingWhenSlowUpInLoopsAndShakeHoldsWhilePaused()
    {
        Scene.Load("play", "velocity 0.2 0 0");
        Car.position = new Vector3(100f, 0f, 0f);
        Scene.Run("step 1");
        AssertNear(new Vector3(0f, 5f, -5f) + new Vector3(100f, 0f, -2f) / new Vector3(100f, 0f, -2f).magnitude * 5f, Camera.position);

        Scene.Run("reset", "enter CameraZone");
        Car.rotation = Quaternion.AngleAxis(180f, Vector3.forward);
        Scene.Run("step 1");
        AssertNear(new Vector3(0f, 3f, -5.6f), Camera.position);
        Assert.True(Camera.up.y < 0f);

        Chase.Shake(ChaseCamera.ShakeIntensity.Heavy, Camera.position);
        Scene.Run("step 1");
        Vector3 shake = Camera.parent.localPosition;
        Time.timeScale = 0f;
        Scene.Run("step 20");
        Assert.Equal(shake, Camera.parent.localPosition);
    }

    // A camera zone turns loop mode on while the car is inside, and off when it leaves.
    [Fact]
    public void CameraZoneSetsLoopModeWhileTheCarIsInside()
    {
        Scene.Load("play", "enter CameraZone");
        Assert.True(Chase.IsInLoop());
        Scene.Run("reset");
        Assert.False(Chase.IsInLoop());
        Scene.Run("step 1");
        Assert.True(Chase.IsInLoop());
        Scene.Run("exit CameraZone");
        Assert.False(Chase.IsInLoop());
    }
}
