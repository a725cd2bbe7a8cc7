using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void OpeningGoesHomeAfterThreeSecondsOnDesktop()
    {
        Play.Open("OpeningScene");
        Play.Frames(150);
        Assert.Equal("OpeningScene", Play.Scene);
        Play.Frames(40);
        Assert.Equal("HomeScene", Play.Scene);
    }
}
