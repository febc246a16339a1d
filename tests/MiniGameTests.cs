using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MiniGameTests
{
    private static GameRun Home(string setting)
    {
        GameRun run = new GameRun();
        run.Do("set GameTests.noFTUE true", setting, "wait 8", "tap StartButton", "wait 25");
        return run;
    }

    private static string Prize(string chest)
    {
        return Host.Objects().First(o => o.name == chest).GetComponent<ChestScript>().amountText.text;
    }

    // J16: three keys open the chest game at home; each tapped chest spends a key and pays its prize; "no thanks" goes home.
    [Fact]
    public void ThreeKeysOpenTheChestGameAndTheChestsPayTheirPrizes()
    {
        GameRun run = Home("set GameTests.startKeys 3");
        Assert.True(GameVars.showingChestGame);
        Assert.Contains("[Chest1]", run.Do("screen"));
        string shown = run.Do("tap Chest1", "tap Chest5", "tap Chest6", "wait 1", "screen");
        Assert.Contains("Amount: 25", shown);
        Assert.Contains("[NoThanksButton]", shown);
        int sc = int.Parse(Prize("Chest5")) + int.Parse(Prize("Chest6"));
        run.Do("tap NoThanksButton", "wait 3");
        PlayerData data = SaveData.instance.myData;
        Assert.False(GameVars.showingChestGame);
        Assert.Equal((0, 25, sc), (data.keyCount, data.hc, data.sc));
        string saved = run.Saved();
        Assert.Contains("\"keyCount\":0", saved);
        Assert.Contains("\"hc\":25", saved);
        run.NoErrors();
    }

    // The prizes are HC 25, 5, 5, 5 then SC half, quarter, quarter, half of a coin reward; a chest pays once, and only
    // with a key; after the ad for more keys three more chests open.
    [Fact]
    public void ChestPrizesOpenOncePerKeyAndAnAdGivesThreeMoreKeys()
    {
        GameRun run = Home("set GameTests.startKeys 3");
        run.Do("tap Chest1", "tap Chest1", "tap Chest2", "tap Chest3", "wait 1", "tap Chest4");
        Assert.Equal((3, 35), (OpenedChests(), SaveData.instance.myData.hc));
        run.Do("tap MoreKeysButton", "wait 1");
        Assert.Equal(3, GameVars.chestKeys);
        run.Do("tap Chest4", "tap Chest5", "tap Chest6", "tap Chest7", "wait 1");
        Assert.Equal(6, OpenedChests());
        Assert.Equal(("5", Prize("Chest5"), Prize("Chest6")), (Prize("Chest4"), Prize("Chest8"), Prize("Chest7")));
        Assert.Equal(40, SaveData.instance.myData.hc);
        Assert.Equal(int.Parse(Prize("Chest5")) + int.Parse(Prize("Chest6")), SaveData.instance.myData.sc);
        run.NoErrors();
    }

    private static int OpenedChests()
    {
        return Host.Objects().Count(o => o.name.StartsWith("Chest") && o.GetComponent<ChestScript>() != null
            && o.GetComponent<ChestScript>().prizeObject.activeSelf);
    }

    private static GameRun Grabber(string gems)
    {
        GameRun run = Home("set GameTests.startHC " + gems);
        run.Do("tap MiniGameButton", "wait 3");
        return run;
    }

    // J17: the mini-game button opens the grabber; the first press pays 50 gems and starts the claw, the second lowers
    // it onto the prizes; the prize it brings back is won; closing restores gravity and returns home.
    [Fact]
    public void TheGrabberTakesFiftyGemsAndTheClawWinsThePrizeItGrips()
    {
        GameRun run = Grabber("200");
        Assert.Equal(new Vector2(0, -200), Physics2D.gravity);
        run.Do("down GrabberTouch", "up GrabberTouch", "wait 4");
        Assert.Equal(150, SaveData.instance.myData.hc);
        run.Do("down GrabberTouch", "up GrabberTouch", "wait 5");
        GamePrizeObject held = GrabberGame.instance.handRB.GetComponentsInChildren<GamePrizeObject>().Single();
        GamePrize prize = held.prize;
        string shown = run.Do("wait 10", "screen");
        PlayerData data = SaveData.instance.myData;
        if (prize.myType == PrizeType.Dud) Assert.Contains("NoWinContinueText: Tap to continue", shown);
        else if (prize.myType == PrizeType.HC) Assert.Equal(150 + prize.currencyAmount, data.hc);
        else if (prize.myType == PrizeType.SC) Assert.Equal(prize.currencyAmount, data.sc);
        run.Do("tap " + (prize.myType == PrizeType.Dud ? "NoWinPanel" : "GrabberCloseButton"), "wait 1", "tap GrabberCloseButton", "wait 5");
        Assert.Null(GrabberGame.instance);
        Assert.Equal(new Vector2(0, -20), Physics2D.gravity);
        Assert.Equal(1, data.grabberCount);
        if (prize.myType == PrizeType.Grindable) Assert.True(data.unlockedGrindables[prize.grindableID]);
        run.NoErrors();
    }

    // The price: without 50 gems the button does not open the grabber; with 60 the go leaves 10 and, unless the prize
    // pays gems, the gems modal offers 50 more for an ad.
    [Fact]
    public void WithoutFiftyGemsTheGrabberStaysShutAndTheModalOffersGemsForAnAd()
    {
        GameRun poor = Grabber("40");
        Assert.Null(GrabberGame.instance);
        poor.NoErrors();

        GameRun run = Grabber("60");
        run.Do("down GrabberTouch", "up GrabberTouch", "wait 5.5", "down GrabberTouch", "up GrabberTouch", "wait 5");
        GamePrize prize = GrabberGame.instance.handRB.GetComponentsInChildren<GamePrizeObject>().Single().prize;
        run.Do("wait 10");
        if (prize.myType == PrizeType.Dud) run.Do("tap NoWinPanel", "wait 1");
        if (prize.myType == PrizeType.HC) return;
        Assert.Contains("[WatchAdForGemsButton]", run.Do("screen"));
        run.Do("tap WatchAdForGemsButton", "wait 1");
        Assert.Equal((60, 1), (SaveData.instance.myData.hc, SaveData.instance.myData.freeGrabberAds));

        // A coin prize won on the next go, the modal shown once already: it is paid in full before the grabber closes.
        int sc = SaveData.instance.myData.sc;
        run.Do("down GrabberTouch", "up GrabberTouch", "wait 5.5", "down GrabberTouch", "up GrabberTouch", "wait 5");
        GamePrize second = GrabberGame.instance.handRB.GetComponentsInChildren<GamePrizeObject>().Single().prize;
        run.Do("wait 15");
        Assert.Equal(PrizeType.SC, second.myType);
        Assert.Equal(sc + second.currencyAmount, SaveData.instance.myData.sc);
        Assert.Null(GrabberGame.instance);
        run.NoErrors();
    }
}
