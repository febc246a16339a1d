/*
 * An in-run pickup (coin, gem or touch pickup) worth myAmount. When the grindable touches it,
 * AnimateToCorner collects it once: coins fly to the run's coin counter (paid at the end of the
 * run, where EndScoreScript applies the Multiplier upgrade); gems fly to the gem counter and go
 * straight into the save. UIManager does the counting. isSpecial marks a coin worth more than
 * one, which gets the bigger pickup sound.
 */
using UnityEngine;

public class CurrencyObject : MonoBehaviour
{
    public GameCurrency myCurrency = GameCurrency.SC;
    public int myAmount = 1;
    public bool isSpecial;

    bool collected;

    public void AnimateToCorner()
    {
        if (collected)
        {
            return;
        }
        collected = true;

        if (myCurrency == GameCurrency.SC)
        {
            if (isSpecial)
            {
                AudioManager.instance.Play("freemium0" + Random.Range(1, 7));
            }
            else
            {
                AudioManager.instance.Play("currencyTick" + Random.Range(1, 4));
            }
        }
        else
        {
            AudioManager.instance.Play("hcPickup");
        }

        UIManager.instance.AnimateCurrencyToCorner(myCurrency, myAmount, transform.position);
        Destroy(gameObject);
    }
}
