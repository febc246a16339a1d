/*
 * Everything the game saves (SaveData.myData). The initial values are those of a new player: every
 * stat at level 1, no bat (0), the default character selected but none unlocked, sound, music
 * and vibration on, the language chosen from the system ("") and lastPlayTime -1 (never played).
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerData
{
    public int sc;
    public int hc;
    public int xp;
    public int rank;

    public int playerLevel = 1;
    public int powerStat = 1;
    public int jumpStat = 1;
    public int multiplierStat = 1;
    public int offlineStat = 1;
    public int bounceStat = 1;

    public int batNumber;
    public int powerLevelAtBatChange = 1;
    public int keyCount;

    public int hits;
    public int highScore;
    public int lastScore;
    public int startAt;
    public int worldNum;
    public int ftueStep;
    public int hcRunCount;
    public int grabberCount;
    public int freeUpgradeAds;
    public int freeGrabberAds;
    public int lastPlayTime = -1;

    public DateTime giftTime;

    public string language = "";
    public string selectedGrindable = "objectBanana";

    public bool noAds;
    public bool autoFF;
    public bool withPerfectBuff;
    public bool musicEnabled = true;
    public bool sfxEnabled = true;
    public bool vibrationEnabled = true;
    public bool seenFreeGiftOptIn;
    public bool seenHand;
    public bool hadDailyGift;
    public bool hadFirstGift;

    public Dictionary<string, bool> unlockedGrindables = new Dictionary<string, bool>();
    public Dictionary<string, bool> unlockedRows = new Dictionary<string, bool>();
    public Dictionary<string, int> adWatchGrindableCounts = new Dictionary<string, int>();
}
