using System;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class AdsTests : IDisposable
{
    private readonly TextWriter stderr = Console.Error;
    private readonly StringWriter log = new StringWriter();

    public AdsTests() { Console.SetError(log); }

    public void Dispose()
    {
        Console.SetError(stderr);
        StandInStore.answerPaid = false;
    }

    // A save past the FTUE, changed by setup, then a later start up to the home screen (logged from its start).
    private GameRun Home(Action<PlayerData> setup) => GameRun.Home(setup, () => log.GetStringBuilder().Clear());

    private int Logged(string line) => Regex.Matches(log.ToString(), Regex.Escape(line)).Count;

    private static void RemoveAdsFromSettings(GameRun run)
    {
        run.Do("tap SettingsButton", "wait 3", "tap RemoveAdsButton", "wait 2");
    }

    // J31: the billing stand-in answers unpaid: the purchase fails and noAds stays false.
    [Fact]
    public void RemoveAdsPurchaseFailsUnpaidAndTheGameGoesOn()
    {
        GameRun run = Home(d => { });
        RemoveAdsFromSettings(run);
        Assert.Equal(1, Logged("PURCHASE: removeAds"));
        Assert.Equal(1, Logged("PURCHASE FAILED"));
        Assert.False(SaveData.instance.myData.noAds);
        Assert.Contains("\"noAds\":false", run.Saved());
        Assert.Contains("[RemoveAdsButton]", run.Do("screen"));
        run.NoErrors();
    }

    // J31 paid (set by this test only): DisableAds saves noAds, closes settings, thanks; then no third-run interstitial.
    [Fact]
    public void PaidRemoveAdsSavesNoAdsThanksAndStopsTheInterstitials()
    {
        GameRun run = Home(d => { });
        StandInStore.answerPaid = true;
        RemoveAdsFromSettings(run);
        Assert.Equal(1, Logged("PURCHASE FINISHED"));
        Assert.True(SaveData.instance.myData.noAds);
        Assert.Contains("\"noAds\":true", run.Saved());
        Assert.False(UIManager.instance.noAdsButton.gameObject.activeSelf);
        string screen = run.Do("wait 3", "screen");
        Assert.Contains("ThankYouText: Thank you!", screen);
        Assert.DoesNotContain("RemoveAdsButton", screen);
        run.Do("tap ThankYouOKButton", "wait 1");
        Assert.DoesNotContain("ThankYou", run.Do("screen"));
        for (int i = 0; i < 4; i++) { GameManager.instance.ReloadScene(); run.Do("wait 6"); }
        Assert.Equal(0, Logged("ShowAdvert++++++++"));
        run.NoErrors();
    }

    // J32 cadence: an interstitial request at each home screen after the FTUE, and the extra one every third run.
    [Fact]
    public void InterstitialsFollowTheCadence()
    {
        GameRun run = Home(d => { });
        Assert.Equal(1, Logged("ShowBanner++++++++"));
        for (int i = 0; i < 3; i++) { GameManager.instance.ReloadScene(); run.Do("wait 6"); }
        Assert.Equal(4, Logged("ShowBanner++++++++"));
        Assert.Equal(1, Logged("ShowAdvert++++++++"));
        Assert.Equal(1, GameVars.interstitialCounter);
        for (int i = 0; i < 3; i++) { GameManager.instance.ReloadScene(); run.Do("wait 6"); }
        Assert.Equal(2, Logged("ShowAdvert++++++++"));
        Assert.False(GameVars.interstialShowing);
        run.NoErrors();
    }

    // Before the FTUE ends there are no interstitials.
    [Fact]
    public void NoInterstitialBeforeTheEndOfTheFtue()
    {
        GameRun run = Home(d => d.ftueStep = 4);
        Assert.Equal(0, Logged("ShowBanner++++++++"));
        run.NoErrors();
    }

    // J32 rewarded video: the free upgrade is given after the stand-in's ad (SUCCESSFUL).
    [Fact]
    public void FreeUpgradeIsGivenAfterTheRewardedVideo()
    {
        GameRun run = Home(d => d.powerStat = 10);
        Assert.Contains("Cost: Free!", run.Do("screen"));
        run.Do("tap UpgradeButton", "wait 2");
        Assert.Equal(2, SaveData.instance.myData.jumpStat);
        Assert.Equal(1, SaveData.instance.myData.freeUpgradeAds);
        run.NoErrors();
    }

    // The reward needs SUCCESSFUL: a video closed early (no finish event) or failed gives nothing.
    [Fact]
    public void NoRewardUnlessTheVideoPlayedToTheEnd()
    {
        GameRun run = Home(d => d.powerStat = 10);
        UpgradeButtonScript button = Host.Objects().First(o => o.name == "UpgradeButton").GetComponent<UpgradeButtonScript>();
        MethodInfo afterAdvert = typeof(UpgradeButtonScript).GetMethod("AfterAdvert", BindingFlags.NonPublic | BindingFlags.Instance);
        Yodo1AdvertState reported = Yodo1AdvertState.SUCCESSFUL;
        FieldInfo callback = typeof(Yodo1SdkManager).GetField("videoCallback", BindingFlags.NonPublic | BindingFlags.Instance);
        MethodInfo sdkEvent = typeof(Yodo1SdkManager).GetMethod("RewardVideoEvent", BindingFlags.NonPublic | BindingFlags.Instance);
        callback.SetValue(Yodo1SdkManager.Instance, (Action<Yodo1AdvertState>)(s => reported = s));
        sdkEvent.Invoke(Yodo1SdkManager.Instance, new object[] { Yodo1U3dConstants.AdEvent.AdEventClose });
        Assert.Equal(Yodo1AdvertState.CLOSED, reported);
        afterAdvert.Invoke(button, new object[] { reported });
        afterAdvert.Invoke(button, new object[] { Yodo1AdvertState.FAILED });
        Assert.Equal(1, SaveData.instance.myData.jumpStat);
        run.NoErrors();
    }

    // J36: the cloud, leaderboard and recording wrappers do nothing off Android and throw nothing.
    [Fact]
    public void SdkPlumbingRunsOffAndroid()
    {
        Yodo1U3diCloud.saveToCloud("save", "{}");
        Yodo1U3diCloud.loadToCloud("save");
        Yodo1U3diCloud.DeleteFromCloud("save");
        Yodo1U3dLeaderboard.leaderboardsOpen();
        Yodo1U3dLeaderboard.updateScore("distance", 100);
        Assert.Equal(0, Yodo1U3dLeaderboard.highScoreForLeaderboard("distance"));
        Yodo1U3dRecordVideo.BeginRecordVideo();
        Yodo1U3dRecordVideo.StopRecordVideo();
        Yodo1U3dRecordVideo.ShowRecordVideo();
        Assert.False(Yodo1U3dRecordVideo.IsCaptureSupported());
    }
}
