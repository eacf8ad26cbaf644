/*
 * Drives the player's car. Input callbacks set steer angle and brake torque on chosen
 * WheelColliders. FixedUpdate tunes drag by speed and tracks race time, airborne state and a vroom
 * sound timer. It disables the car when it stops, or when it stays airborne too long outside a
 * jump zone. Disabling freezes the rigidbody as kinematic and asks ResetManager to show its reset
 * prompt. OnResetGame, run from Start and by the reset manager, puts the car back at the origin
 * and restarts the ghost recording. Triggers named checkpoint_N show the time and save a ghost run
 * on new progress. Update copies WheelCollider poses onto the wheel meshes.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;
using Soapbox;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(PlayerInput))]
public class Racecar : ResetableObject
{
    enum Wheel { FrontLeft = 0, FrontRight = 1, RearLeft = 2, RearRight = 3 }
    [SerializeField]
    private int[] DriveWheels = { };
    /// <summary>
    /// These are indices into WheelColliders: by default brakes go only to index 3 and steering to
    /// 0 and 1.
    /// </summary>
    [SerializeField]
    private int[] BrakeWheels = { 3 };
    [SerializeField]
    private int[] SteerWheels = { 0, 1 };

    const float kMaximumAirResetTimer = 3.5f;
    const float kMinimumLinearDrag = .05f;
    const float kMaximumLinearDrag = .4f;
    const float kMinimumAngularDrag = .125f;
    const float kMaximumAngularDrag = .33f;
    const float kMaximumBrakeTorque = 300f;

    /// <summary>
    /// Counts down from 0.5 after each reset. While it is not negative, the stopped-car check and
    /// the low-speed velocity zeroing are skipped, so a car starting at rest isn't disabled at
    /// once.
    /// </summary>
    float mSafetyTimer = -1f;
    /// <summary>
    /// Seconds the car may stay airborne outside a jump zone before it is disabled; refilled to 3.5
    /// whenever it is grounded or in a jump zone.
    /// </summary>
    float mAutoResetAirTimer = kMaximumAirResetTimer;
    float mAirborneTimer;
    bool mIsAirborne;
    bool mIsInJumpZone;
    bool mIsCarDisabled;

    float mRaceTimer = -1f;
    float mCheckpointDisplayTimer = -1f;
    float mVroomTimer = 1.5f;
    /// <summary>
    /// Best checkpoint and time start at -1, so the first crossing of any checkpoint numbered 0 or
    /// more saves a ghost run.
    /// </summary>
    int mBestCheckpoint = -1;
    float mBestRaceTime = -1f;

    [SerializeField]
    private GameObject[] WheelObjects;
    [SerializeField]
    private WheelCollider[] WheelColliders;

    [SerializeField]
    private TextMeshProUGUI[] StatsTextObjects;

    [SerializeField]
    private GameObject CheckpointObject;

    GhostRacecar mGhostRacecar;
    Rigidbody mRigidBody;
    GameObject mCenterOfMass;
    GameObject mDriverHeadObject;
    ChaseCamera mChaseCamera;

    [SerializeField]
    private InputAction SteeringAction;

    protected override void Start()
    {
        base.Start();
        mRigidBody = GetComponent<Rigidbody>();
        mDriverHeadObject = GameObject.Find("driver_helmet_mesh");
        GameObject dummyRacecar = GameObject.Find("dummy_racecar");
        Transform centerOfMass = GameObject.Find("center_of_mass").transform;

        mGhostRacecar = GameObject.Find("ghost_racecar").GetComponent<GhostRacecar>();
        mChaseCamera = GameObject.Find("Main Camera").GetComponent<ChaseCamera>();

        // The center_of_mass object's local position becomes the rigidbody centre; the inertia
        // tensor is copied from a dummy body that is then switched off.
        mRigidBody.centerOfMass = centerOfMass.localPosition;
        mRigidBody.inertiaTensor = dummyRacecar.GetComponent<Rigidbody>().inertiaTensor;
        dummyRacecar.SetActive(false);

        OnResetGame();
    }

    public override void OnResetGame()
    {
        mRigidBody.velocity = Vector3.zero;
        mRigidBody.angularVelocity = Vector3.zero;
        mRigidBody.centerOfMass = GameObject.Find("center_of_mass").transform.localPosition;
        mRigidBody.useGravity = true;
        mRigidBody.drag = kMinimumLinearDrag;
        mRigidBody.angularDrag = kMinimumAngularDrag;

        WheelCollider[] wheelColliders = GetComponentsInChildren<WheelCollider>();
        foreach (WheelCollider wheelCollider in wheelColliders)
        {
            wheelCollider.ResetSprungMasses();
            wheelCollider.attachedRigidbody.angularVelocity = Vector3.zero;
            wheelCollider.attachedRigidbody.velocity = Vector3.zero;
            wheelCollider.steerAngle = 0f;
            wheelCollider.brakeTorque = 0f;
            wheelCollider.motorTorque = 0f;
        }
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;
        transform.localScale = Vector3.one;

        mRaceTimer = 0f;
        mVroomTimer = 1.5f;

        mSafetyTimer = 0.5f;
        mAutoResetAirTimer = kMaximumAirResetTimer;
        mIsInJumpZone = false;

        mIsCarDisabled = false;

        SetStatsText("Just Started");
        mRigidBody.isKinematic = false;

        mCheckpointDisplayTimer = -1f;
        CheckpointObject.SetActive(false);

        // Clears the ghost recording so it restarts with this attempt, and shows the saved ghost
        // if one exists.
        mGhostRacecar.ResetRecordingAndPlayback();

        // Start also runs this reset before play begins, so the start sound is held back until the
        // playing flag is set.
        if(ResetManager.IsPlayingGame())
        {
            AudioManager.PlayDriverStart();
        }
    }

    void SetStatsText(string text)
    {
        foreach (TextMeshProUGUI textObj in StatsTextObjects)
        {
            textObj.text = text;
        }
    }

    public void OnReset()
    {
        ResetManager.instance.OnResetGame();
    }

    public void OnSteering(InputValue input)
    {
        // @HACK: Just interpolate between min and max limits
        float velocity = mRigidBody.velocity.magnitude;
        float steeringAxis = input.Get<float>();
        float minLimitSpeed = 10f;
        float minSteeringLimit = 25f;
        float steeringLimitRange = 5f;
        // The limit falls from 30 degrees at rest to 25 at speed 10, and stays at 25 above that
        // because Lerp clamps; at speed 5 it is 27.5.
        float steeringLimit = Mathf.Lerp(minSteeringLimit + steeringLimitRange, minSteeringLimit, velocity / minLimitSpeed);
        float steeringMagnitude = steeringAxis * steeringLimit;
        foreach (int wheelIndex in SteerWheels)
        {
            WheelColliders[wheelIndex].steerAngle = steeringMagnitude;
        }
    }

    public void OnBrake(InputValue input)
    {
        // Torque scales with the brake value, so 0.5 gives 150, and it goes only to BrakeWheels.
        float brakeTorque = input.Get<float>() * kMaximumBrakeTorque;
        foreach (int wheelIndex in BrakeWheels)
        {
            WheelColliders[wheelIndex].brakeTorque = brakeTorque;
        }
    }

    public void TiltDriverHead(float sideToSide)
    {
        // Setting identity first makes the turns absolute: the head is pitched -90 degrees, then
        // turned up to 15 degrees to either side.
        mDriverHeadObject.transform.localRotation = Quaternion.identity;
        mDriverHeadObject.transform.Rotate(Vector3.right, -90f, Space.Self);
        mDriverHeadObject.transform.Rotate(Vector3.up, 15f * sideToSide, Space.Self);
    }

    void FixedUpdate()
    {
        if(!ResetManager.IsPlayingGame())
        {
            // Before play starts the body is put to sleep and made kinematic, so the car stays
            // parked behind the title screen.
            mRigidBody.Sleep();
            mRigidBody.isKinematic = true;
            return;
        }

        TiltDriverHead(0f);

        Vector3 flatVelocity = new Vector3(mRigidBody.velocity.x, 0f, mRigidBody.velocity.z);
        float currentSpeed = flatVelocity.magnitude;
        float speedMin = 2f;
        float speedMax = 8f;

        // The curve is 0 at speed 2 or below and 1 at 8 or above. At speed 5 it is 0.5, giving
        // linear drag 0.225 and angular drag 0.2275, so slower cars get more drag.
        float linearCurve = Mathf.Clamp01((currentSpeed - speedMin) / (speedMax - speedMin));

        mRigidBody.drag = Mathf.Lerp(kMaximumLinearDrag, kMinimumLinearDrag, linearCurve);
        mRigidBody.angularDrag = Mathf.Lerp(kMaximumAngularDrag, kMinimumAngularDrag, linearCurve);

        const float kMaxResetVelocity = 0.01f;
        const float kNormalVroomInterval = 2.5f;

        float velocity = mRigidBody.velocity.magnitude;
        // Once the grace period is over, a car that has nearly stopped, or one already disabled,
        // takes this branch on every step until a reset.
        if ((mSafetyTimer < 0f && velocity < kMaxResetVelocity) || mIsCarDisabled)
        {
            // The fail sound plays once, on the step that first disables the car.
            if (mIsCarDisabled == false)
            {
                AudioManager.PlayDriverFail();
                mVroomTimer = kNormalVroomInterval;
            }

            // mIsAirborne keeps the value it had before the car was disabled, so a car disabled in
            // the air stays silent, and one disabled on the ground vrooms every 2.5 seconds.
            if (mIsAirborne == false)
            {
                mVroomTimer -= Time.fixedDeltaTime;
                if (mVroomTimer < 0f)
                {
                    AudioManager.PlayDriverVroom();
                    mVroomTimer = kNormalVroomInterval;
                }
            }

            mIsCarDisabled = true;
            mRigidBody.Sleep();
            mRigidBody.isKinematic = true;
            // This only shows the reset prompt; the car stays frozen until
            // ResetManager.OnResetGame runs.
            ResetManager.instance.ResetRequired();
        }
        else
        {
            mRaceTimer += Time.fixedDeltaTime;

            if (mSafetyTimer >= 0f)
            {
                mSafetyTimer -= Time.fixedDeltaTime;
            }

            // Slow down Vroom timer based on speed
            float vroomSpeedMod = 1f + (1f - Mathf.Clamp01((currentSpeed - 2f) / 4f));

            // Don't Vroom if speed is above a certain threshold
            if (currentSpeed > 10f)
            {
                vroomSpeedMod = 0f;
                // Above speed 10 the timer is held at 0.5, so a vroom plays half a second after
                // the car drops back below 10.
                mVroomTimer = 0.5f;
            }

            // The multiplier is 2 at speed 2 or less and 1 at 6 or more, so at low speed the 2.5
            // second interval shrinks to 1.25 seconds.
            mVroomTimer -= Time.fixedDeltaTime * vroomSpeedMod;
            if (mVroomTimer < 0f)
            {
                AudioManager.PlayDriverVroom();
                mVroomTimer = kNormalVroomInterval;
            }

            bool wasAirborne = mIsAirborne;
            // The car counts as airborne only when no WheelCollider reports ground contact.
            mIsAirborne = true;
            foreach(WheelCollider collider in WheelColliders)
            {
                if(collider.isGrounded)
                {
                    mIsAirborne = false;
                    break;
                }
            }

            if(mIsAirborne)
            {
                float previousAirborneTimer = mAirborneTimer;
                mAirborneTimer += Time.fixedDeltaTime;

                const float kMinSafetyTimerAirVal = 0f;
                if (mSafetyTimer > kMinSafetyTimerAirVal)
                {
                    // During the reset grace period airtime is held at zero, so the drop after
                    // spawning counts as neither a jump nor a landing.
                    mAirborneTimer = 0f;
                }

                float minSoundAirTime = 0.7f;
                // The jump sound plays once per flight, on the step when airtime crosses 0.7
                // seconds.
                if(previousAirborneTimer <= minSoundAirTime && mAirborneTimer > minSoundAirTime)
                {
                    AudioManager.PlayDriverJump();
                }
            }
            else
            {
                float minShakeTime = 0.5f;
                // Landing after more than 0.1 seconds in the air shakes the camera: Light under
                // 0.5 seconds of airtime, Medium from 0.5 up.
                if(wasAirborne && mAirborneTimer > 0.1f)
                {
                    mChaseCamera.Shake(mAirborneTimer < minShakeTime ? ChaseCamera.ShakeIntensity.Light : ChaseCamera.ShakeIntensity.Medium, transform.position);
                }
                mAirborneTimer = 0f;
            }

            // If the player is in the air too long, reset, but only if we're not in a jump area.
            if (mIsAirborne && !mIsInJumpZone)
            {
                mAutoResetAirTimer -= Time.fixedDeltaTime;
                if(mAutoResetAirTimer <= 0f)
                {
                    // After this step the car is disabled, so the stopped-car branch handles every
                    // later step and this block runs once.
                    if(mIsCarDisabled == false)
                    {
                        AudioManager.PlayDriverFail();
                    }

                    ResetManager.instance.ResetRequired();
                    mIsCarDisabled = true;
                    mRigidBody.Sleep();
                    mRigidBody.isKinematic = true;
                }
            }
            else
            {
                mAutoResetAirTimer = kMaximumAirResetTimer;
            }

            // @HACK: Prevent sliding at low speed
            if (mSafetyTimer < 0f && currentSpeed < 0.5f && !mIsAirborne)
            {
                // All velocity is zeroed, vertical included, when the car is grounded, moving
                // slower than 0.5 horizontally, and past the grace period.
                mRigidBody.velocity = Vector3.zero;
            }

            float sideProjection = Vector3.Dot(mRigidBody.velocity, transform.right);
            // Sideways speed along the car's right axis is negated and clamped to ±1, so the head
            // tilt tops out at 15 degrees.
            TiltDriverHead(Mathf.Clamp(-sideProjection, -1f, 1f));
        }
    }

    void Update()
    {
        // A negative timer means the checkpoint banner isn't counting down; the banner hides on
        // the frame when the countdown passes zero.
        if(mCheckpointDisplayTimer >= 0f)
        {
            mCheckpointDisplayTimer -= Time.deltaTime;
            if(mCheckpointDisplayTimer < 0f)
            {
                CheckpointObject.SetActive(false);
            }
        }

        SyncWheelVisuals();
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.name.StartsWith("checkpoint_"))
        {
            string checkpointNumber = other.name.Substring("checkpoint_".Length);
            // The text after checkpoint_ must parse as an integer, so checkpoint_3 gives 3;
            // int.Parse throws on anything else.
            int checkpoint = int.Parse(checkpointNumber);
            string timeString = SecondsToDisplayString(mRaceTimer);
            SetStatsText(timeString + "  at  ZONE: " + checkpoint.ToString());
            mCheckpointDisplayTimer = 3f;
            CheckpointObject.SetActive(true);

            // OnResetGame doesn't touch these best values, so they carry across attempts. A run at
            // the same checkpoint replaces the ghost only with a strictly lower time.
            if(checkpoint > mBestCheckpoint || (checkpoint == mBestCheckpoint && mRaceTimer < mBestRaceTime))
            {
                mBestCheckpoint = checkpoint;
                mBestRaceTime = mRaceTimer;
                mGhostRacecar.SaveGhostRun();
            }
            Debug.Log("Crossed checkpoint " + checkpoint.ToString() + " in " + mRaceTimer.ToString() + " seconds.");
        }

        if(other.name.StartsWith("JumpZone"))
        {
            mIsInJumpZone = true;
        }
    }

    void OnTriggerStay(Collider other)
    {
        if(other.name.StartsWith("JumpZone"))
        {
            mIsInJumpZone = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(other.name.StartsWith("JumpZone"))
        {
            // Leaving any JumpZone clears the flag; OnTriggerStay sets it again on the next step
            // if another overlapping zone remains.
            mIsInJumpZone = false;
        }
    }

    private void SyncWheelVisuals()
    {
        Vector3 position = Vector3.zero;
        Quaternion rotation = Quaternion.identity;

        // Needs at least four entries in both wheel arrays, paired by index.
        for (int i = 0; i < 4; i++)
        {
            WheelColliders[i].GetWorldPose(out position, out rotation);

            WheelObjects[i].transform.SetPositionAndRotation(position, rotation);
        }
    }

    public static string SecondsToDisplayString(float input)
    {
        // Negative times, and anything above 59 minutes (3540 seconds), show as dashes.
        if (input < 0f || input > (59f * 60f))
        {
            return "--:--.---";
        }

        // For example, 75.4321 seconds rounds to 75432 ms: minutes 1, seconds 15, remainder 432,
        // giving 01:15.432.
        int totalMilliseconds = Mathf.RoundToInt(input * 1000f);
        int minutes = 0;
        int seconds = 0;

        string output = "";

        const int kMillisecondsPerMinute = 60000;
        if (totalMilliseconds >= kMillisecondsPerMinute)
        {
            minutes = (totalMilliseconds / kMillisecondsPerMinute);
            totalMilliseconds -= kMillisecondsPerMinute * minutes;
            if (minutes < 10)
            {
                output += "0";
            }
            output += minutes.ToString() + ":";
        }
        else
        {
            output += "00:";
        }

        const int kMillisecondsPerSecond = 1000;
        seconds = (totalMilliseconds / kMillisecondsPerSecond);
        totalMilliseconds -= kMillisecondsPerSecond * seconds;
        if (seconds < 10)
        {
            output += "0";
        }
        output += seconds.ToString() + ".";

        // Milliseconds are zero-padded to three digits, so 7 becomes 007 and 45 becomes 045.
        if (totalMilliseconds < 10)
        {
            output += "00";
        }
        else if (totalMilliseconds < 100)
        {
            output += "0";
        }

        output += totalMilliseconds.ToString();

        return output;
    }
}
