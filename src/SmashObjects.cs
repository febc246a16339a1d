/*
 * Scatters each child piece of a smashed object with a random velocity and spin, or with ten times
 * the power away from explosionPoint when exploded is set. Each piece then polls until the player
 * is far away, and the parent is destroyed when the last piece is removed.
 */
using UnityEngine;
using System.Collections;

public class SmashObjects : MonoBehaviour {

	/// <summary>
	/// Read only in Start, so it and explosionPoint must be set before the first frame.
	/// </summary>
	public bool exploded = false;
	public Vector3 explosionPoint;

	private Transform _transform;
	private int objectCount = 0;

	private void Start () {
		
		_transform = transform;

		foreach (Transform thisPart in _transform) {

			if (LD.FlipACoin ()) {
				// A coin flip splits the pieces across two layers.
				thisPart.gameObject.layer = LayerMask.NameToLayer("SmashedParticle2");
			}

			Rigidbody2D thisRB = thisPart.GetComponent<Rigidbody2D> ();
			float angle = Random.Range (0f, 360f);
			float power = Random.Range (2f, 10f);

			if (exploded) {
				// Every piece gets the same angle, from explosionPoint to this object's position,
				// not its own direction.
				angle = LD.AngleOf (explosionPoint, _transform.position);
				power *= 10f;
			}

			thisRB.velocity = LD.GetPower (angle, power);
			thisRB.angularVelocity = Random.Range (-500, 500);
			objectCount++;
			StartCoroutine (DestroyObject (thisPart.gameObject));
		}

	}

	private IEnumerator DestroyObject (GameObject _obj) {

		bool removed = false;

		while (!removed) {
			// Checks every 5–10 seconds. A piece is removed only when this object's x, not the
			// piece's, is more than 30 units from the active character. With no active character
			// it keeps waiting.
			yield return new WaitForSeconds (Random.Range (5f, 10f));

			if (GameVars.activeCharacterObject != null) {
				float playerX = GameVars.activeCharacterObject.transform.position.x;
				if (Mathf.Abs (_transform.position.x - playerX) > 30) {
					Destroy (_obj);
					removed = true;
					objectCount--;
					// objectCount counts pieces still alive, so the parent is destroyed after the
					// last one.
					if (objectCount == 0) {
						Destroy (gameObject);
					}
				}

			}

		}

	}

}
