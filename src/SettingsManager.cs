/*
 * Test actions. ClearData wipes all SaveGameFree data and quits the app half a second later, and
 * GiveHC and GiveSC add one million of each currency.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BayatGames.SaveGameFree;

public class SettingsManager : MonoBehaviour 
{
    public void ClearData()
    {
        SaveGame.Clear();
        StartCoroutine(CloseAfterDelay());
    }

    private IEnumerator CloseAfterDelay()
    {
        yield return new WaitForSeconds(0.5f);
        Application.Quit();
    }


    public void GiveHC()
    {
        InventoryManager.instance.IncrementCurrency(GameCurrency.HC, 1000000);
    }

    public void GiveSC()
    {
        InventoryManager.instance.IncrementCurrency(GameCurrency.SC, 1000000);
    }
}
