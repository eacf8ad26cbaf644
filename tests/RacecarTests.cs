using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using Xunit;

public class RacecarTests
{
    static Rigidbody Body => Scene.Find<Rigidbody>("racecar");
    static bool Shown(string name) => GameObject.Find(name) != null;
    static int Count(string output, string sound) => Regex.Matches(output, "sound: " + sound).Count;

    // The title shows and the car is held until Play, which starts the game with a voice.
    [Fact]
    public void TitleHoldsTheCarUntilPlay()
    {
        Scene.Load("step 1");
        Assert.True(Shown("title_screen"));
        Assert.False(Shown("reset_prompt"));
        Assert.True(Body.isKinematic);

        string output = Scene.Run("play");
        Assert.False(Shown("title_screen"));
        Assert.False(Body.isKinematic);
        Assert.Equal(1, Count(output, "DriverStart_[12]"));
    }

    // The front wheels take the axis times a limit between 30 (at rest) and 25 (speed 10).
    [Fact]
    public void SteeringTurnsTheFrontWheelsWithinTheSpeedLimit()
    {
        Scene.Load("play", "velocity 0 0 5", "steer 0.5");
        Assert.Equal(13.75f, Scene.Find<WheelCollider>("wheel_front_left").steerAngle, 3);
        Assert.Equal(13.75f, Scene.Find<WheelCollider>("wheel_front_right").steerAngle, 3);
        Assert.Equal(0f, Scene.Find<WheelCollider>("wheel_rear_left").steerAngle);
        Assert.Equal(0f, Scene.Find<WheelCollider>("wheel_rear_right").steerAngle);
    }

    [Fact]
    public void SteeringLimitIsThirtyAtRestAndTwentyFiveFromSpeedTen()
    {
        Scene.Load("play", "steer 1");
        Assert.Equal(30f, Scene.Find<WheelCollider>("wheel_front_left").steerAngle, 3);
        Scene.Run("velocity 0 0 20", "steer -1");
        Assert.Equal(-25f, Scene.Find<WheelCollider>("wheel_front_left").steerAngle, 3);
    }

    // The Brake action puts torque on the brake wheel (rear right) only, and 0 releases it.
    [Fact]
    public void BrakeHoldsTheRearRightWheelUntilReleased()
    {
        Scene.Load("play", "brake 1");
        Assert.Equal(300f, Scene.Find<WheelCollider>("wheel_rear_right").brakeTorque);
        Assert.Equal(0f, Scene.Find<WheelCollider>("wheel_front_left").brakeTorque);
        Assert.Equal(0f, Scene.Find<WheelCollider>("wheel_front_right").brakeTorque);
        Assert.Equal(0f, Scene.Find<WheelCollider>("wheel_rear_left").brakeTorque);

        Scene.Run("brake 0");
        Assert.Equal(0f, Scene.Find<WheelCollider>("wheel_rear_right").brakeTorque);
    }

    // The Reset action restarts the car, the camera and the ghost, and hides the prompt.
    [Fact]
    public void ResetRestartsEveryResetableObject()
    {
        Scene.Load("play", "velocity 0 0 8", "step 30", "enter checkpoint_1", "exit checkpoint_1", "velocity 0 0 0", "step 2");
        Assert.True(Shown("reset_prompt"));

        string output = Scene.Run("reset");
        Assert.False(Shown("reset_prompt"));
        Assert.Equal(Vector3.zero, Body.transform.position);
        Assert.Equal(Vector3.zero, Body.velocity);
        Assert.False(Body.isKinematic);
        Assert.Equal("Just Started", Scene.Find<TextMeshProUGUI>("stats_text_1").text);
        Assert.Equal(new Vector3(0f, 5f, -5f), GameObject.Find("Main Camera").transform.position);
        Assert.True(Shown("ghost_racecar_mesh"));
        Assert.Equal(1, Count(output, "DriverStart"));
    }

    // A checkpoint shows the race time and zone on every stats text, with the banner.
    [Fact]
    public void CheckpointShowsTheRaceTime()
    {
        string output = Scene.Load("play", "velocity 0 0 8", "step 60", "enter checkpoint_2");
        Assert.Equal("00:01.200  at  ZONE: 2", Scene.Find<TextMeshProUGUI>("stats_text_1").text);
        Assert.Equal("00:01.200  at  ZONE: 2", Scene.Find<TextMeshProUGUI>("stats_text_2").text);
        Assert.True(Shown("zone_banner"));
        Assert.Contains("Crossed checkpoint 2 in ", output);
    }

    [Fact]
    public void FurtherOrSoonerCheckpointIsANewBestAndTheBannerHidesAfterThreeSeconds()
    {
        Scene.Load("play");
        Assert.Equal(3.8f, Race(10, 20, 1), 3);
        Assert.Equal(3.8f, Race(10, 30, 1), 3);
        Assert.Equal(5.8f, Race(10, 30, 2), 3);
        Assert.Equal(4.8f, Race(20, 13, 2), 3);

        Scene.Run("enter checkpoint_3", "step 149");
        Assert.True(Shown("zone_banner"));
        Scene.Run("step 2");
        Assert.False(Shown("zone_banner"));
    }

