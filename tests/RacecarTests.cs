using UnityEngine;
using Xunit;

public class RacecarTests
{
    // Job 3: the Brake action puts torque on the brake wheel (rear right) only, and 0 releases it.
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
}
