/*
 * Prices stat upgrades and runs the button that buys them. UpgradeCost maps a stat and level to a
 * soft-currency cost from GameSettings tables. UpgradeButtonScript uses it in SetPrice, which
 * reruns on currency, level and price events. A click either spends coins or, when the price is
 * zero, shows a rewarded ad whose success grants the level. The price can drop to zero through the
 * global free-upgrade flag or through a delayed switch for stats the player cannot afford.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MoreMountains.NiceVibrations;
using UnityEngine.Networking;
using Stores;

public static class UpgradeCost {
  static int baseNumber = 25;

  static float powerOf = 2f;

  public static int GetCost (GrindStat _stat) {
    return GetCost(_stat, InventoryManager.instance.GetGrindStat(_stat));
  }

  /// <summary>
  /// Jump, Multiplier and Offline use their own tables, and any other stat keeps the power table.
  /// Levels inside the table read it directly, and past the end the cost grows linearly from the
  /// last entry. With table 10, 20, 30 and repeat 5, level 2 costs 30, level 3 costs 35 and level 4
  /// costs 40. The table must hold at least one entry, because an empty one makes the index -1.
  /// </summary>
  public static int GetCost (GrindStat _stat, int _level) {
    int[] sequence = GameSettings.instance.powerCostSequence.ToArray();
    int repeat = GameSettings.instance.afterPowerCostSequence;

    switch (_stat) {
      case (GrindStat.Jump):
        sequence = GameSettings.instance.jumpCostSequence.ToArray();
        repeat = GameSettings.instance.afterJumpCostSequence;
        break;

      case (GrindStat.Multiplier):
        sequence = GameSettings.instance.multiplierCostSequence.ToArray();
        repeat = GameSettings.instance.afterMultiplierCostSequence;
        break;

      case (GrindStat.Offline):
        sequence = GameSettings.instance.offlineCostSequence.ToArray();
        repeat = GameSettings.instance.afterOfflineCostSequence;
        break;
    }

    int cost = 0;
    if (_level < sequence.Length)
      cost = sequence[_level];
    else 
      cost = sequence[sequence.Length - 1] + (repeat * ((_level + 1 ) - sequence.Length));
    

    // Power adds 50 per level above each threshold it has passed, and the tiers stack. Level 120
    // adds 20*50 + 70*50 = 4500 on top of the table cost.
    if (_stat == GrindStat.Power) {
      if (_level >= 500)
        cost += (_level - 500) * 50;

      if (_level >= 400)
        cost += (_level - 400) * 50;

      if (_level >= 300)
        cost += (_level - 300) * 50;

      if (_level >= 200)
        cost += (_level - 200) * 50;

      if (_level >= 100)
        cost += (_level - 100) * 50;

      if (_level >= 50)
        cost += (_level - 50) * 50;
    }

    return cost;
  }

}

public class UpgradeButtonScript : MonoBehaviour {

	 public GrindStat myStat;

	 public Text upgradeCost;

  public AnimatedArrow arrow;
  public LevelIcon levelIcon;

  public SVGImage coinIcon;
  public SVGImage adIcon;

	 int myPrice;

  Coroutine animateRoutine;

  Coroutine setToFreeRoutine;
  

  void Start () {
		EventManager.StartListening("UpdateCurrency", SetPrice);
    EventManager.StartListening("LevelChanged", LevelChanged);
    EventManager.StartListening("SetPrices", SetPrice);
    
    ldButton = GetComponent<LDButton>();
		myButton = GetComponent<Button>();

		// ldButton.IsPressable gates every click before any currency check.
		myButton.onClick.AddListener( ()=> {
      if (!ldButton.IsPressable())
        return;

			if (InventoryManager.instance.GetCurrency(GameCurrency.SC) >= myPrice)
      
      {
        // A zero price means the free offer, and the reward arrives in AfterAdvert. The global
        // free flag is cleared now, before the ad result is known.
        if (myPrice == 0) {
          MusicManager.instance.Pause();

          AdvertManager.instance.ShowRewardedVideo(AfterAdvert);
          GameVars.canHaveFreeUpgrade = false;
        }
        else {
          IncrementStat();
        
          AnalyticsManager.instance.LogUpgradeTransaction(InventoryManager.instance.GetGrindStat(myStat), myStat, myPrice);
        }
      
      }
			else
      {
        AudioManager.instance.Play("noScoreIncrease");
      }
			
		});

		UpdateCurrency();
	}

  void IncrementStat () {
 
        if (!GameManager.instance.CanHaveFreeUpgrade(myStat)) {       //Can't have free upgrade -> setfreeupgrade = true
          GameManager.instance.SetFreeUpgrade(myStat, true);
        }
        else {                                                        //Can have free upgrade
          if (myPrice == 0) {                                         //You can have 1 free upgrade but you bought another upgrade instead -> Disable free upgrade
            GameManager.instance.SetFreeUpgrade(myStat, false);
          }
        }

        InventoryManager.instance.IncrementCurrency(GameCurrency.SC, -myPrice);
        InventoryManager.instance.IncrementGrindStat(myStat,1);

        AudioManager.instance.Play("cash");
        UIManager.instance.PurchaseUpgrade();
  }

  /// <summary>
  /// Music resumes whatever the outcome. Only a successful ad grants the level, counts toward the
  /// six-ad limit checked in SetPrice and recomputes the price.
  /// </summary>
  void AfterAdvert (Yodo1AdvertState state) {
    MusicManager.instance.Play();

    if (state != Yodo1AdvertState.SUCCESSFUL)
      return;

    AnalyticsManager.instance.LogAdvertComplete("Upgraded " + myStat.ToString() + " for advert");

    IncrementStat();

    SaveData.instance.myData.freeUpgradeAds++;

    GameVars.freePowerUpgrade = false;
    SetPrice();

  }

	public void UpdateCurrency () {
		// Affordability drives the enabled state, arrow, level icon and pulse together, and a zero
		// price swaps the coin icon for the ad icon.
		bool isAffordable = InventoryManager.instance.GetCurrency(GameCurrency.SC) >= myPrice;
    if (ldButton != null)
    ldButton.SetEnabled(isAffordable);

    arrow.Animate(isAffordable);
    levelIcon.Animate(isAffordable);
    Animate(isAffordable);

    bool showCoinIcon = myPrice != 0;
    coinIcon.enabled = showCoinIcon;
    adIcon.enabled = !showCoinIcon;

    ldButton.GiveGlint(isAffordable);

    
	}

  /// <summary>
  /// Recomputes the cost for the current level and may then replace it with zero. The local power
  /// is the Power stat level, whatever myStat is.
  /// </summary>
  public void SetPrice () {
    int myValue = InventoryManager.instance.GetGrindStat(myStat);
    int power = InventoryManager.instance.GetGrindStat(GrindStat.Power);
    myPrice = UpgradeCost.GetCost(myStat, myValue);

    bool canAfford = myPrice <= InventoryManager.instance.GetCurrency(GameCurrency.SC);
    bool gameManagerExists = GameManager.instance != null;
    bool canHaveFreeUpgrade = gameManagerExists && GameManager.instance.CanHaveFreeUpgrade(myStat);

    
    // The global free offer applies only to the stat named in GameVars.freeUpgrade, and only when
    // the real cost is out of reach.
    if (!canAfford && GameVars.canHaveFreeUpgrade && GameVars.freeUpgrade == myStat) {
      print("here?");
      myPrice = 0;
    }

    // Cancelling the pending switch keeps an older delayed call from overwriting the price just
    // computed.
    if (setToFreeRoutine != null)
      StopCoroutine(setToFreeRoutine);

    if (gameObject.activeInHierarchy) {

      // The delayed offer needs a Power level above 1, a stat other than Jump, the real cost out
      // of reach and fewer than six ads already watched. GameManager must also allow a free
      // upgrade for this stat.
      if (canHaveFreeUpgrade && power > 1 && myStat != GrindStat.Jump && !canAfford && SaveData.instance.myData.freeUpgradeAds < 6) {
        setToFreeRoutine = StartCoroutine(SetToFreeSequence());
      }

    }

    if (myPrice == 0)
      upgradeCost.text = LanguageManager.instance.Get("Free!");
    else
      upgradeCost.text = LanguageManager.instance.FormatNumber(myPrice);

    UpdateCurrency();
  }

  /// <summary>
  /// After one second the price becomes zero, so the next click takes the ad path instead of
  /// spending coins.
  /// </summary>
  IEnumerator SetToFreeSequence () {
    yield return new WaitForSeconds(1);

    myPrice = 0;
    upgradeCost.text = LanguageManager.instance.Get("Free!");
    UpdateCurrency();

    AudioManager.instance.Play("pop02");
  }

  public void LevelChanged () {
    SetPrice();
  }
	
	void OnDestroy () {
		EventManager.StopListening("UpdateCurrency", SetPrice);
    EventManager.StopListening("LevelChanged", LevelChanged);
    EventManager.StopListening("SetPrices", SetPrice);
	}

 Button myButton;
 LDButton ldButton;
 
 /* ANIMATION STUFF */
 public void Animate (bool _cond) {
     // Stopping the old loop first leaves at most one pulse loop running.
     if (animateRoutine != null) StopCoroutine(animateRoutine);
     if (_cond && gameObject.activeInHierarchy) animateRoutine = StartCoroutine(AnimationSequence());
 }
 
 IEnumerator AnimationSequence () {
   // Runs until Animate stops it or the object is disabled. Each cycle makes two LD.ScalePop calls
   // 0.15 s apart, then waits 2 s.
   while (true) {
     LD.ScalePop(gameObject);

     yield return new WaitForSeconds(.15f);

     LD.ScalePop(gameObject);

     yield return new WaitForSeconds(2f);
   }
 }
 
}
