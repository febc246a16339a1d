using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// J07 air controls, J08 level objects and pickups, J09 distance milestones.
public class InRunTests
{
    // A new save past the FTUE on the home screen, the swing fixed at power, with more `set` lines before the first wait.
    private static GameRun Home(float power, params string[] sets)
    {
        GameRun run = new GameRun();
        run.Do("set GameTests.noFTUE true", "set GameTests.useFixedShotValue true", "set GameTests.testShotValue " + power);
        run.Do(sets);
        run.Do("wait 8", "tap StartButton", "wait 10");
        return run;
    }

    private static T Find<T>() where T : Component
    {
        return Host.Objects().Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    private static int UsedSprings()
    {
        return JumpsPanel.instance.GetComponentsInChildren<SVGImage>().Count(s => s.sprite != null && s.sprite.name == "springUsed01");
    }

    // Frames until the earnings panel shows; returns the earnings it shows.
    private static int Earnings(GameRun run)
    {
        for (int i = 0; i < 600 && !EndEarningsScript.instance.myPanel.gameObject.activeInHierarchy; i++) run.Do("wait 0.1");
        run.Do("wait 1");
        return EndEarningsScript.instance.earningsAmount;
    }

    // J07: each tap in the flight spends a jump (the panel's springs turn used) and the run goes further than one without.
    [Fact]
    public void AirJumpsCountDownOnTheJumpsPanelAndCarryTheRunFurther()
    {
        GameRun plain = Home(0.5f, "set GameTests.jumpLevel 3");
        plain.Do("tap FullScreenButton");
        Earnings(plain);
        int without = SaveData.instance.myData.lastScore;

        GameRun run = Home(0.5f, "set GameTests.jumpLevel 3");
        run.Do("tap FullScreenButton", "wait 1");
        Assert.Equal((3, 0), (GameVars.jumpCount, UsedSprings()));
        run.Do("tap FullScreenButton", "wait 1", "tap FullScreenButton");
        Assert.Equal((1, 2), (GameVars.jumpCount, UsedSprings()));
        run.Do("wait 1", "tap FullScreenButton");
        Assert.Equal((0, 3), (GameVars.jumpCount, UsedSprings()));
        Earnings(run);
        Assert.True(SaveData.instance.myData.lastScore > without, SaveData.instance.myData.lastScore + " vs " + without);
        run.NoErrors();
    }

    // With no jump left a tap changes nothing; 0.75 s must pass between two jumps.
    [Fact]
    public void AJumpNeedsAJumpLeftAndAPauseSinceTheLast()
    {
        GameRun run = Home(0.5f);
        run.Do("tap FullScreenButton", "wait 1", "tap FullScreenButton");
        Assert.Equal((0, 1), (GameVars.jumpCount, UsedSprings()));
        run.Do("wait 1");
        Rigidbody2D rb = GameVars.activeCharacterObject.GetComponent<Rigidbody2D>();
        float vy = rb.velocity.y;
        run.Do("tap FullScreenButton");
        Assert.True(rb.velocity.y < vy, rb.velocity.y + " after " + vy);
        Assert.Equal(1, UsedSprings());

        run = Home(0.5f, "set GameTests.jumpLevel 2");
        run.Do("tap FullScreenButton", "wait 1", "tap FullScreenButton", "wait 0.3", "tap FullScreenButton");
        Assert.Equal(1, GameVars.jumpCount);
        run.NoErrors();
    }

    // In the FTUE's first runs the "tap to jump" hint flashes after the shot until the player jumps.
    [Fact]
    public void TheTapToJumpHintFlashesUntilTheFirstJump()
    {
        GameRun run = GameRun.Home(d => d.ftueStep = (int)FTUE_STEP.SecondRun);
        string flight = run.Do("tap FullScreenButton", "wait 1", "screen", "wait 0.05", "screen", "wait 0.05", "screen");
        Assert.Contains("JumpText: Tap to jump!", flight);
        Assert.DoesNotContain("JumpText", run.Do("tap FullScreenButton", "wait 1", "screen"));
        run.NoErrors();
    }

    // A sideways swipe in the flight spins the character forward only when GameSettings.directionJumps is on.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ASwipeSpinsOnlyWithDirectionJumps(bool directionJumps)
    {
        GameRun run = Home(0.5f, "set GameSettings.directionJumps " + directionJumps.ToString().ToLower());
        run.Do("tap FullScreenButton", "wait 1");
        Rigidbody2D rb = GameVars.activeCharacterObject.GetComponent<Rigidbody2D>();
        float vx = rb.velocity.x;
        run.Do("drag FullScreenButton 300 0");
        Assert.Equal(directionJumps, GameVars.spinSmashPower > 0.5f);
        Assert.Equal(directionJumps, rb.velocity.x > vx + 1);
        // Without direction jumps the swipe is a plain tap: it spends the jump.
        Assert.Equal(directionJumps ? 1 : 0, GameVars.jumpCount);
        run.NoErrors();
    }

    // The autoFF save flag runs the flight at 5× speed; holding the TimeButton speeds the game up, letting go puts it back.
    [Fact]
    public void FastForwardFromTheSaveFlagAndTheTimeButton()
    {
        GameRun run = GameRun.Home(d => d.autoFF = true);
        run.Do("tap FullScreenButton", "wait 1");
        Assert.True(GameVars.autoFF);
        Assert.InRange(Time.timeScale, 4.5f, 5f);

        run = Home(0.5f);
        run.Do("tap FullScreenButton", "wait 0.5", "down FastTimeButton", "wait 1.5");
        Assert.InRange(Time.timeScale, 3f, 5f);
        run.Do("up FastTimeButton", "wait 1");
        Assert.InRange(Time.timeScale, 0.95f, 1.05f);
        run.NoErrors();
    }

    // J08: chunks ahead of the character hold level objects; smashing them fills the coin counter, which the run pays.
    [Fact]
    public void SmashingLevelObjectsFillsTheCoinCounterThatTheRunPays()
    {
        GameRun run = Home(1f);
        Assert.NotNull(Find<WoodScript>());
        Assert.Null(Find<QuestionBlock>());
        Assert.NotNull(Find<BagPickup>());
        run.Do("tap FullScreenButton", "wait 1.5");
        int early = DestructionScript.instance.GetScore();
        for (int i = 0; i < 100 && Find<SmashObjects>() == null; i++) run.Do("wait 0.1");
        Assert.NotNull(Find<SmashObjects>());
        string screen = run.Do("wait 0.5", "screen");
        int later = DestructionScript.instance.GetScore();
        Assert.True(later > early, later + " after " + early);
        Assert.Contains("CoinCount: " + later, screen);
        int earned = Earnings(run);
        Assert.Equal(DestructionScript.instance.GetScore(), earned);
        run.NoErrors();
    }

    // The Multiplier stat ("Earn coins quicker", shown as 1 + (level - 1) × 0.1) multiplies all the run's coins at the end:
    // the smashing coins and the distance bonus; the bonus shown is what it adds to the counter.
    [Fact]
    public void TheMultiplierScalesTheRunsCoins()
    {
        GameRun run = GameRun.Home(d => d.multiplierStat = 3);
        run.Do("tap FullScreenButton");
        int earnings = Earnings(run);
        int bonus = int.Parse(EndScoreScript.instance.bonusText.text.TrimStart('+'));
        int coins = earnings - bonus;
        Assert.True(coins > 0);
        Assert.Equal(Mathf.RoundToInt((coins + GameVars.runEarnings) * 1.2f), earnings);
        run.NoErrors();
    }

    // Coin bags pay into the run's coins, gem bags into the save's gems.
    [Fact]
    public void BagsPayCoinsToTheRunAndGemsToTheSave()
    {
        GameRun run = Home(0.5f);
        run.Do("tap FullScreenButton", "wait 1");
        int coins = DestructionScript.instance.GetScore(), gems = SaveData.instance.myData.hc;
        Vector3 at = GameVars.activeCharacterObject.transform.position;
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Level Objects/SCBag")).transform.position = at;
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Level Objects/HCBag")).transform.position = at;
        run.Do("wait 2");
        Assert.InRange(DestructionScript.instance.GetScore() - coins, 10, 39);
        Assert.InRange(SaveData.instance.myData.hc - gems, 2, 7);
        run.NoErrors();
    }

    // The grindable crate, hit in the run, queues its grindable; the next home screen unlocks it.
    [Fact]
    public void TheGrindableCrateQueuesItsGrindableForTheNextHomeScreen()
    {
        GameRun run = Home(0.5f);
        string id = GameManager.instance.inGameGrindableID;
        Assert.False(string.IsNullOrEmpty(id));
        run.Do("tap FullScreenButton", "wait 1");
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Level Objects/GrindableCrate")).transform.position
            = GameVars.activeCharacterObject.transform.position;
        run.Do("wait 1");
        Assert.Equal(id, GameVars.wonGrindableInRun);
        Assert.False(SaveData.instance.myData.unlockedGrindables.GetValueOrDefault(id));
        Earnings(run);
        run.Do("tap CollectButton", "wait 8");
        Assert.True(SaveData.instance.myData.unlockedGrindables[id]);
        Assert.Equal("", GameVars.wonGrindableInRun);
        run.NoErrors();
    }

    // At the FTUE's gift step a gift lies on the flight path: it gives 65 gems once and moves the FTUE on.
    [Fact]
    public void TheFtueGiftGivesItsGemsOnce()
    {
        GameRun run = GameRun.Home(d => d.ftueStep = (int)FTUE_STEP.GiveGift);
        int gems = SaveData.instance.myData.hc;
        run.Do("tap FullScreenButton");
        for (int i = 0; i < 20 && Find<GiftPickup>() == null; i++) run.Do("wait 0.1");
        Assert.NotNull(Find<GiftPickup>());
        Earnings(run);
        Assert.Null(Find<GiftPickup>());
        Assert.True(SaveData.instance.myData.hadFirstGift);
        Assert.Equal(FTUE_STEP.Upgrade, FTUE.GetStep());
        Assert.Equal(65, SaveData.instance.myData.hc - gems);
        run.NoErrors();
    }

    // J09: passing the key distance gives a key (saved), raises playerLevel and shows the key message.
    [Fact]
    public void PassingTheKeyDistanceGivesAKeyWithItsMessage()
    {
        GameRun run = Home(0, "set GameTests.fixedDistance 400");
        Assert.Equal(250, DistanceBarScript.instance.GetKeyDistance());
        run.Do("tap FullScreenButton");
        for (int i = 0; i < 100 && GameVars.distance < 260; i++) run.Do("wait 0.1");
        Assert.Equal("YOU GOT A KEY!!", UIManager.instance.newHighScoreText.text);
        run.Do("wait 2");
        Assert.True(Find<CharacterScript>().key.activeSelf);
        Assert.Contains("\"keyCount\":1,", run.Saved());
        Assert.Contains("\"playerLevel\":2,", run.Saved());
        Assert.True(GameVars.gotKeyInRun);
        run.NoErrors();
    }

    // The key distance follows playerLevel: keySequence 250, 500, 800, 1200, then 400 more a level.
    [Theory]
    [InlineData(2, 500)]
    [InlineData(6, 2000)]
    public void TheKeyDistanceFollowsPlayerLevel(int level, int distance)
    {
        GameRun.Home(d => d.playerLevel = level);
        Assert.Equal(distance, DistanceBarScript.instance.GetKeyDistance());
    }

    // Past the high score the crown and "NEW HIGHSCORE!" show; past a bat distance the bat's flag and its message.
    [Fact]
    public void PassingTheHighScoreShowsTheCrownAndABatDistanceTheFlag()
    {
        GameRun run = GameRun.Home(d => d.highScore = 40);
        run.Do("tap FullScreenButton");
        for (int i = 0; i < 100 && GameVars.distance < 45; i++) run.Do("wait 0.1");
        Assert.Equal("NEW HIGHSCORE!", UIManager.instance.newHighScoreText.text);
        run.Do("wait 1.5");
        Assert.True(Find<CharacterScript>().highScoreCrown.activeSelf);

        run = GameRun.Home(d => d.highScore = 40);
        run.Do("set GameTests.fixedDistance 600", "tap FullScreenButton");
        for (int i = 0; i < 200 && GameVars.distance < 520; i++) run.Do("wait 0.1");
        run.Do("wait 2");
        Assert.True(Find<CharacterScript>().flag.activeSelf);
        run.NoErrors();
    }

    // The sky scheme and the saved worldNum follow the distance band (1500 a band); past 100000 the bands repeat unsaved.
    // The floor keeps the scheme's groundBottom colour through the scheme's colour change.
    [Theory]
    [InlineData(0, 0, "default")]
    [InlineData(1600, 1, "rain")]
    [InlineData(101600, 0, "rain")]
    public void TheWorldBandFollowsTheDistance(int startAt, int world, string scheme)
    {
        GameRun run = GameRun.Home(d => d.startAt = startAt);
        run.Do("wait 2");
        Assert.Equal(world, SaveData.instance.myData.worldNum);
        Assert.Equal(ColorSystem.Instance.GetHex(scheme, "skyTop"), ColorSystem.Instance.GetHex("skyTop"));
        Color floor = Host.Objects().First(o => o.name == "Floor1").GetComponent<SpriteRenderer>().color;
        Assert.True(floor == ColorSystem.Instance.Get(scheme, "groundBottom"), floor.ToString());
        run.NoErrors();
    }
}
