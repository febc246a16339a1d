/*
 * Holds a static instance and logging entry points for campaigns, runs, purchases, unlocks,
 * prizes, adverts and tutorial steps. Every method body shown is empty, so each call returns
 * without recording its arguments, and UploadAfterDelay only waits one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsManager : MonoBehaviour
{
    public static AnalyticsManager instance;

    

    /// <summary>
    /// instance is assigned in Start, not Awake, so it stays null until this object's Start has
    /// run.
    /// </summary>
    void Start()
    {
        instance = this;
    }

    public void UploadEvents()
    {
    }

    IEnumerator UploadAfterDelay()
    {
        yield return new WaitForSeconds(1f);
        
    }


    public void LogInteractCampaignStart()
    {
    }

    public void LogInteractCampaignClaim()
    {
    }
    
    public void LogInteractCampaignRedeem()
    {
    }

    public void LogReachLevelTen()
    {
    }

    public void LogOpenGrabber()
    {
    }

    public void LogRunEnd(int _distance, int _coinsReward, int _diamondReward, bool _isHighScore, bool _gotKey)
    {
    }

    public void LogGrabberTransaction(int _cost)
    {
    }

    public void LogUpgradeTransaction(int _level, GrindStat _stat, int _cost)
    {
    }

    public void LogRemoveAds(string _realCurrencyCode, decimal _amount, string _transactionID, string _transactorID, string _productID, string _server, string _receipt)
    {
    }

    public void UnlockItem(string _itemName, string _itemType, UnlockLocation _unlockLocation)
    {
    }

    public void UnlockItem(string _itemName, string _itemType, UnlockLocation _unlockLocation, int grindIncrement)
    {
    }

    public void LogPrizeWon(PrizeTypeForLog _type, int _amount)
    {
        
    }

    public void LogAdvertComplete(string _placement)
    {
    }

    public void LogTutorialStepComplete(int _stepNum, string _stepName)
    {
    }


}
