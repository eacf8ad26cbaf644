using Xunit;

public class TimeDisplayTests
{
    // Job 15: MM:SS.mmm, and dashes for negative times or over 59 minutes.
    [Fact]
    public void FormatsMinutesSecondsAndMilliseconds()
    {
        Assert.Equal("01:15.500", Racecar.SecondsToDisplayString(75.5f));
        Assert.Equal("00:09.050", Racecar.SecondsToDisplayString(9.05f));
        Assert.Equal("--:--.---", Racecar.SecondsToDisplayString(-0.5f));
        Assert.Equal("--:--.---", Racecar.SecondsToDisplayString(59f * 60f + 1f));
    }
}
