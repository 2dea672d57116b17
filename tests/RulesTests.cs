/*
 * Checks a fresh game's stored defaults and the object pool's reuse of returned instances. Each
 * test calls Play.Start before reading GameData or MyPools.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests
{
    [Fact]
    public void NewPlayerOwnsBallZeroHasLevelZeroOpenAndNothingGivenAway()
    {
        Play.Start();
        Assert.Equal("True True 0 0 0 0 0 0", $"{GameData.Sound} {GameData.START_SCREEN_ON} {GameData.Gem} {GameData.Boom} " +
            $"{GameData.X3} {GameData.Star} {GameData.CurrentBallID} {GameData.CurrentLevelUnlockID}");
        // Of the four balls, only the first starts unlocked, in line with CurrentBallID being 0.
        Assert.Equal(new[] { true, false, false, false }, GameData.Ball_Fref.ballOwns.Select(b => b.isUnlock));
        Assert.Equal(Enumerable.Range(0, GameData.LEVEL_COUNT), GameData.GameScore.levelScores.Select(l => l.LevelID));
        Assert.All(GameData.GameScore.levelScores, l => Assert.Equal(0, l.StarCount));

        BallFref changed = GameData.Ball_Fref;
        changed.ballOwns[2].isUnlock = true;
        // The getter gives back a separate copy, so an edit stays local until it is assigned back
        // through the setter.
        Assert.False(GameData.Ball_Fref.ballOwns[2].isUnlock);
        GameData.Ball_Fref = changed;
        Assert.True(GameData.Ball_Fref.ballOwns[2].isUnlock);
    }

    [Fact]
    public void PoolHandsBackAReturnedInstanceBeforeMakingANewOne()
    {
        Play.Start("Game");
        GameObject first = MyPools.GetObject("square");
        GameObject second = MyPools.GetObject("square");
        Assert.NotSame(first, second);
        second.GetComponent<Tile>().ReturnObject();
        // The instance given back through ReturnObject is handed out again and active, rather than
        // a new one being made.
        Assert.Same(second, MyPools.GetObject("square"));
        Assert.True(second.activeSelf);
    }
}
