/*
 * Holds the player's data and keeps it in a SaveGameFree file named after GameTests' active save
 * slot, so SaveGame.Clear() wipes it. Init loads it (or starts a new player) and applies the
 * GameTests start values that concern saved data; Save writes it.
 */
using UnityEngine;
using BayatGames.SaveGameFree;

public class SaveData : MonoBehaviour
{
    public static SaveData instance;

    public PlayerData myData;

    private string identifier;

    public void Init()
    {
        instance = this;
        identifier = GameTests.instance.activeSaveFile.ToString();

        if (GameTests.instance.clearDataOnLoad)
        {
            myData = new PlayerData();
            Save();
        }
        else
        {
            myData = SaveGame.Load<PlayerData>(identifier, new PlayerData());
        }

        if (GameTests.instance.startHits > 0) myData.hits = GameTests.instance.startHits;
        if (GameTests.instance.highScore > 0) myData.highScore = GameTests.instance.highScore;
        if (GameTests.instance.lastGo > 0) myData.lastScore = GameTests.instance.lastGo;
    }

    public void Save()
    {
        SaveGame.Save<PlayerData>(identifier, myData);
    }
}
