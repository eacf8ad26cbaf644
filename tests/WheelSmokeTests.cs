/*
 * Drives the shared scene through text commands and checks whether the rear-left wheel's smoke
 * particle system emits, depending on ground contact and car speed.
 */
using UnityEngine;
using Xunit;

public class WheelSmokeTests
{
    static ParticleSystem Smoke => Scene.Find<ParticleSystem>("smoke_rear_left");

    // A grounded wheel smokes while the car is faster than 1.
    [Fact]
    public void GroundedWheelSmokesAtSpeed()
    {
        Scene.Load("play", "velocity 0 0 2", "step 1");
        Assert.True(Smoke.isPlaying);
        Assert.True(Smoke.emission.enabled);
    }

    [Fact]
    public void SmokeStopsInTheAirAndWhenSlow()
    {
        // Speed 2 is above the threshold, so here being airborne alone must disable emission.
        Scene.Load("play", "velocity 0 0 2", "ground off", "step 1");
        Assert.False(Smoke.emission.enabled);
        // Run keeps the loaded scene, so this continues the same car; 0.9 falls below 1.
        Scene.Run("ground on", "velocity 0 0 0.9", "step 1");
        Assert.False(Smoke.emission.enabled);
    }
}
