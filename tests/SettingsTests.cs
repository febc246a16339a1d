/*
 * Checks the settings screen that opens from the home screen after the first-grindable choice: its
 * toggles, its language dropdown, clearing data, the support, restore and save buttons, the
 * cheat-code buttons, the debug buttons and its Find Me secret. OpenSettings runs any set commands
 * before the boot, so flags such as allowDebug or highScore are in place when the game starts, and
 * then walks the login, the choice and the settings button. Results are read from the saved file
 * through Saved, from the save data, from GameVars and from the objects that Host lists. Find sees
 * only active objects, so the buttons of a closed screen come back null.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    // The home screen after the first-grindable choice, with the settings screen open.
    private static GameRun OpenSettings(params string[] sets)
    {
        GameRun run = new GameRun();
        // The set commands run before the first wait, so each flag is already set when the game
        // boots.
        run.Do(sets);
        run.Do("wait 8", "tap StartButton", "wait 10", "tap ChooseButton", "wait 10", "tap SettingsButton", "wait 2");
        Assert.NotNull(SettingsScreen.instance);
        return run;
    }

    /// <summary>
    /// FirstOrDefault gives null when no active object has the name, which the close check relies
    /// on.
    /// </summary>
    private static GameObject Find(string name) => Host.Objects().FirstOrDefault(o => o.activeInHierarchy && o.name == name);


    [Fact]
    public void EachToggleFlipsSavesAndAppliesItsFlagAndTwoTapsRestoreIt()
    {
        GameRun run = OpenSettings();
        string screen = run.Do("screen");
        foreach (string name in new[] { "[SoundToggle]", "[MusicToggle]", "[VibrationToggle]", "[LanguageDropdown]", "[ClearDataButton]", "[CloseSettingsButton]" })
            Assert.Contains(name, screen);
        // The save text before any toggle is compared whole after each toggle has been tapped
        // twice.
        string start = run.Saved();

        run.Do("tap SoundToggle", "tap MusicToggle", "tap VibrationToggle");
        PlayerData data = SaveData.instance.myData;
        // One tap of each toggle turns all three flags off.
        Assert.False(data.sfxEnabled || data.musicEnabled || data.vibrationEnabled);
        Assert.Contains("\"sfxEnabled\":false", run.Saved());
        Assert.False(Find("SoundToggle").GetComponent<Toggler>().checkboxChecked.enabled);
        // With music off, every AudioSource on the music manager is at volume 0; turned on again,
        // each is back at 1.
        Assert.All(MusicManager.instance.gameObject.GetComponents<AudioSource>(), s => Assert.Equal(0f, s.volume));
        // First throws unless some object has a clip named birds; that same source is then checked
        // stopped, and later playing again.
        AudioSource birds = Host.Objects().SelectMany(o => o.GetComponents<AudioSource>()).First(s => s.clip != null && s.clip.name == "birds");
        Assert.False(birds.isPlaying);

        run.Do("tap SoundToggle", "tap MusicToggle", "tap VibrationToggle");
        // A second tap of each toggle leaves the save text identical to the start, so the toggles
        // change nothing else in it.
        Assert.Equal(start, run.Saved());
        Assert.True(Find("SoundToggle").GetComponent<Toggler>().checkboxChecked.enabled);
        Assert.All(MusicManager.instance.gameObject.GetComponents<AudioSource>(), s => Assert.Equal(1f, s.volume));
        Assert.True(birds.isPlaying);

        run.Do("tap CloseSettingsButton", "wait 1");
        Assert.Null(SettingsScreen.instance);
        Assert.Null(Find("CloseSettingsButton"));
        run.NoErrors();
    }

    [Fact]
    public void GermanChosenInTheDropdownIsSavedAndTheReloadShowsGermanNumbersAndTerms()
    {
        // A high score of 1500 shows as 1,500m in English and as 1.500m in German, so the number
        // format follows the chosen language.
        GameRun run = OpenSettings("set GameTests.highScore 1500");
        Assert.Contains("Distance: 1,500m", run.Do("screen"));
        run.Do("tap LanguageDropdown", "tap Item 5: German");
        Assert.Equal("de", I2.Loc.LocalizationManager.CurrentLanguageCode);
        Assert.True(SettingsScreen.instance.languageChanged);
        // The settings labels change right away; the home-screen texts are checked only after
        // closing and a 3 s wait.
        Assert.Contains("Label: Daten löschen", run.Do("screen"));

        string home = run.Do("tap CloseSettingsButton", "wait 3", "screen");
        Assert.Contains("Distance: 1.500m", home);
        Assert.Contains("HitText: TIPPEN ZUM SCHLAGEN!", home);
        Assert.Contains("\"language\":\"German\"", run.Saved());
        run.NoErrors();
    }

    [Fact]
    public void ClearDataAsksTwiceThenDeletesTheSaveAndQuitsAndTheNextStartIsNew()
    {
        GameRun run = OpenSettings();
        Assert.Contains("Label: Are you sure?", run.Do("tap ClearDataButton", "screen"));
        Assert.Contains("Label: Are you really sure?", run.Do("tap ClearDataButton", "screen"));
        // The save file Main is still there after two taps; only the third tap deletes it.
        Assert.True(File.Exists(Path.Combine(run.dataDir, "Main")));
        run.Do("tap ClearDataButton");
        Assert.False(File.Exists(Path.Combine(run.dataDir, "Main")));
        // Execute returns true while the program is still running: it survives the 4 s wait and
        // has quit by the next one.
        Assert.True(run.runner.Execute("wait 4"));
        Assert.False(run.runner.Execute("wait 1"));
        run.NoErrors();

        GameRun next = new GameRun(run.dataDir);
        // The new GameRun uses the same data directory; without any StartButton tap it still
        // reaches the choice screen, and ftueStep is back at 0.
        Assert.Contains("[ChooseButton]", next.Do("wait 8", "wait 10", "screen"));
        Assert.Equal(0, SaveData.instance.myData.ftueStep);
        next.NoErrors();
    }

    [Fact]
    public void SupportMailCarriesTheSaveRestoreGivesNothingAndSaveWrites()
    {
        GameRun run = OpenSettings();
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        // Console output is captured for both taps and restored in finally, so a throwing tap
        // cannot leave later output going into this StringWriter.
        Console.SetOut(printed);
        try { run.Do("tap SupportButton", "tap RestoreButton"); }
        finally { Console.SetOut(console); }
        // The mail link is percent-encoded, so it is unescaped before the save's JSON pieces are
        // searched for.
        string url = Uri.UnescapeDataString(printed.ToString());
        Assert.StartsWith("OpenURL: mailto:support@helpdesk.example?subject=", url);
        Assert.Contains("\"selectedGrindable\":\"" + SaveData.instance.myData.selectedGrindable + "\"", url);
        // The selected grindable also appears in a bracketed list that ends in a comma.
        Assert.Contains("[" + SaveData.instance.myData.selectedGrindable + ",]", url);
        Assert.False(SaveData.instance.myData.noAds);

        // The coin count is changed only in memory, so the written "sc":4321 can come only from
        // the SaveButton tap.
        SaveData.instance.myData.sc = 4321;
        run.Do("tap SaveButton");
        Assert.Contains("\"sc\":4321", run.Saved());
        run.NoErrors();
    }

    [Fact]
    public void BigGrindableSequenceClosesSettingsAndTheRunHasAThreeTimesLargerCharacter()
    {
        GameRun run = OpenSettings();
        // The big code is 1, 2, 3, 3, 2, 1, and its last tap sets the flag at once.
        run.Do("tap Code1Button", "tap Code2Button", "tap Code3Button", "tap Code3Button", "tap Code2Button", "tap Code1Button");
        Assert.True(GameVars.bigGrindable);
        Assert.Contains("CheatsText: Cheat on!", run.Do("screen"));
        run.Do("wait 5");
        Assert.Null(SettingsScreen.instance);
        // The precision of 3 decimal places allows for float rounding of the 3x scale.
        Assert.Equal(3f, GameVars.characterScale, 3);
        Assert.Equal(0.5f, GameVars.voicePitch);

        run.Do("tap FullScreenButton", "wait 1", "tap FullScreenButton", "wait 2");
        Assert.Equal(GameState.InFlight, GameManager.instance.gameState);
        CharacterScript character = Host.Objects().Select(o => o.GetComponent<CharacterScript>()).First(c => c != null);
        // The spawned character's transform carries the same 3x scale.
        Assert.Equal(3f, character.transform.localScale.x, 3);
        run.NoErrors();
    }

    [Fact]
    public void CheatCodesMatchTheLastTapsOnlyAndDisableClearsThem()
    {
        GameRun run = OpenSettings();
        // A stray tap before the small code; the taps of the big code's first half match nothing.
        run.Do("tap Code1Button", "tap Code2Button", "tap Code3Button", "tap Code2Button", "tap Code1Button", "tap Code1Button", "tap Code2Button");
        // After these seven taps no code has matched, so neither flag is set yet.
        Assert.False(GameVars.smallGrindable || GameVars.bigGrindable);
        run.Do("tap Code3Button");
        Assert.True(GameVars.smallGrindable);
        // Only the small code is on; none of the other cheat flags is set by it.
        Assert.False(GameVars.bigGrindable || GameVars.pixel || GameVars.intoSpace || GameVars.backwards);
        run.Do("tap DisableCheatsButton");
        Assert.False(GameVars.smallGrindable);
        run.NoErrors();
    }

    [Fact]
    public void DebugButtonsAreRemovedUnlessAllowedAndThenGiveAndClearMoney()
    {
        GameRun run = OpenSettings();
        // Without allowDebug the debug buttons are absent from the screen.
        Assert.DoesNotContain("LoadsOfMoneyButton", run.Do("screen"));

        // This is a second, separate GameRun with allowDebug; reassigning run makes the checks
        // that follow, and NoErrors, read the new one.
        run = OpenSettings("set GameTests.allowDebug true");
        run.Do("tap LoadsOfMoneyButton");
        Assert.Equal(1000000, InventoryManager.instance.GetCurrency(GameCurrency.SC));
        Assert.Equal(1000000, InventoryManager.instance.GetCurrency(GameCurrency.HC));
        run.Do("tap ClearMoneyButton");
        Assert.Equal(0, InventoryManager.instance.GetCurrency(GameCurrency.SC));
        run.Do("tap UnlockGrindableHiddenButton");
        // After the hidden unlock the save lists two grindables.
        Assert.Equal(2, SaveData.instance.myData.unlockedGrindables.Count);
        run.NoErrors();
    }

    // The settings screen's Find Me is secret 2_4: found after the other three, it makes four of four.
    [Fact]
    public void TheSettingsFindMeUnlocksTheLastFindMeSecret()
    {
        // GameRun.Home edits the save data before the start, marking three of the four secrets of
        // page 2 as unlocked.
        GameRun run = GameRun.Home(d =>
        {
            foreach (string id in new[] { "objectPencil", "objectSteakKnife", "objectNokia" }) d.unlockedGrindables[id] = true;
        });
        Assert.Contains("Counter: 3 / 4", run.Do("tap SettingsButton", "wait 2", "screen"));
        // The 16 s wait lets the Find Me finish before the unlock is checked.
        run.Do("tap FindMe", "wait 16");
        Assert.True(SaveData.instance.myData.unlockedGrindables["objectHeadphonesApple"]);
        Assert.Equal(4, GrindablePages.GetSecretUnlockCount(2));
        run.NoErrors();
    }

    // SettingsManager among the debug buttons: a million gems, a million coins, and a clear data that ends the program.
    [Fact]
    public void SettingsManagerGivesAMillionOfEachAndItsClearDataEndsTheProgram()
    {
        GameRun run = OpenSettings("set GameTests.allowDebug true");
        run.Do("tap GiveHCButton", "tap GiveSCButton");
        Assert.Equal(1000000, InventoryManager.instance.GetCurrency(GameCurrency.HC));
        Assert.Equal(1000000, InventoryManager.instance.GetCurrency(GameCurrency.SC));
        run.Do("tap ClearAllDataButton");
        Assert.False(File.Exists(Path.Combine(run.dataDir, "Main")));
        // After one tap the file is gone and the very next wait already fails, with no
        // confirmation step and no 4 s delay in between.
        Assert.False(run.runner.Execute("wait 1"));
        run.NoErrors();
    }
}
