/*
 * A pickup that awards a random amount of its currency once, when touched by a character or a
 * Smasher-tagged object, then plays a sound, animates the amount to the UI corner and destroys
 * itself.
 */
using UnityEngine;

public class BagPickup : MonoBehaviour {
    
    public GameCurrency myCurrency = GameCurrency.SC;
    private int myAmount;
    private bool collected;
    
    private void Start() {
        if (myCurrency == GameCurrency.SC) {
            // Integer Random.Range excludes the maximum: 10 to 39 for SC, 2 to 7 otherwise.
            myAmount = Random.Range(10, 40);
        }
        else {
            myAmount = Random.Range(2, 8);
        }
    }

    private void Collect() {
        // Guards against a trigger and a collision both firing before the deferred Destroy removes
        // the object.
        if (!collected) {
            collected = true;
            if (myCurrency == GameCurrency.SC) {
                // Picks one of freemium01 to freemium06.
                AudioManager.instance.Play("freemium0" + Random.Range(1,7));
            }
            else {
                AudioManager.instance.Play("hcPickup"); 
            }
            UIManager.instance.AnimateCurrencyToCorner(myCurrency, myAmount, transform.position);
            Destroy(gameObject);
        }
    }

    private void CheckCollision(GameObject _obj) {
        if (_obj.GetComponent<CharacterScript>() != null || _obj.tag == "Smasher") {
            Collect();
        }
    }

    private void OnTriggerEnter2D(Collider2D other) {
        CheckCollision(other.gameObject);
    }

    private void OnCollisionEnter2D(Collision2D other) {
        CheckCollision(other.gameObject);
    }
    
}
