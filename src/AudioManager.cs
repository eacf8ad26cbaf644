/*
 * Plays randomly chosen driver sound clips from one sound source that it adds to the racecar
 * object. Awake stores this component in a static field and attaches a 3D AudioSource to the
 * object named racecar. The static Play methods need that Awake to have run and this component to
 * still exist. Each Play method picks one clip from its serialized array and plays it as a
 * one-shot.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    static public AudioClip RandomClip(AudioClip[] clips)
    {
        // Null or empty arrays return null instead of being indexed.
        if (null == clips || clips.Length < 1)
        {
            return null;
        }
        // The integer overload of Random.Range excludes its maximum, so every index from 0 to
        // Length-1 can be picked.
        return clips[Random.Range(0, clips.Length)];
    }

    static public AudioSource AddAudioSourceTo(GameObject gameObject)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.minDistance = 10f;
        source.maxDistance = 40f;
        source.playOnAwake = false;
        // A spatial blend of 1 makes the sound fully 3D, attenuated between the 10 and 40 unit
        // distances set above.
        source.spatialBlend = 1f;
        return source;
    }

    void Awake()
    {
        instance = this;

        mRacecarObject = GameObject.Find("racecar");
        mRacecarAudioSource = AddAudioSourceTo(mRacecarObject);
    }

    void OnDestroy()
    {
        instance = null;
    }

    static public void PlayDriverStart()
    {
        instance.mRacecarAudioSource.PlayOneShot(RandomClip(instance.DriverStart));
    }

    static public void PlayDriverFail()
    {
        instance.mRacecarAudioSource.PlayOneShot(RandomClip(instance.DriverFail));
    }
    static public void PlayDriverJump()
    {
        instance.mRacecarAudioSource.PlayOneShot(RandomClip(instance.DriverJump));
    }
    static public void PlayDriverVroom()
    {
        instance.mRacecarAudioSource.PlayOneShot(RandomClip(instance.DriverVroom));
    }

    [SerializeField]
    private AudioClip[] DriverStart;
    [SerializeField]
    private AudioClip[] DriverFail;
    [SerializeField]
    private AudioClip[] DriverJump;
    [SerializeField]
    private AudioClip[] DriverVroom;

    static private AudioManager instance;
    

    private GameObject mRacecarObject;
    private AudioSource mRacecarAudioSource;
}
