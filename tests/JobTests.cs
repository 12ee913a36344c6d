using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One short test a job of ../shared/JOBS.md, through the example's scenes.</summary>
public class JobTests
{
    /// <summary>New game, then Championship, then the first ship.</summary>
    static void StartChampionship(Play play)
    {
        play.Do("press Space", "press Space", "wait 1", "press Space");
        Assert.True(play.Until("[scene] SpaceshipSelection", 10));
        play.Do("wait 1", "press Space");
        Assert.True(play.Until("[scene] Gameplay", 20));
    }

    [Fact]
    public void Championship()
    {
        var play = new Play().ToMainMenu();
        StartChampionship(play);
        Assert.Contains("La tua posizione\n[voice] 1\n", play.Race());
        Assert.True(play.Until("[scene] Gameplay", 20));
        Assert.Equal(1, SharedDataHandler.Instance.Data.currentLevel);
        play.Race();
        Assert.True(play.Until("[scene] EndingScene", 20));
        Assert.Equal("", play.Errors.ToString());
    }
}
