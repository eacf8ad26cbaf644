/*
 * Records the poses of the tracked objects on every physics step and replays a saved copy of a run
 * on paired ghost objects. TrackedObjects[i] pairs with GhostObjects[i], and each pair has its own
 * recorded list and playback list. Playback checks only list 0 for its length. SaveGhostRun copies
 * the current recording into the playback buffer. ResetRecordingAndPlayback clears the recording
 * and shows the ghosts only when a saved run exists. FixedUpdate records and advances the
 * playhead, while Update applies the current frame's pose again and sets the main camera's
 * transparency sort axis.
 */
using System.Collections.Generic;

using UnityEngine;

public class GhostRacecar : MonoBehaviour
{
    struct TransformData
    {
        public Vector3 position;
        public Quaternion rotation;
    }

    bool mIsRecording = true;
    bool mIsPlayingBack = false;

    int mPlaybackHeadIndex = 0;
    List<TransformData>[] mRecordedTransforms;
    List<TransformData>[] mPlaybackTransforms;

    [SerializeField]
    private GameObject[] TrackedObjects;
    [SerializeField]
    private GameObject[] GhostObjects;

    void Awake()
    {
        if(TrackedObjects.Length != GhostObjects.Length)
        {
            Debug.LogError("Must have the same number of tracked and ghost objects for the GhostRacecar to work.");
        }

        mRecordedTransforms = new List<TransformData>[TrackedObjects.Length];
        mPlaybackTransforms = new List<TransformData>[TrackedObjects.Length];
        for (int i = 0; i < TrackedObjects.Length; i++)
        {
            mRecordedTransforms[i] = new List<TransformData>();
            mPlaybackTransforms[i] = new List<TransformData>();
        }
        
        // Ghosts start hidden because no run has been saved yet.
        SetPlayingBack(false);
    }

    void Update()
    {
        // @HACK: Manually set the camera sorting axis.
        Camera mainCamera = Camera.main;
        // Transparent objects are sorted along this object's up axis rather than by distance from
        // the camera.
        mainCamera.transparencySortAxis = this.transform.up;
        mainCamera.transparencySortMode = TransparencySortMode.CustomAxis;

        if(mIsPlayingBack)
        {
            // Checking list 0's count against the playhead keeps the index in range; an empty
            // playback buffer leaves the ghosts where they are.
            if (mPlaybackTransforms[0].Count > mPlaybackHeadIndex)
            {
                for (int i = 0; i < GhostObjects.Length; i++)
                {
                    TransformData data = mPlaybackTransforms[i][mPlaybackHeadIndex];
                    GhostObjects[i].transform.position = data.position;
                    GhostObjects[i].transform.rotation = data.rotation;
                }
            }
        }
    }

    void FixedUpdate()
    {
        RecordAndPlayback();
    }

    public void SaveGhostRun()
    {
        mIsPlayingBack = false;
        mPlaybackHeadIndex = 0;

        mPlaybackTransforms = new List<TransformData>[TrackedObjects.Length];
        for (int i = 0; i < TrackedObjects.Length; i++)
        {
            // Copying the list means frames recorded after the save don't change the saved run.
            mPlaybackTransforms[i] = new List<TransformData>(mRecordedTransforms[i]);
        }
    }

    public void ResetRecordingAndPlayback()
    {
        ClearTransformData(mRecordedTransforms);

        mPlaybackHeadIndex = 0;
        // Playback turns on only when a saved run has at least one frame, so the first attempt has
        // no ghost, and the playhead restarts at frame 0.
        SetPlayingBack(null != mPlaybackTransforms 
                    && mPlaybackTransforms.Length > 0 
                    && null != mPlaybackTransforms[0] 
                    && mPlaybackTransforms[0].Count > 0);
    }

    void ClearTransformData(List<TransformData>[] data)
    {
        foreach (List<TransformData> list in data)
        {
            list.Clear();
        }
    }

    void SetPlayingBack(bool isPlaying)
    {
        mIsPlayingBack = isPlaying;
        for (int i = 0; i < GhostObjects.Length; i++)
        {
            GhostObjects[i].SetActive(isPlaying);
        }
    }

    void RecordAndPlayback()
    {
        if (mIsRecording)
        {
            for(int i = 0; i < TrackedObjects.Length; i++)
            {
                TransformData data = new TransformData();
                data.position = TrackedObjects[i].transform.position;
                data.rotation = TrackedObjects[i].transform.rotation;
                // One sample is taken per physics step, so playback frame n matches the nth fixed
                // step after the last reset.
                mRecordedTransforms[i].Add(data);
            }
        }
        
        if(mIsPlayingBack)
        {
            if (mPlaybackTransforms[0].Count > 0)
            {
                for (int i = 0; i < GhostObjects.Length; i++)
                {
                    TransformData data = mPlaybackTransforms[i][mPlaybackHeadIndex];
                    GhostObjects[i].transform.position = data.position;
                    GhostObjects[i].transform.rotation = data.rotation;
                }

                // The playhead stops at the last frame, so the ghost stays parked at the end of
                // the saved run.
                if (mPlaybackHeadIndex < mPlaybackTransforms[0].Count-1)
                {
                    mPlaybackHeadIndex++;
                }
            }
        }
    }
}
