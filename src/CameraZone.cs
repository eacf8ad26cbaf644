/*
 * Trigger volume that puts the chase camera into loop-following mode while a collider tagged
 * racecar is inside it, and takes it out when that collider leaves.
 */
using UnityEngine;

public class CameraZone : MonoBehaviour
{
    void Start()
    {
        mChaseCamera = GameObject.Find("Main Camera").GetComponent<ChaseCamera>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("racecar"))
        {
            mChaseCamera.SetInLoop(true);
        }
    }

    void OnTriggerStay(Collider other)
    {
        // Stay sets loop mode again on each physics step, so a reset that clears the flag mid-zone
        // is undone.
        if (other.CompareTag("racecar"))
        {
            mChaseCamera.SetInLoop(true);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("racecar"))
        {
            mChaseCamera.SetInLoop(false);
        }
    }

    private ChaseCamera mChaseCamera;
}
