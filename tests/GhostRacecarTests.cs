using UnityEngine;
using Xunit;

public class GhostRacecarTests
{
    // A saved best run is replayed on the ghost objects after a reset, parking at its end.
    [Fact]
    public void GhostReplaysTheSavedRunAfterAReset()
    {
        Scene.Load("play", "velocity 0 0 5", "step 10");
        Assert.Null(GameObject.Find("ghost_racecar_mesh"));

        Scene.Run("enter checkpoint_1", "reset", "step 1");
        Transform ghost = GameObject.Find("ghost_racecar_mesh").transform;
        Transform ghostHelmet = GameObject.Find("ghost_helmet_mesh").transform;
        Assert.Equal(0.1f, ghost.position.z, 3);
        Assert.Equal(-0.1f, ghostHelmet.position.z, 3);

        Scene.Run("step 20");
        Assert.Equal(0.9f, ghost.position.z, 3);
    }
}
