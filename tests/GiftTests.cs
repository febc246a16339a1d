using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GiftTests
{
    // J24/J35: hits 10 after the FTUE: the opt-in; "remind me" sets giftTime a day ahead and saves.
    [Fact]
    public void FreeGiftOptInRemindMeSetsGiftTimeADayAhead()
    {
        GameRun run = GameRun.Home(d => d.hits = 10);
        string screen = run.Do("wait 8", "screen");
        Assert.Contains("TomorrowTitle", screen);
        Assert.Contains("[RemindMeButton]", screen);
        run.Do("tap RemindMeButton", "wait 2");
        PlayerData data = SaveData.instance.myData;
        Assert.True(data.seenFreeGiftOptIn);
        Assert.InRange((data.giftTime - DateTime.Now).TotalHours, 23.9, 24);
        Assert.Contains("\"giftTime\":\"" + DateTime.Now.AddHours(24).ToString("yyyy-MM-dd"), run.Saved());
        Assert.DoesNotContain("RemindMeButton", run.Do("screen"));
        run.NoErrors();
    }

    // The opt-in shows only with 10 hits; "no thanks" closes it and also moves giftTime on.
    [Fact]
    public void OptInNeedsTenHitsAndNoThanksClosesIt()
    {
        GameRun run = GameRun.Home(d => d.hits = 9);
        Assert.DoesNotContain("TomorrowTitle", run.Do("wait 8", "screen"));
        Assert.False(SaveData.instance.myData.seenFreeGiftOptIn);

        run = GameRun.Home(d => d.hits = 10);
        run.Do("wait 8", "tap GiftNoThanksButton", "wait 2");
        Assert.DoesNotContain("TomorrowTitle", run.Do("screen"));
        Assert.True(SaveData.instance.myData.seenFreeGiftOptIn);
        Assert.True(SaveData.instance.myData.giftTime > DateTime.Now.AddHours(23));
        run.NoErrors();
    }

    // J24 + J25: giftTime passed: the daily gift; 75 gems on continue, the coins doubled by the ad, then a grindable.
    [Fact]
    public void DailyGiftGivesGemsThenDoubledCoinsThenAGrindable()
    {
        GameRun run = GameRun.Home(d => { d.hits = 10; d.seenFreeGiftOptIn = true; d.giftTime = DateTime.Now.AddHours(-1); });
        string screen = run.Do("wait 4", "screen");
        Assert.Contains("Title: Daily Free Prize!", screen);
        Assert.Contains("Amount: 75", screen);
        Assert.True(SaveData.instance.myData.hadDailyGift);
        run.Do("tap GiftContinueButton", "wait 8");
        Assert.Equal(75, SaveData.instance.myData.hc);
        int coins = int.Parse(run.Do("screen").Split('\n').First(l => l.Contains("Amount:")).Split(':')[1]);
        run.Do("tap GiftActionButton", "wait 6");
        Assert.Equal(2 * coins, SaveData.instance.myData.sc);
        run.Do("wait 12");
        Assert.Equal(2, SaveData.instance.myData.unlockedGrindables.Count(g => g.Value));
        run.NoErrors();
    }

    // With every grindable unlocked the daily gift is gems and coins alone, and the coins, given last, are paid in full.
    [Fact]
    public void DailyGiftWithEveryGrindableUnlockedPaysAllItsCoinsAndNoGrindable()
    {
        GameRun run = GameRun.Home(d =>
        {
            d.hits = 10; d.seenFreeGiftOptIn = true; d.giftTime = DateTime.Now.AddHours(-1);
            foreach (string id in Series.characterIds) d.unlockedGrindables[id] = true;
        });
        run.Do("wait 4", "tap GiftContinueButton", "wait 8");
        int coins = int.Parse(run.Do("screen").Split('\n').First(l => l.Contains("Amount:")).Split(':')[1]);
        run.Do("tap GiftActionButton", "wait 12");
        Assert.Equal(2 * coins, SaveData.instance.myData.sc);
        Assert.False(GiftManager.instance.IsGivingGifts());
        Assert.DoesNotContain("null", SaveData.instance.myData.unlockedGrindables.Keys);
        run.NoErrors();
    }

    // A grindable gift that is not daily: its button unlocks and selects it, closes the modal and the next gift shows.
    [Fact]
    public void GrindableGiftButtonUnlocksItThenTheNextGiftShows()
    {
        GameRun run = GameRun.Home(d => { });
        GiftManager.instance.AddGift(new Gift("objectApple"));
        GiftManager.instance.AddGift(new Gift(GameCurrency.HC, 5));
        GiftManager.instance.GiveGifts();
        run.Do("wait 6", "tap GiftActionButton", "wait 3");
        Assert.Equal("objectApple", SaveData.instance.myData.selectedGrindable);
        Assert.Contains("Amount: 5", run.Do("wait 4", "screen"));
        run.Do("tap GiftContinueButton", "wait 3");
        Assert.Equal(5, SaveData.instance.myData.hc);
        Assert.False(GiftManager.instance.IsGivingGifts());
        run.NoErrors();
    }

    // J26: with 50 gems or more, the second home screen of a session shows "Win stuff!"; "no thanks" sets gamePrompt.
    [Fact]
    public void WinStuffShowsOnTheSecondHomeScreenWithFiftyGems()
    {
        GameRun run = GameRun.Home(d => d.hc = 60);
        Assert.DoesNotContain("Win stuff!", run.Do("screen"));
        GameManager.instance.ReloadScene();
        string screen = run.Do("wait 10", "screen");
        Assert.Contains("Title: Win stuff!", screen);
        Assert.Contains("[PlayGameButton]", screen);
        run.Do("tap GameNoThanksButton", "wait 1");
        Assert.Equal(5, GameVars.gamePrompt);
        Assert.DoesNotContain("Win stuff!", run.Do("screen"));
        run.NoErrors();

        // With every grindable unlocked, the modal shows its set's own.
        run = GameRun.Home(d => { d.hc = 60; foreach (string id in Series.characterIds) d.unlockedGrindables[id] = true; });
        GameManager.instance.ReloadScene();
        Assert.Contains("Title: Win stuff!", run.Do("wait 10", "screen"));
        run.NoErrors();
    }

    // Below 50 gems there is no prompt, whatever the run count.
    [Fact]
    public void NoPromptBelowFiftyGems()
    {
        GameRun run = GameRun.Home(d => d.hc = 49);
        GameManager.instance.ReloadScene();
        Assert.DoesNotContain("Win stuff!", run.Do("wait 10", "screen"));
        run.NoErrors();
    }
}
