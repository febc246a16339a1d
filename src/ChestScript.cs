/*
 * One chest of the key-chest game. ChestMiniGameManager fills it with a currency amount or a
 * grindable, shows or hides it, opens or closes its lid for the intro, and says when it may be
 * tapped. Tapping an enabled, unopened chest while the player holds a chest key spends the key,
 * opens the chest and shows the prize: currency goes into the save at once; a grindable becomes
 * GameVars.unlockCharacter, which the manager unlocks when the game closes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChestScript : MonoBehaviour, IPointerDownHandler
{
    public SVGImage chestImage;
    public Sprite closedSprite;
    public Sprite openSprite;

    public GameObject prizeObject;
    public SVGImage currencyImage;
    public Sprite HCsprite, SCsprite;
    public Text amountText;
    public Transform grindableParent;

    GameCurrency myCurrency;
    int myAmount;
    string grindableID;
    GameObject grindableObject;
    bool chestEnabled;
    bool opened;

    public void Init(GameCurrency _currency, int _amount)
    {
        ClearPrize();
        myCurrency = _currency;
        myAmount = _amount;

        currencyImage.enabled = true;
        currencyImage.sprite = _currency == GameCurrency.HC ? HCsprite : SCsprite;
        amountText.enabled = true;
        amountText.text = LanguageManager.instance.FormatNumber(_amount);
    }

    public void Init(string _grindableID)
    {
        ClearPrize();
        grindableID = _grindableID;

        currencyImage.enabled = false;
        amountText.enabled = false;

        grindableObject = Instantiate(Resources.Load<GameObject>("Prefabs/Customise/Grindable UI"));
        grindableObject.GetComponent<GrindableUI>().Init(Series.GetCharacterById(_grindableID), true);
        grindableObject.transform.SetParent(grindableParent, false);
    }

    void ClearPrize()
    {
        grindableID = null;
        opened = false;
        chestEnabled = false;
        Destroy(grindableObject);
        prizeObject.SetActive(false);
        Show(true);
        Open(false);
    }

    public void Show(bool _cond)
    {
        chestImage.enabled = _cond;
        prizeObject.SetActive(_cond && opened);
    }

    public void Open(bool _cond)
    {
        chestImage.sprite = _cond ? openSprite : closedSprite;
    }

    public void EnableChest(bool _cond)
    {
        chestEnabled = _cond;
    }

    public void OnPointerDown(PointerEventData data)
    {
        if (!chestEnabled || opened || GameVars.chestKeys <= 0)
        {
            return;
        }

        opened = true;
        chestEnabled = false;
        Open(true);
        prizeObject.SetActive(true);
        LD.ScalePop(gameObject);

        if (grindableID != null)
        {
            GameVars.unlockCharacter = grindableID;
            AudioManager.instance.Play("cheer");
        }
        else
        {
            InventoryManager.instance.IncrementCurrency(myCurrency, myAmount);
            AudioManager.instance.Play(myCurrency == GameCurrency.HC ? "hcPickup" : "cash");
        }

        ChestMiniGameManager.instance.Flash();
        ChestMiniGameManager.instance.RemoveKey();
    }
}
