/*
 * Hides the icon once at start when the player's HC is below the CommonGrindable price.
 */
using UnityEngine;

public class AttentionIcon : MonoBehaviour
{
    public SVGImage icon;

    void Start()
    {
        int hc = InventoryManager.instance.GetCurrency(GameCurrency.HC);
        int price = GameManager.instance.GetPrice(ItemValue.CommonGrindable).amount;
        if ( hc < price )
        {
            icon.enabled = false;
        }
    }
}
