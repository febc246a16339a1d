/*
 * Drives the game through text commands on a GameRun ("set", "wait", "tap", "screen"). Each test
 * then checks the player data, the saved JSON and the game state. Home starts a run at the home
 * screen, optionally from a written save, and Shown pulls one labelled value out of the screen
 * dump. Tests cover buying upgrades, the upgrade lock, the free upgrade after an ad, tab contents,
 * the new-bat modal and offline earnings.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// J12 to J15: buying upgrades, the tabs, the new-bat modal, offline earnings.
public class UpgradeTests
{
    // The home screen of a save made of these fields (the rest as for a new player), or of a new save.
    private static GameRun Home(string save = null, params string[] sets)
    {
        GameRun run = new GameRun();
        // The save is written before the game starts, so it is loaded in place of a new player.
        // ftueStep 5 is always put first, and the caller's fields must be a comma-separated JSON
        // fragment such as "\"sc\":400".
        if (save != null) File.WriteAllText(Path.Combine(run.dataDir, "Main"), "{\"ftueStep\":5," + save + "}");
        run.Do("set GameTests.noFTUE true");
        run.Do(sets);
        run.Do("wait 8", "tap StartButton", "wait 12");
        return run;
    }

    /// <summary>
    /// Reads the live save singleton, so it reflects whatever the last command changed.
    /// </summary>
    private static PlayerData Data => SaveData.instance.myData;

    /// <summary>
    /// Looks for a screen line of the form "name: value" and returns the value. For example, "
    /// Cost: 500" gives "500" for "Cost". Null means no such line is on screen, which the tests use
    /// to assert that an element is hidden.
    /// </summary>
    private static string Shown(GameRun run, string name)
    {
        foreach (string line in run.Do("screen").Split('\n'))
            if (line.Trim().StartsWith(name + ": ")) return line.Trim().Substring(name.Length + 2);
        return null;
    }

    /// <summary>
    /// Unix seconds, used to backdate lastPlayTime in the offline tests.
    /// </summary>
    private static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

    [Fact]
    public void BuyingPowerRaisesItTakesTheShownPriceSavesAndShowsTheNextPrice()
    {
        GameRun run = Home(null, "set GameTests.startSC 5000");
        run.Do("tap Power", "wait 1");
        Assert.Equal("Power", Shown(run, "Title"));
        // The price is read from the screen, so the coin check below matches what the player was
        // shown.
        int price = int.Parse(Shown(run, "Cost"));
        run.Do("tap UpgradeButton", "wait 1");
        Assert.Equal(2, Data.powerStat);
        Assert.Equal(5000 - price, Data.sc);
        Assert.Contains("\"powerStat\":2", run.Saved());
        Assert.Equal("2", Shown(run, "Level"));
        Assert.Equal(UpgradeCost.GetCost(GrindStat.Power, 2).ToString(), Shown(run, "Cost"));
        run.NoErrors();
    }

    // The FTUE's upgrade step with Power affordable: the hand points at it until Power is bought, then the FTUE ends and a run starts.
    [Fact]
    public void AtTheUpgradeStepTheHandShowsUntilPowerIsBought()
    {
        GameRun run = new GameRun();
        // The save is set to step 4 with 100 coins so that Power is affordable at the upgrade
        // step.
        run.Do("set GameTests.quickStart true", "set GameTests.ftueStep 4", "set GameTests.startSC 100", "wait 8", "tap StartButton", "wait 14");
        TutorialHand hand = UIManager.instance.tutorialHandScript;
        Assert.Equal(UIManager.instance.handContainer, hand.transform.parent);
        run.Do("tap UpgradeButton", "wait 1");
        // Unity overloads == so that a destroyed object compares equal to null; this checks the
        // hand was destroyed, not just hidden.
        Assert.True(hand == null);
        Assert.Equal(2, Data.powerStat);
        Assert.Equal(FTUE_STEP.EndOfFTUE, FTUE.GetStep());
        Assert.Contains("\"ftueStep\":5", run.Saved());
        run.Do("tap FullScreenButton", "wait 1");
        Assert.Equal(GameState.InFlight, GameManager.instance.gameState);
        run.NoErrors();
    }

    [Fact]
    public void WithTooFewCoinsTheTapChangesNothing()
    {
        // 400 coins is less than the 500 that Jump's next level is shown to cost.
        GameRun run = Home("\"sc\":400");
        run.Do("tap Jump", "wait 1");
        Assert.Equal("500", Shown(run, "Cost"));
        run.Do("tap UpgradeButton", "wait 1");
        Assert.Equal(1, Data.jumpStat);
        Assert.Equal(400, Data.sc);
        run.NoErrors();
    }

    // With no coins for any upgrade, one of Power, Multiplier and Offline is free after a rewarded ad; the offer is then used.
    [Fact]
    public void AFreeUpgradeComesAfterTheAdOnce()
    {
        // A new save has no coins, which is the case where a free upgrade is offered.
        GameRun run = Home();
        Assert.True(GameVars.canHaveFreeUpgrade);
        GrindStat free = GameVars.freeUpgrade;
        run.Do("tap " + free, "wait 1");
        Assert.Equal("Free!", Shown(run, "Cost"));
        // The purchase is checked with no wait after the tap.
        run.Do("tap UpgradeButton");
        Assert.Equal(2, InventoryManager.instance.GetGrindStat(free));
        Assert.Equal(1, Data.freeUpgradeAds);
        // The free upgrade takes no coins.
        Assert.Equal(0, Data.sc);
        Assert.Equal(UpgradeCost.GetCost(free, 2).ToString(), Shown(run, "Cost"));
        // Once used, the offer is gone, and the shown price is back to the paid cost.
        Assert.False(GameVars.canHaveFreeUpgrade);
        run.NoErrors();
    }

    [Fact]
    public void PowerLocksAtItsCapWhileJumpIsLow()
    {
        // Power at 10 with Jump still at a new player's 1 puts Power at its lock.
        GameRun run = Home("\"sc\":5000,\"powerStat\":10");
        run.Do("tap Power", "wait 1");
        Assert.Equal("Upgrade Jump to unlock", Shown(run, "LockWarning"));
        run.Do("tap UpgradeButton", "wait 1");
        Assert.Equal(10, Data.powerStat);
        Assert.Equal(5000, Data.sc);
        // A single Jump purchase is enough here to lift the lock.
        run.Do("tap Jump", "wait 1", "tap UpgradeButton", "wait 1", "tap Power", "wait 1");
        Assert.Null(Shown(run, "LockWarning"));
        run.Do("tap UpgradeButton", "wait 1");
        Assert.Equal(11, Data.powerStat);
        run.NoErrors();
    }

    [Fact]
    public void ABackTabShowsItsStatsTitleDescriptionLevelAndPrice()
    {
        GameRun run = Home("\"sc\":60,\"multiplierStat\":3");
        run.Do("tap Multiplier", "wait 1");
        Assert.Equal(GrindStat.Multiplier, GameVars.activeTab);
        Assert.Equal("Multiplier", Shown(run, "Title"));
        Assert.Equal("Earn coins quicker", Shown(run, "Description"));
        // Multiplier level 3 is shown as "1.2", not as 3.
        Assert.Equal("1.2", Shown(run, "Level"));
        Assert.Equal("200", Shown(run, "Cost"));
        run.NoErrors();
    }

    // playerLevel 3 puts the next key beyond the new start, so the bar passes no key at home.
    [Fact]
    public void AHighScorePastTheFirstBatLevelGivesTheNewBatAtHome()
    {
        // A score of 600 passes the first bat threshold, while 499 in the next test does not.
        GameRun run = Home("\"highScore\":600,\"playerLevel\":3,\"powerStat\":4");
        Assert.Contains("New Bat Unlocked!", run.Do("screen"));
        Assert.Equal(1, Data.batNumber);
        Assert.Equal(500, Data.startAt);
        // The Power level held when the bat changed is recorded.
        Assert.Equal(4, Data.powerLevelAtBatChange);
        Assert.Contains("\"startAt\":500", run.Saved());
        // After the modal closes, home shows the new start distance.
        run.Do("tap CloseBatButton", "wait 6");
        string home = run.Do("screen");
        Assert.DoesNotContain("New Bat Unlocked!", home);
        Assert.Equal(GameState.AwaitingPower, GameManager.instance.gameState);
        Assert.Contains("From: 500", home);
        run.NoErrors();
    }

    [Fact]
    public void AHighScoreShortOfTheFirstBatLevelGivesNoBat()
    {
        GameRun run = Home("\"highScore\":499");
        Assert.DoesNotContain("New Bat Unlocked!", run.Do("screen"));
        Assert.Equal(0, Data.batNumber);
        run.NoErrors();
    }

    // 0.025 × Offline 2 × 3600 s = 180.
    [Fact]
    public void AnHourAwayPaysTheOfflineFormulaAndStaysHome()
    {
        // The last play is one hour earlier, with Offline at 2.
        GameRun run = Home("\"sc\":10,\"offlineStat\":2,\"lastPlayTime\":" + (Now - 3600));
        Assert.Equal("while away", Shown(run, "Subtitle"));
        Assert.Equal("180", Shown(run, "Earnings"));
        run.Do("tap CollectButton", "wait 3");
        // The 10 coins already held plus the 180 collected make 190.
        Assert.Equal(190, Data.sc);
        Assert.Null(Shown(run, "Subtitle"));
        Assert.Equal(GameState.AwaitingPower, GameManager.instance.gameState);
        run.NoErrors();
    }

    // 0.025 × Offline 1 × 3600 s = 90, not above 100.
    [Fact]
    public void EarningsOfAHundredOrLessAreNotShown()
    {
        // No offlineStat is given, so the new player's level 1 applies, and the coins stay at 10.
        GameRun run = Home("\"sc\":10,\"lastPlayTime\":" + (Now - 3600));
        Assert.Null(Shown(run, "Subtitle"));
        Assert.Equal(10, Data.sc);
        Assert.Equal(GameState.AwaitingPower, GameManager.instance.gameState);
    }
}
