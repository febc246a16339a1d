using System.Linq;
using Xunit;

public class GameTestsTests
{
    // autoPlay: shots, auto-explode, auto-collect and random upgrades, run after run, with no input after the sign-in.
    [Fact]
    public void AutoPlayLoopsRunsAndSpendsCoinsOnUpgrades()
    {
        GameRun run = new GameRun();
        run.Do("set GameTests.autoPlay true", "set GameTests.quickStart true", "set GameTests.noFTUE true", "wait 8", "tap StartButton", "wait 60");
        PlayerData data = SaveData.instance.myData;
        Assert.True(data.hits >= 2, "hits " + data.hits);
        Assert.True(data.powerStat + data.multiplierStat + data.offlineStat + data.bounceStat > 4);
        run.NoErrors();
    }

    // runTestScript UnlockMultipleCharacters on a started save: 4 s after GameTests.Awake, five more grindables unlocked.
    [Fact]
    public void UnlockMultipleCharactersScriptUnlocksFiveGrindables()
    {
        GameRun first = new GameRun();
        first.Do("wait 8", "tap StartButton", "wait 10", "tap ChooseButton", "wait 10");
        GameRun run = new GameRun(first.dataDir);
        run.Do("set GameTests.runTestScript UnlockMultipleCharacters", "wait 30");
        Assert.True(GameTests.testHasRan);
        Assert.Equal(6, SaveData.instance.myData.unlockedGrindables.Count(g => g.Value));
        run.NoErrors();
    }
}
