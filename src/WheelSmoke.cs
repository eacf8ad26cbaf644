/*
 * Turns a particle system's emission on while its parent WheelCollider is grounded and the racecar
 * body moves faster than 1 unit per second, and off otherwise. Start finds the racecar body, the
 * wheel and the particle system, then starts the system through OnResetGame, which the reset
 * manager also calls.
 */
using UnityEngine;
using Soapbox;

public class WheelSmoke : ResetableObject
{
    protected override void Start()
    {
        base.Start();

        mRacecarBody = GameObject.Find("racecar").GetComponent<Rigidbody>();
        mWheelCollider = GetComponentInParent<WheelCollider>();
        mSmokeParticles = GetComponent<ParticleSystem>();
        // The configured rate over distance is stored so it can be applied again; with intensity
        // fixed at 1, the rate stays at this original value.
        mOriginalDistanceRate = mSmokeParticles.emission.rateOverDistanceMultiplier;

        OnResetGame();
    }

    public override void OnResetGame()
    {
        mSmokeParticles.Play();
    }

    void Update()
    {
        // The emission module is a handle onto the particle system, so setting fields on this
        // local changes the system itself.
        var emitter = mSmokeParticles.emission;
        if(mWheelCollider.isGrounded)
        {
            if(mRacecarBody.velocity.magnitude > 1f)
            {
                float intensity = 1f;
                emitter.rateOverDistanceMultiplier = mOriginalDistanceRate * intensity;
                emitter.enabled = true;
            }
            else
            {
                emitter.enabled = false;
            }
        }
        else
        {
            emitter.enabled = false;
        }
    }

    WheelCollider mWheelCollider;
    ParticleSystem mSmokeParticles;
    Rigidbody mRacecarBody;
    float mOriginalDistanceRate = 7f;
}
