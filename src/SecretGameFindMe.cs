/*
 * A hidden tappable item for secret game 2. At start it removes itself when its own secret (myNum)
 * is already unlocked; otherwise it shows the game-2 count out of four. It unlocks that secret
 * when UnlockCharacter is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class SecretGameFindMe : MonoBehaviour 
{
    public Text counterText;
    public int myNum;

    public Text titleText;

    private void Start()
    {
        if (GrindablePages.IsSecretGrindableUnlocked(2, myNum) == true)
        {
            Destroy(gameObject);
        }
        else
        {
            UpdateSecretGrindableCount();
        }

        if (titleText != null)
        {
            titleText.enabled = true;
            titleText.text = LanguageManager.instance.Get("Find Me!");
        }
    }

    private void UpdateSecretGrindableCount()
    {
        int _count = GrindablePages.GetSecretUnlockCount(2);
        counterText.text = _count + " / 4";
    }

    public void UnlockCharacter()
    {
        GameManager.instance.UnlockSecret(2, myNum);
    }
}
