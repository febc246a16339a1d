/*
 * Covers the game's start: the splash, the login panel and its terms toggle, loading an existing
 * save, the first-grindable choice and a later start on the same data directory. FirstRun walks
 * the new-save path of 8 s to the login, then sign-in, then the choice. The last test reuses
 * FirstRun's data directory, so its second GameRun starts from the first run's save.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    // J01 to J03 on a new save: splash, login, the first-grindable choice.
    private static GameRun FirstRun()
    {
        GameRun run = new GameRun();
        // Eight seconds pass the splash and reach the login panel.
        run.Do("wait 8");
        run.Do("tap StartButton", "wait 10");
        run.Do("tap ChooseButton", "wait 10");
        return run;
    }

    [Fact]
    public void SplashLeadsToTheLoginPanelWhoseStartButtonSignsIn()
    {
        GameRun run = new GameRun();
        Assert.Contains("== GalreNixSplash", run.Do("wait 2", "screen"));
        string login = run.Do("wait 6", "screen");
        Assert.Contains("== LD_SPLASH", login);
        Assert.Contains("[StartButton]", login);
        Assert.Contains("== Gameplay", run.Do("tap StartButton", "wait 2", "screen"));
        // Signing in stores 2g2_oldUser as 1 in PlayerPrefs.
        Assert.Equal(1, PlayerPrefs.GetInt("2g2_oldUser"));
        run.NoErrors();
    }

    // With the terms toggle switched off the start button does nothing; switched on again, it signs in.
    [Fact]
    public void SignInWaitsForTheTermsToggle()
    {
        GameRun run = new GameRun();
        Assert.Contains("== LD_SPLASH", run.Do("wait 8", "tap TermsToggle", "tap StartButton", "wait 3", "screen"));
        // With the toggle off, the tap leaves the key unset and the login panel still showing.
        Assert.False(PlayerPrefs.HasKey("2g2_oldUser"));
        Assert.Contains("== Gameplay", run.Do("tap TermsToggle", "tap StartButton", "wait 2", "screen"));
        Assert.Equal(1, PlayerPrefs.GetInt("2g2_oldUser"));
        run.NoErrors();
    }

    [Fact]
    public void InitSequenceBuildsTheManagersAndTheScene()
    {
        GameRun run = new GameRun();
        // The save file is written before the first wait, so the boot loads 1234 coins from it.
        File.WriteAllText(Path.Combine(run.dataDir, "Main"), "{\"sc\":1234}");
        run.Do("wait 8", "tap StartButton", "wait 10");
        Assert.True(GameInit.hasInit);
        Assert.True(SceneBuilder.completed);
        Assert.Equal(1234, SaveData.instance.myData.sc);
        Assert.Equal(268, Series.characterIds.Count);
        Assert.Equal(12, GrindablePages.secretList.Count);
        Assert.Contains(Host.Objects(), o => o.name == "FloorPhysics");
        run.NoErrors();
    }

    [Fact]
    public void ChoosingTheFirstGrindableUnlocksAndSelectsItAndMovesTheFtueOn()
    {
        GameRun run = FirstRun();
        PlayerData data = SaveData.instance.myData;
        // The choice moves ftueStep from 0 to 1.
        Assert.Equal(1, data.ftueStep);
        Assert.True(data.unlockedGrindables[data.selectedGrindable]);
        string saved = run.Saved();
        Assert.Contains("\"selectedGrindable\":\"" + data.selectedGrindable + "\"", saved);
        run.NoErrors();
    }

    [Fact]
    public void LaterStartSkipsLoginAndChoiceAndReachesTheHomeScreen()
    {
        string dir = FirstRun().dataDir;
        string chosen = SaveData.instance.myData.selectedGrindable;
        GameRun run = new GameRun(dir);
        // No taps are needed: with an existing save the run skips the login and the choice, so 18
        // s of waiting reaches the home screen with the chosen grindable active.
        string home = run.Do("wait 8", "wait 10", "screen");
        Assert.Contains("== Gameplay", home);
        Assert.Contains("[FullScreenButton]", home);
        Assert.Equal(GameState.AwaitingPower, GameManager.instance.gameState);
        Assert.Equal(chosen, GameVars.activeCharacter);
        run.NoErrors();
    }
}