    /// <summary>
    /// Races from a reset at the given speed, crosses the checkpoint, then resets and returns where
    /// the ghost parks at the end of the saved run.
    /// </summary>
    static float Race(int speed, int steps, int checkpoint)
    {
        Scene.Run("reset", $"velocity 0 0 {speed}", $"step {steps}", $"enter checkpoint_{checkpoint}", $"exit checkpoint_{checkpoint}", "reset", "step 40");
        return GameObject.Find("ghost_racecar_mesh").transform.position.z;
    }

    // Stopped after the 0.5 s grace, the car is disabled; it revs every 2.5 s on the ground.
    [Fact]
    public void StoppedCarIsDisabledAfterTheGrace()
    {
        string output = Scene.Load("play", "step 25");
        Assert.False(Shown("reset_prompt"));
        Assert.Equal(0, Count(output, "DriverFail"));

        output = Scene.Run("step 2");
        Assert.True(Shown("reset_prompt"));
        Assert.True(Body.isKinematic);
        Assert.Equal(1, Count(output, "DriverFail"));

        output = Scene.Run("step 123");
        Assert.Equal(0, Count(output, "DriverVroom"));
        output = Scene.Run("step 3");
        Assert.Equal(0, Count(output, "DriverFail"));
        Assert.Equal(1, Count(output, "DriverVroom"));
    }

    // A jump voice after 0.7 s in the air, and a reset after 3.5 s outside a jump zone.
    [Fact]
    public void AirborneCarJumpsThenNeedsAReset()
    {
        Scene.Load("play", "velocity 0 0 8", "step 30", "ground off");
        Assert.Equal(0, Count(Scene.Run("step 34"), "DriverJump"));
        Assert.Equal(1, Count(Scene.Run("step 2"), "DriverJump"));
        Assert.False(Shown("reset_prompt"));

        string output = Scene.Run("step 150");
        Assert.True(Shown("reset_prompt"));
        Assert.Equal(1, Count(output, "DriverFail"));
    }

    [Fact]
    public void JumpZoneKeepsTheCarAndLandingShakesByAirTime()
    {
        Scene.Load("play", "velocity 0 0 8", "step 30", "enter JumpZone", "ground off");
        string output = Scene.Run("step 200");
        Assert.False(Shown("reset_prompt"));
        Assert.Equal(0, Count(output, "DriverFail"));

        // A light shake (after under 0.5 s in the air) is gone 7 frames after landing; a medium one is not.
        Scene.Run("ground on", "step 1", "ground off", "step 10", "ground on", "step 8");
        Assert.Equal(Vector3.zero, GameObject.Find("camera_rig").transform.localPosition);
        Scene.Run("ground off", "step 30", "ground on", "step 8");
        Assert.NotEqual(Vector3.zero, GameObject.Find("camera_rig").transform.localPosition);
    }

    // Drag follows speed, the driver revs and tilts his head, and a slow car is stopped.
    [Fact]
    public void DrivingDependsOnSpeed()
    {
        Scene.Load("play", "velocity 0 0 8", "step 1");
        Assert.Equal(0.05f, Body.drag, 3);
        Assert.Equal(0.125f, Body.angularDrag, 3);

        string output = Scene.Run("velocity 3 0 4", "step 59");
        Assert.Equal(0.225f, Body.drag, 3);
        Assert.Equal(0.2275f, Body.angularDrag, 3);
        Assert.Equal(0, Count(output, "DriverVroom"));
        Assert.Equal(1, Count(Scene.Run("step 1"), "DriverVroom"));
        Assert.Equal(0.2588f, GameObject.Find("driver_helmet_mesh").transform.right.y, 3);

        Scene.Run("velocity 0 0 0.4", "step 1");
        Assert.Equal(Vector3.zero, Body.velocity);
    }

    // Each wheel mesh takes its wheel's world pose, turned by the steer angle.
    [Fact]
    public void WheelMeshesFollowTheirWheels()
    {
        Scene.Load("play", "steer 1", "step 1");
        Transform mesh = GameObject.Find("wheel_front_left_mesh").transform;
        Assert.Equal(GameObject.Find("wheel_front_left").transform.position, mesh.position);
        Assert.Equal(0.5f, mesh.forward.x, 3);
        Assert.Equal(0f, GameObject.Find("wheel_rear_left_mesh").transform.forward.x, 3);
    }

    // MM:SS.mmm, and dashes for negative times or over 59 minutes.
    [Fact]
    public void SecondsToDisplayStringFormatsMinutesSecondsAndMilliseconds()
    {
        Assert.Equal("01:15.500", Racecar.SecondsToDisplayString(75.5f));
        Assert.Equal("00:09.050", Racecar.SecondsToDisplayString(9.05f));
        Assert.Equal("--:--.---", Racecar.SecondsToDisplayString(-0.5f));
        Assert.Equal("--:--.---", Racecar.SecondsToDisplayString(59f * 60f + 1f));
    }
}
