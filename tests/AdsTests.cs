using System;
using System.IO;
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
}
