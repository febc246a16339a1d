/*
 * Drives the grindables screen and its mini games through GameRun, one fresh save folder per run
 * with the game's statics reset. Each test passes the FTUE with the noFTUE flag, writes unlocks
 * straight into SaveData.instance.myData, taps buttons by name and waits game time, then checks
 * the printed screen, the save file or static instances. The game changes the same save data
 * itself, so the waits must outlast unlock animations and scene reloads before an assertion reads
 * it. Where no button fits, tests scan Host.Objects() or read private fields by reflection, as for
 * the memory game's pattern.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// J18 to J23: the grindables screen, unlocking and sets, the poke and slider games, ad-watch unlock, secret games.
public class GrindablesTests
{
    // A new save past the FTUE, at home; the given grindables unlocked; then the customise button.
    private static GameRun OpenScreen(string[] flags, params string[] unlocked)
    {
        // No dataDir is passed, so a new temporary folder is used and no save from an earlier test
        // carries over.
        GameRun run = new GameRun();
        run.Do("set GameTests.noFTUE true");
        // The extra set lines run before the first wait, so the flags are in place when the game
        // starts.
        run.Do(flags);
        run.Do("wait 8", "tap StartButton", "wait 10");
        // These unlocks go into the live save data only; the file holds them once the game itself
        // saves.
        foreach (string id in unlocked) SaveData.instance.myData.unlockedGrindables[id] = true;
        run.Do("tap CustomiseButton", "wait 3");
        return run;
    }

    /// <summary>
    /// Counts dictionary entries whatever their value, so an entry stored as false would count too.
    /// </summary>
    private static int Unlocked => SaveData.instance.myData.unlockedGrindables.Count;

    [Fact]
    public void CustomiseButtonOpensTheScreenWhosePagesTurnAndWhereATapSelects()
    {
        GameRun run = OpenScreen(new string[0], "objectBanana", "objectBashedBox");
        string screen = run.Do("screen");
        // Two grindables of a set are unlocked, but no set is complete, so the count of completed
        // sets stays 0 of 67.
        Assert.Contains("PageTitle: Your Grindable Sets 0/67", screen);
        Assert.Contains("Title: Set 1", screen);
        Assert.Contains("Name: Bashed Box", screen);
        Assert.Contains("Title: Set 2", run.Do("tap NextButton", "wait 1", "screen"));
        Assert.Contains("Title: Set 1", run.Do("tap PrevButton", "wait 1", "screen"));
        // The tap is by the row's display name, not its id.
        run.Do("tap Bashed Box", "wait 1");
        Assert.Equal("objectBashedBox", SaveData.instance.myData.selectedGrindable);
        run.Do("tap CloseButton", "wait 2");
        // Closing the screen destroys it, so its static instance reads null afterwards.
        Assert.Null(GrindableScreen.instance);
        Assert.Contains("CharacterName: Bashed Box", run.Do("screen"));
        run.NoErrors();
    }

    [Fact]
    public void UnlockingTheFourthOfASetSavesItAndShowsTheCompletedSetAfterTheReload()
    {
        // Secret 2_2 (Find Me on the first page) is the fourth of Set 57.
        GameRun run = OpenScreen(new string[0], "objectSockGirl", "objectSpork", "objectSprout");
        // Sixteen seconds cover the secret game and the unlock that follows it.
        run.Do("tap FindMe", "wait 16");
        Assert.True(SaveData.instance.myData.unlockedGrindables["objectSteakKnife"]);
        Assert.Equal("objectSteakKnife", SaveData.instance.myData.selectedGrindable);
        Assert.Contains("objectSteakKnife", run.Saved());
        string screen = run.Do("screen");
        Assert.Contains("SetTitle: Set 57", screen);
        // The completed-set view stays up until its button is tapped, which clears the flag.
        Assert.True(GameManager.instance.showingCompletedSets);
        run.Do("tap CompletedSetButton", "wait 2");
        Assert.False(GameManager.instance.showingCompletedSets);
        Assert.DoesNotContain("[CompletedSetButton]", run.Do("screen"));
        run.NoErrors();
    }

    [Fact]
    public void PokeGameTakesFiftyGemsAndIsPlayedUntilItGivesAGrindable()
    {
        GameRun run = OpenScreen(new[] { "set GameTests.startHC 1000" });
        run.Do("tap PokeGameButton", "wait 3");
        // startHC gives 1000 gems; one poke game costs 50, leaving 950.
        Assert.Equal(950, InventoryManager.instance.GetCurrency(GameCurrency.HC));
        Assert.NotNull(TouchGameScript.instance);
        int before = Unlocked;
        // At most 80 steps, so a game that never pays out fails the final assertion instead of
        // hanging.
        for (int i = 0; i < 80 && Unlocked == before; i++)
        {
            // A gift modal open over the game is continued first, before any poke.
            GiftModalManager gift = Host.Objects().Select(o => o.GetComponent<GiftModalManager>()).FirstOrDefault(g => g != null);
            if (gift != null) gift.ContinueButton();
            else if (TouchGameScript.instance != null) run.Do("tap PokeButton");
            else
            {
                // The game closed: a grindable won is being unlocked, or a new go is paid for.
                run.Do("wait 5");
                // Another go is paid for only while nothing new has been unlocked.
                if (Unlocked == before) run.Do("tap PokeGameButton");
            }
            run.Do("wait 2");
        }
        Assert.Equal(before + 1, Unlocked);
        Assert.Contains("[NextButton]", run.Do("screen"));
        run.Do("wait 10");
        // Whatever ends up selected must be one of the save's grindables.
        Assert.True(SaveData.instance.myData.unlockedGrindables.ContainsKey(SaveData.instance.myData.selectedGrindable));
        run.NoErrors();
    }

    [Fact]
    public void SliderGameTakes250GemsAndUnlocksTheUncommonGrindableItStopsAt()
    {
        GameRun run = OpenScreen(new[] { "set GameTests.startHC 1000" });
        run.Do("tap SliderGameButton", "wait 3");
        // The slider game costs 250 of the 1000 gems, leaving 750.
        Assert.Equal(750, InventoryManager.instance.GetCurrency(GameCurrency.HC));
        Assert.Contains("[PrevButton]", run.Do("tap StopButton", "wait 10", "screen"));
        run.Do("wait 10");
        // The save started with nothing unlocked, so its single entry is the grindable the slider
        // won.
        Assert.Equal(1, Unlocked);
        string won = SaveData.instance.myData.unlockedGrindables.Keys.Single();
        Assert.Equal(GrindableType.Uncommon, GrindablePages.GetTypeByCharacterID(won));
        Assert.Equal(won, SaveData.instance.myData.selectedGrindable);
        run.NoErrors();

        // With one uncommon grindable left locked, every slot holds it.
        run = new GameRun();
        run.Do("set GameTests.noFTUE true", "set GameTests.startHC 1000", "wait 8", "tap StartButton", "wait 10");
        // The locked list is taken before any unlock here, and its last id is kept locked; every
        // other locked uncommon is then unlocked.
        string left = GrindablePages.GetLockedCharacters(GrindableType.Uncommon).Last();
        foreach (string id in GrindablePages.GetLockedCharacters(GrindableType.Uncommon)) if (id != left) SaveData.instance.myData.unlockedGrindables[id] = true;
        run.Do("tap CustomiseButton", "wait 3", "tap SliderGameButton", "wait 3", "tap StopButton", "wait 20");
        Assert.True(SaveData.instance.myData.unlockedGrindables[left]);
        run.NoErrors();
    }

    [Fact]
    public void WithoutEnoughGemsNeitherGameStarts()
    {
        GameRun run = OpenScreen(new string[0]);
        string screen = run.Do("screen");
        Assert.Contains("Price: 50", screen);
        Assert.Contains("Price: 250", screen);
        // Both taps come on a new save with no startHC, so there are 0 gems and neither game can
        // be paid for.
        run.Do("tap PokeGameButton", "tap SliderGameButton", "wait 3");
        Assert.Null(TouchGameScript.instance);
        Assert.Null(SlideGameScript.instance);
        Assert.Equal(0, InventoryManager.instance.GetCurrency(GameCurrency.HC));
        run.NoErrors();
    }

    [Fact]
    public void AdWatchButtonCountsToThreeThenUnlocksAndFreeGemsButtonGives25()
    {
        GameRun run = OpenScreen(new string[0]);
        run.Do("tap FreeGemsButton");
        Assert.Equal(25, InventoryManager.instance.GetCurrency(GameCurrency.HC));
        // The first ad-watch tap counts at once, with no wait, and the count is saved as
        // objectApple's entry.
        Assert.Contains("Count: 1 / 3", run.Do("tap AdWatchUnlockButton", "screen"));
        Assert.Contains("\"objectApple\":1", run.Saved());
        // The third tap reaches 3 of 3; the wait covers the unlock that follows.
        run.Do("tap AdWatchUnlockButton", "tap AdWatchUnlockButton", "wait 12");
        Assert.Equal(3, SaveData.instance.myData.adWatchGrindableCounts["objectApple"]);
        Assert.True(SaveData.instance.myData.unlockedGrindables["objectApple"]);
        run.Do("tap CustomiseButton", "wait 3");
        Assert.DoesNotContain("[AdWatchUnlockButton]", run.Do("screen"));
        run.NoErrors();
    }

    [Fact]
    public void EachSecretGamePlayedToItsWinUnlocksItsSecretGrindable()
    {
        GameRun run = OpenScreen(new[] { "set GameTests.easySecretTargets true" });
        Assert.Contains("Counter: 0 / 4", run.Do("screen"));
        // With easySecretTargets, two taps win the first secret game, and its grindable becomes
        // the selected one.
        run.Do("tap SecretButton", "tap SecretButton", "wait 16");
        Assert.Equal("objectCakeSlice", SaveData.instance.myData.selectedGrindable);
        run.Do("tap CustomiseButton", "wait 3", "tap FindMe", "wait 16");
        // The screen opens on the page of the selected grindable (Uncommon now), whose Find Me is secret 2_1.
        Assert.Equal("objectPencil", SaveData.instance.myData.selectedGrindable);
        // Game 3 (Heroes page): the pattern starts 0, 2; two cleared rounds win 3_1 with the easy targets.
        run.Do("tap CustomiseButton", "wait 3", "tap NextButton", "tap NextButton", "wait 1");
        // The pads follow the pattern: round one is pad 0, round two pads 0 then 2.
        run.Do("tap SamStartButton", "wait 4", "tap SamPad0", "wait 4", "tap SamPad0", "tap SamPad2", "wait 16");
        Assert.Equal("objectSausage", SaveData.instance.myData.selectedGrindable);
        Assert.Equal(1, GrindablePages.GetSecretUnlockCount(1));
        Assert.Equal(1, GrindablePages.GetSecretUnlockCount(2));
        Assert.Equal(1, GrindablePages.GetSecretUnlockCount(3));
        run.NoErrors();
    }

    // Game 3 goes on past its fortieth round: the pattern starts over and the pads take input again.
    [Fact]
    public void TheMemoryGameGoesOnPastItsFortiethRound()
    {
        GameRun run = OpenScreen(new string[0]);
        run.Do("tap NextButton", "tap NextButton", "wait 1", "tap SamStartButton", "wait 1");
        // All four secret grindables of game 3 are unlocked before the rounds start.
        for (int n = 1; n <= 4; n++) SaveData.instance.myData.unlockedGrindables[GrindablePages.GetSecretGrindableID(3, n)] = true;
        SecretSamGame game = Host.Objects().Select(o => o.GetComponent<SecretSamGame>()).First(g => g != null);
        // The private pattern list is read once by reflection and the same list is indexed in
        // later rounds; i modulo its count wraps the index.
        var sequence = (List<int>)typeof(SecretSamGame).GetField("sequence", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
        for (int round = 0; round <= 40; round++)
        {
            // The wait grows with the round: 3 s before round 0, 23 s before round 40.
            run.Do("wait " + (2.5 + 0.5 * (round + 1)));
            for (int i = 0; i <= round; i++) run.Do("tap SamPad" + sequence[i % sequence.Count]);
        }
        run.Do("wait 24");
        // Every pad enabled after the last round shows input came back once the pattern started
        // over.
        Assert.True(game.buttonScripts.All(b => b.enabled));
        run.NoErrors();
    }

    [Fact]
    public void RowsShowLockedAndUnlockedGrindablesAndACompletedSet()
    {
        // Banana, Bashed Box, Basketball and Bath fill set 0_3 (four of four); Apple is uncommon
        // and in no common list.
        GameRun run = OpenScreen(new string[0], "objectBanana", "objectBashedBox", "objectBasketball", "objectBath", "objectApple");
        string screen = run.Do("screen");
        Assert.Contains("SetCount: 4/4", screen);
        Assert.Contains("CompletedText: Completed!", screen);
        Assert.Contains("SetCount: 0/4", screen);
        Assert.Equal(4, Series.GetSetStat("0_3").unlocked);
        Assert.DoesNotContain("objectBath", GrindablePages.GetLockedCharacters(GrindableType.Common));
        Assert.Contains("objectAcorn", GrindablePages.GetLockedCharacters(GrindableType.Common));
        Assert.DoesNotContain("objectApple", GrindablePages.GetLockedCharacters(GrindableType.Uncommon));
        // The prices shown on the screen, 50 and 250, match GameManager's prices for the two
        // grindable kinds.
        Assert.Equal(50, GameManager.instance.GetPrice(ItemValue.CommonGrindable).amount);
        Assert.Equal(250, GameManager.instance.GetPrice(ItemValue.UncommonGrindable).amount);
        run.NoErrors();
    }

    // Each unlocked grindable but the active one stands in the home screen's audience, at one of the scene's positions.
    [Fact]
    public void TheUnlockedGrindablesButTheActiveOneStandInTheAudience()
    {
        // GameRun.Home unlocks only the selected grindable, so the home screen has no audience.
        GameRun.Home(d => { });
        Assert.DoesNotContain(Host.Objects(), o => o.GetComponent<SimpleGrindable>() != null);
        GameRun.Home(d =>
        {
            // Two ids other than the selected one are unlocked, so the audience should hold
            // exactly two.
            foreach (string id in Series.characterIds.Where(i => i != d.selectedGrindable).Take(2)) d.unlockedGrindables[id] = true;
        });
        SimpleGrindable[] audience = Host.Objects().Select(o => o.GetComponent<SimpleGrindable>()).Where(g => g != null).ToArray();
        Assert.Equal(2, audience.Length);
        // Each audience member sits at one of the positions listed in GameSettings.
        Assert.All(audience, g => Assert.Contains(g.transform.localPosition, GameSettings.instance.audiencePositions));
    }

    // The home screen's grindable label slides off from where it rests when the slide-down panel opens on a grindable.
    [Fact]
    public void TheHomeLabelSlidesOffFromItsPlaceWhenTheSliderOpens()
    {
        GameRun run = new GameRun();
        run.Do("set GameTests.noFTUE true", "wait 8", "tap StartButton", "wait 10");
        // The label is found by its CharacterTextReady component, and its resting x is read before
        // the slider moves.
        Transform label = Host.Objects().First(o => o.GetComponent<CharacterTextReady>() != null).transform;
        float rest = label.position.x;
        TopSliderContainer.instance.GoToCharacter(GameVars.activeCharacter);
        run.Do("wait 0.05");
        // After 0.05 s the label is on its way, between -40 and where it rested.
        Assert.InRange(label.position.x, -40f, rest);
        run.Do("wait 0.2");
        // After 0.25 s in all the slide has ended at exactly -40.
        Assert.Equal(-40f, label.position.x);
        run.NoErrors();
    }

    // The AudienceLayout tool writes its children's positions, the scene's audience positions, into positionJSON.
    [Fact]
    public void TheAudienceLayoutToolSerialisesItsChildrensPositions()
    {
        // The runner loads the AudienceLayout scene instead of the game's start scene.
        GameRun run = new GameRun(scene: "AudienceLayout");
        string shown = run.Do("wait 1", "show AudienceLayoutMaker.positionJSON");
        // The JSON begins with the first child's position, x -4, y 0, z 6.
        Assert.StartsWith("AudienceLayoutMaker.positionJSON: [{\"x\":-4,\"y\":0,\"z\":6},{\"x\":-7,", shown);
        // Splitting on the x key gives one piece more than the positions in the JSON, so six
        // children are written.
        Assert.Equal(6, shown.Split("\"x\"").Length - 1);
        run.NoErrors();
    }
}
