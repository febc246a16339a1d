/*
 * Drives scripted game runs through the home screen, a shot, the flight and the end screen, and
 * checks the game's shared static state after each step. Each test builds a new GameRun through
 * Home, which skips the FTUE and can pin the swing power so that shot outcomes repeat. Do runs its
 * commands in order, and each wait advances game time. The checks read globals such as
 * GameManager.instance, GameVars and SaveData.instance.myData, so they see whatever the current
 * run has set, and every test ends with NoErrors on its run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests
{
    // A new save past the FTUE on the home screen; power > 0 fixes the club's swing at that value.
    private static GameRun Home(float power = 0)
    {
        GameRun run = new GameRun();
        // noFTUE is set first, ahead of the eight-second wait for the splash and login, so the
        // boot already skips the tutorial.
        run.Do("set GameTests.noFTUE true");
        // A power of 0 or less leaves the swing moving; Home(0.9f), for example, sets
        // useFixedShotValue and a testShotValue of 0.9, so every tap in that run hits at 0.9.
        if (power > 0) run.Do("set GameTests.useFixedShotValue true", "set GameTests.testShotValue " + power);
        // Eight seconds reach the login panel, the StartButton tap signs in, and ten more seconds
        // let the home screen settle in AwaitingPower.
        run.Do("wait 8", "tap StartButton", "wait 10");
        return run;
    }

    private static T Find<T>() where T : Component
    {
        // Returns the first component of type T on any object that Host.Objects lists; First
        // throws when no object has one, so a missing component fails the test here.
        return Host.Objects().Select(o => o.GetComponent<T>()).First(c => c != null);
    }

    // Frames until the end sequence has begun (the character blew up by itself).
    private static void WaitForEndScreen(GameRun run)
    {
        // Polls in 0.1 s steps for at most 300 steps, which is 30 s of game time, and stops as
        // soon as the state is EndScreen; the Assert fails a run that has not ended by then.
        for (int i = 0; i < 300 && GameManager.instance.gameState != GameState.EndScreen; i++) run.Do("wait 0.1");
        Assert.Equal(GameState.EndScreen, GameManager.instance.gameState);
    }

    [Fact]
    public void TapOnTheHomeScreenHitsWithTheClubsPowerAtThatMoment()
    {
        GameRun run = Home();
        Assert.Equal(GameState.AwaitingPower, GameManager.instance.gameState);
        // The power is read before the tap because the unpinned swing keeps moving; the tap must
        // record exactly this value into GameVars.aimingPower.
        float atTap = Find<AimingUI>().aimingPower;
        run.Do("tap FullScreenButton");
        Assert.Equal(atTap, GameVars.aimingPower);
        Assert.Equal(GameState.InFlight, GameManager.instance.gameState);
        run.Do("wait 1");
        Assert.Equal(1, SaveData.instance.myData.hits);
        run.NoErrors();
    }

    // The perfect buff (a Power upgrade's) makes a tap above 0.8 perfect, and is spent by that shot.
    [Theory]
    [InlineData(0.5f, false, ShotType.Normal, "HIT!")]
    [InlineData(1.0f, false, ShotType.Perfect, "GREAT!")]
    [InlineData(1.04f, false, ShotType.Scuff, "SCUFF!")]
    [InlineData(0.9f, true, ShotType.Perfect, "GREAT!")]
    public void ShotTypeFollowsThePowerAtTheTap(float power, bool buff, ShotType shot, string text)
    {
        GameRun run = Home(power);
        // The buff is set on the save after Home and before the tap, so it is in place for the
        // shot it should affect.
        SaveData.instance.myData.withPerfectBuff = buff;
        run.Do("wait 1", "tap FullScreenButton");
        AimingUI aiming = Find<AimingUI>();
        Assert.Equal(shot, GameVars.activeShot);
        // A scuff reports on scuffText, and every other shot type reports on hitText.
        Assert.Equal(text, shot == ShotType.Scuff ? aiming.scuffText.text : aiming.hitText.text);
        // In every case, with or without the buff, withPerfectBuff ends false, so any shot clears
        // it.
        Assert.False(SaveData.instance.myData.withPerfectBuff);
        run.Do("wait 3");
        run.NoErrors();
    }

    [Fact]
    public void TheCharacterFliesFromTheTeeAndTheBarCountsTheDistanceLive()
    {
        GameRun run = Home(0.9f);
        CharacterScript character = Find<CharacterScript>();
        Assert.True(character.onTee);
        // On the tee the body is Static, so it cannot move before the tap.
        Assert.Equal(RigidbodyType2D.Static, character.GetComponent<Rigidbody2D>().bodyType);

        run.Do("tap FullScreenButton", "wait 1.5");
        float early = GameVars.distance;
        Assert.True(early > 0 && character.transform.position.y > 5, "in the air at " + character.transform.position);
        // The bar's text ends in m, so the suffix is trimmed before parsing; a text of 42m parses
        // to 42.
        int shown = int.Parse(DistanceBarScript.instance.currentDistance.text.TrimEnd('m'));
        // The bar may lag up to 2 m behind GameVars.distance but never shows more; with a distance
        // of 42.7 the shown value must be 40, 41 or 42.
        Assert.InRange(shown, (int)early - 2, (int)early);
        // The sky follows the camera's height, ten to one, down to its last layer.
        Vector3 sky = BackgroundGradient.instance.transform.localPosition;
        // At a camera height of 50 the sky sits at -500; from a height of 300 up it is clamped at
        // -3000, and z is always 1000.
        Assert.Equal(new Vector3(0, Mathf.Clamp(-Camera.main.transform.localPosition.y * 10, -3000, 0), 1000), sky);
        // A sky below 0 shows that the camera has actually risen during the flight.
        Assert.True(sky.y < 0, sky.ToString());

        // The launch makes the character a trigger; FloorPhysics makes it solid again on landing.
        Assert.True(character.GetComponent<PolygonCollider2D>().isTrigger);
        run.Do("wait 3");
        // By 4.5 s after the tap the distance has kept growing and the collider is solid again,
        // which shows that the character has landed.
        Assert.True(GameVars.distance > early);
        Assert.False(character.GetComponent<PolygonCollider2D>().isTrigger);
        run.NoErrors();
    }

    [Fact]
    public void ARunEndsByItselfOnceTheCharacterStops()
    {
        GameRun run = Home();
        // Three seconds after the tap the run is still in flight; WaitForEndScreen then allows up
        // to 30 s more for the character to stop and blow up.
        run.Do("tap FullScreenButton", "wait 3");
        Assert.Equal(GameState.InFlight, GameManager.instance.gameState);
        WaitForEndScreen(run);
        run.Do("wait 1");
        // The extra second lets the end sequence clear the active character and gameActive.
        Assert.True(GameVars.activeCharacterObject == null);
        Assert.False(GameVars.gameActive);
        run.NoErrors();
    }

    [Fact]
    public void OnTheFirstRunOnlyTheTntButtonEndsIt()
    {
        GameRun run = new GameRun();
        // Without noFTUE the run passes through the login and the first-grindable choice, which
        // leaves the FTUE at FirstRun.
        run.Do("wait 8", "tap StartButton", "wait 10", "tap ChooseButton", "wait 10");
        Assert.True(FTUE.IsStep(FTUE_STEP.FirstRun));
        // After twenty seconds of flight the state is still InFlight and the detonator is shown,
        // so this run ends only through the explode button.
        run.Do("tap FullScreenButton", "wait 20");
        Assert.Equal(GameState.InFlight, GameManager.instance.gameState);
        Assert.True(UIManager.instance.detonatorImage.enabled);

        run.Do("tap ExplodeButton", "wait 1");
        Assert.Equal(GameState.EndScreen, GameManager.instance.gameState);
        // Exploding ends the run at once and moves the FTUE on to SecondRun.
        Assert.True(FTUE.IsStep(FTUE_STEP.SecondRun));
        run.NoErrors();
    }

    [Fact]
    public void ATapDuringTheEndSequenceSkipsToTheEarningsPanel()
    {
        GameRun run = Home();
        run.Do("tap FullScreenButton");
        WaitForEndScreen(run);
        // Unskipped, the score, the high score and the bonus take 3.5 s.
        run.Do("tap FullScreenButton", "wait 1.5");
        Assert.True(EndEarningsScript.instance.myPanel.gameObject.activeInHierarchy);
        run.NoErrors();
    }

    // J11: the end screen shows the score; each collect button pays the shown amount (×3 after the ad) and goes home.
    [Theory]
    [InlineData("CollectButton", 1)]
    [InlineData("DoubleButton", 3)]
    public void EndScreenShowsTheScoreAndCollectingPaysTheShownEarnings(string button, int times)
    {
        GameRun run = Home();
        // Forty seconds cover the flight, the end sequence and the opening of the earnings panel.
        string end = run.Do("tap FullScreenButton", "wait 40", "screen");
        int score = SaveData.instance.myData.lastScore;
        Assert.True(score > 0);
        Assert.Contains("Score: " + LanguageManager.instance.MetreSuffix(score), end);
        // On a new save any positive score beats the stored high score, so the panel must say NEW
        // HIGHSCORE.
        Assert.Contains("HighScore: NEW HIGHSCORE!", end);
        int shown = EndEarningsScript.instance.earningsAmount;
        Assert.Contains("Earnings: " + shown, end);

        int coins = SaveData.instance.myData.sc;
        string home = run.Do("tap " + button, "wait 5", "screen");
        // With 100 coins and 30 shown, CollectButton leaves 130 and DoubleButton leaves 190.
        Assert.Equal(coins + shown * times, SaveData.instance.myData.sc);
        Assert.Equal(GameState.AwaitingPower, GameManager.instance.gameState);
        Assert.Contains("[FullScreenButton]", home);
        Assert.DoesNotContain("Earnings:", home);
        PlayerData data = SaveData.instance.myData;
        // After one hit, lastScore and highScore both equal that run's score.
        Assert.Equal((1, score, score), (data.hits, data.lastScore, data.highScore));
        run.NoErrors();
    }

    // The earnings panel's Find Me (secret 2_3) shows 5 s after the panel opens; once found, later panels keep it hidden.
    [Fact]
    public void TheEarningsPanelFindMeShowsUntilItIsFound()
    {
        GameRun run = Home(0.5f);
        // The 46 s wait reaches past the panel's opening plus its 5 s delay, so the button must be
        // showing by then.
        Assert.Contains("[FindMeButton]", run.Do("tap FullScreenButton", "wait 46", "screen"));
        run.Do("tap FindMeButton", "wait 16");
        Assert.True(GrindablePages.IsSecretGrindableUnlocked(2, 3));
        // The second panel is checked at the same 46 s mark, so the button would be showing by
        // then if finding it had not hidden it.
        run.Do("tap CollectButton", "wait 5", "tap FullScreenButton", "wait 46");
        Assert.Contains("Title: You earned", run.Do("screen"));
        Assert.DoesNotContain("FindMeButton", run.Do("screen"));
        run.NoErrors();
    }

    [Fact]
    public void AShorterRunKeepsTheHighScoreAndSetsTheLastScore()
    {
        GameRun run = Home(0.9f);
        // The new testShotValue is set while the first end screen is up, so the first run hits at
        // 0.9 and the second at 0.3 within one GameRun.
        run.Do("tap FullScreenButton", "wait 40", "set GameTests.testShotValue 0.3", "tap CollectButton", "wait 5");
        int high = SaveData.instance.myData.highScore;

        string end = run.Do("tap FullScreenButton", "wait 40", "screen");
        // The weaker shot lands shorter, so lastScore drops below the high score, which keeps the
        // first run's value.
        Assert.True(SaveData.instance.myData.lastScore < high);
        Assert.Equal(high, SaveData.instance.myData.highScore);
        Assert.DoesNotContain("NEW HIGHSCORE!", end);
        run.NoErrors();
    }
}
