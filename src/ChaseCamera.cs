/*
 * Moves the camera toward a point behind and above the Target on each physics step, covering a
 * fifth of the remaining gap per step. Update adds a decaying random offset to the camera's parent
 * for shake. Inside a loop zone, set through SetInLoop, the camera follows the car's own back and
 * up axes and rolls with it. Elsewhere it trails opposite the body's velocity, measured in world
 * up. Shake accumulates distance-weighted impacts that Update spends. OnResetGame, run at Start
 * and by the reset manager, snaps the camera behind the car and clears both shake and loop state.
 */
using UnityEngine;
using Soapbox;

public class ChaseCamera : ResetableObject
{
    public enum ShakeIntensity { Light, Medium, Heavy }

    protected override void Start()
    {
        base.Start();
        OnResetGame();
    }

    public override void OnResetGame()
    {
        Vector3 offset = new Vector3(0f, -5f, 5f);
        // Subtracting (0,-5,5) puts the camera 5 units above the target and 5 units toward
        // negative world z.
        transform.position = Target.transform.position - offset;
        transform.LookAt(Target.transform);
        mCameraShake = 0f;

        mIsInLoopArea = false;
    }

    public bool IsInLoop()
    {
        return mIsInLoopArea;
    }

    public void SetInLoop(bool loopArea)
    {
        mIsInLoopArea = loopArea;
    }

    private void FixedUpdate()
    {
        if(mIsInLoopArea)
        {
            float distanceBehind = 8f;
            Vector3 desiredPosition = Target.transform.position;
            desiredPosition -= Target.transform.forward * distanceBehind;
            desiredPosition += Target.transform.up * 5f;
            
            Vector3 delta = desiredPosition - transform.position;
            // Moving a fifth of the gap per step gives exponential easing: a 10 unit gap closes by
            // 2, then by 1.6, and so on.
            delta/=5f;
            desiredPosition = transform.position + delta;
            transform.position = desiredPosition;

            transform.LookAt(Target.transform,Target.transform.up);
        }
        else
        {
            Vector3 heading = -Target.transform.forward;
            Rigidbody body = Target.GetComponent<Rigidbody>();
            if (null != body)
            {
                // Below a speed of 0.25 the camera keeps trailing the car's facing rather than its
                // velocity.
                if (body.velocity.magnitude > .25f)
                {
                    heading = -body.velocity;
                }
            }
            heading.Normalize();

            float distanceBehind = 7f;
            Vector3 desiredPosition = Target.transform.position;
            desiredPosition += heading * distanceBehind;
            desiredPosition.y += 5f;

            Vector3 delta = desiredPosition - transform.position;
            delta /= 5f;
            float maxDistance = 5f;
            // The step is capped at 5 units, so any gap over 25 closes at a fixed rate: a 40 unit
            // gap gives a delta of 8, trimmed to 5.
            if (delta.magnitude > maxDistance)
            {
                delta.Normalize();
                delta *= maxDistance;
            }
            desiredPosition = transform.position + delta;
            transform.position = desiredPosition;

            transform.LookAt(Target.transform);
        }
    }

    void Update()
    {
        float decayRate = 2f;

        // With timeScale at or below 0.01 neither branch runs, so the offset stays as it was while
        // time is stopped.
        if (mCameraShake > 0f && Time.timeScale > 0.01f)
        {
            transform.parent.localPosition = Random.insideUnitSphere * mCameraShake;
            // At a decay of 2 per second, the maximum shake of 0.4 runs out in 0.2 seconds.
            mCameraShake -= Time.deltaTime * decayRate;
        }
        else if (Time.timeScale > 0.01f)
        {
            mCameraShake = 0f;
            transform.parent.localPosition = Vector3.zero;
        }
    }

    public void Shake(ShakeIntensity shakeIntensity, Vector3 shakePosition)
    {
        float maxShakeMagnitude = 0.4f;
        float shakeMagnitude = 0.6f;
        switch (shakeIntensity)
        {
            case ShakeIntensity.Light:
                shakeMagnitude = 0.6f;
                break;
            case ShakeIntensity.Medium:
                shakeMagnitude = 0.8f;
                break;
            case ShakeIntensity.Heavy:
                shakeMagnitude = 1f;
                break;
        }

        float shakeCutoffNear = 10f;
        float shakeCutoffFar = 25f;
        float intensityFromDistance = Vector3.Distance(transform.position, shakePosition);
        // Full strength within 10 units, fading linearly to none at 25; at 17.5 units the modifier
        // is 0.5.
        float shakeModifier = 1f - Mathf.Clamp01((intensityFromDistance - shakeCutoffNear) / (shakeCutoffFar - shakeCutoffNear));

        // A Heavy hit at close range adds 1 × 0.4 = 0.4 and reaches the cap at once; the clamp
        // stops stacked hits from going past 0.4.
        mCameraShake += shakeMagnitude * maxShakeMagnitude * shakeModifier;
        mCameraShake = Mathf.Clamp(mCameraShake, 0, maxShakeMagnitude);
    }

    [SerializeField]
    private GameObject Target;

    [SerializeField]
    private float LookAhead = 5f;

    private float mCameraShake;


    private bool mIsInLoopArea;
}
