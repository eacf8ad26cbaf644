using System.Linq;
using UnityEngine;
using Xunit;

public class AudioManagerTests
{
    // The voices come from a 3D source on the car.
    [Fact]
    public void DriverVoicesPlayFromA3DSourceOnTheCar()
    {
        string output = Scene.Load("play");
        AudioSource source = Scene.Find<AudioSource>("racecar");
        Assert.Equal(10f, source.minDistance);
        Assert.Equal(40f, source.maxDistance);
        Assert.False(source.playOnAwake);
        Assert.Equal(1f, source.spatialBlend);
        Assert.Matches("^sound: DriverStart_[12]$", output.Trim());
    }

    [Fact]
    public void RandomClipPicksEveryClipOfASetAndNoneOfAnEmptyOne()
    {
        Assert.Null(AudioManager.RandomClip(null));
        Assert.Null(AudioManager.RandomClip(new AudioClip[0]));
        AudioClip[] clips = { new AudioClip(), new AudioClip() };
        Assert.Equal(clips, Enumerable.Range(0, 100).Select(i => AudioManager.RandomClip(clips)).Distinct().OrderBy(c => System.Array.IndexOf(clips, c)));
    }
}
