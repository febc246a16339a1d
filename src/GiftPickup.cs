/*
 * A gift in the level that the player picks up for HC. It stays inactive until the active
 * character comes within 15 units. It then becomes static and turns on its box collider, and any
 * trigger or collision with a CharacterScript collects it once: it sends 65 HC to the corner,
 * saves that the first gift was had, advances the tutorial step and destroys itself.
 */
using UnityEngine;

public class GiftPickup : MonoBehaviour
{
    /// <summary>
    /// Guards against a second collect, since Destroy only happens at the end of the frame and both
    /// a trigger and a collision could fire before then.
    /// </summary>
    bool collected;
    bool _active;
    Transform _transform, playerTransform;

    void Start()
    {
        _transform = transform;
        playerTransform = GameVars.activeCharacterObject.transform;
    }

    private void FixedUpdate()
    {
        // Nothing happens if the character's transform is gone.
        if (playerTransform == null) return;
        if (Vector2.Distance(_transform.position, playerTransform.position) < 15f && !_active)
        {
            MakeActive();
        }
    }

    void MakeActive()
    {
        _active = true;
        Rigidbody2D _rb = GetComponent<Rigidbody2D>();
        BoxCollider2D _col = GetComponent<BoxCollider2D>();
        // Making the body Static stops it from moving, and turning the collider on lets the
        // character touch it.
        _rb.bodyType = RigidbodyType2D.Static;
        _col.enabled = true;
    }

    void Collect()
    {
        if (!collected)
        {
            AnalyticsManager.instance.LogTutorialStepComplete(FTUEStepNum.GIFT, "User colleced HC gift on run " + SaveData.instance.myData.hits);

            UIManager.instance.AnimateCurrencyToCorner(GameCurrency.HC, 65, _transform.position);

            SaveData.instance.myData.hadFirstGift = true;
            SaveData.instance.Save();
            collected = true;
            AudioManager.instance.Play("hcPickup");
            FTUE.IncrementStep();
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<CharacterScript>() != null)
        {
            Collect();
        }
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.GetComponent<CharacterScript>() != null)
        {
            Collect();
        }
    }
}
