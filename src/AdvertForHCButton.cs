/*
 * When clicked, adds HC currency to the inventory, using the amount priced for
 * ItemValue.AdWatchOnGrindableScreen. Start attaches the listener to the Button on this object and
 * overwrites any myButton set in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvertForHCButton : MonoBehaviour {

    public Button myButton;

    // Start is called before the first frame update
    void Start () {

        // Get the button component on this object
        myButton = GetComponent<Button>();

        // Add a listener
        myButton.onClick.AddListener(() => {
            print("WATCH AD");

            int amount = GameManager.instance.GetPrice(ItemValue.AdWatchOnGrindableScreen).amount;
            InventoryManager.instance.IncrementCurrency(GameCurrency.HC, amount);
        });
    }
}
