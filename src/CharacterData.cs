/*
 * Serializable record of one character: identity, sprite, face and hat placement, blood colors,
 * voice, price and stats, which the creator reads to build it.
 */
using UnityEngine;

[System.Serializable]
public class CharacterData
{

    public string id;
    public string name;
    public string sprite;
    public string categoryID;
    public GrindableType myType;
    public ObjectItemData facePos;
    public int faceType;
    public ObjectItemData hat;
    public ObjectItemData angel;
    public float haloDistance;
    public Color blood1;
    public Color blood2;
    public int series;
    public int voice;
    public bool hasHat;
    public int price;
    /// <summary>
    /// Both secret fields default to -1.
    /// </summary>
    public int secretGameNumber = -1;
    public int secretNumber = -1;

    public GameCurrency priceCurrency;
    public GrindableStats myStats;
    
    /// <summary>
    /// Creates the three placement objects so they are not null right after construction.
    /// </summary>
    public CharacterData() {
        this.facePos = new ObjectItemData();
        this.hat = new ObjectItemData();
        this.angel = new ObjectItemData();
    }
}
