/*
 * Builds a character's face at runtime and keeps it blinking. It loads the character's body
 * prefab, then nests Face, Face Inside and Eyes containers under it. It places two eye prefabs,
 * two eyebrows and a mouth from the character's face data, sets the sprite sorting orders, and
 * starts an endless blink loop that drives the two SimpleEye scripts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SimpleGrindable : MonoBehaviour {

	private Transform _transform;
	private SimpleEye rightEyeScript;
	private SimpleEye leftEyeScript;
	private SpriteRenderer backSprite;
	private List<SpriteRenderer> midSprites;
	private List<SpriteRenderer> topSprites;

	public void Init(string _id){

		_transform = transform;
		// The sorting order comes from the depth: a local z of 5 gives -5. The face sprites below
		// go 1 or 2 above that.
		int orderInLayer = -Mathf.RoundToInt (_transform.localPosition.z);
		CharacterData user = Series.GetCharacterById (_id);
		FaceData face = Faces.data [user.faceType];

		GameObject character = Instantiate<GameObject> (Resources.Load<GameObject> ("CharacterAssets/objects/SVG/" + user.sprite));
		character.transform.SetParent (_transform, false);
		character.transform.localPosition = Vector3.zero;
		character.transform.localEulerAngles = Vector3.zero;
		backSprite = character.GetComponent<SpriteRenderer>();
		backSprite.sortingOrder = orderInLayer;

		// Hierarchy built here: body > Face > Face Inside > (Eyes > eyes and eyebrows, Mouth).
		GameObject faceContainerNull = new GameObject ();
		GameObject faceInsideContainerNull = new GameObject ();

		faceContainerNull.name = "Face";
		faceInsideContainerNull.name = "Face Inside";

		Transform faceContainer = faceContainerNull.transform;
		Transform faceInsideContainer = faceInsideContainerNull.transform;

		faceInsideContainer.localPosition = Vector3.zero;
		// Face offsets are in pixels and are divided by 28, so x=56 becomes 2 units. The -0.3 z
		// puts the face in front of the body.
		faceContainer.localPosition = new Vector3 (user.facePos.pos.x / pixelsPerUnit2, user.facePos.pos.y / pixelsPerUnit2, -0.3f);
		// The rotation is negated, so positive data values turn the face clockwise.
		faceContainer.localEulerAngles = new Vector3 (0, 0, -user.facePos.rotation);
		faceContainer.localScale = new Vector3 (user.facePos.scale, user.facePos.scale, user.facePos.scale);

		// worldPositionStays is false, so the local position, rotation and scale set above stay as
		// values relative to the body.
		faceContainer.SetParent (character.transform, false);
		faceInsideContainer.SetParent (faceContainer, false);

		GameObject eyeContainerNull = new GameObject ();
		eyeContainerNull.name = "Eyes";
		Transform eyeContainer = eyeContainerNull.transform;
		eyeContainer.SetParent (faceInsideContainer, false);
		eyeContainer.localPosition = new Vector3 (0, 0, 0.1f);

		GameObject leftEye = Instantiate<GameObject> (Resources.Load<GameObject> ("Prefabs/SimpleEye"));
		Transform leftEyeTransform = leftEye.transform;

		leftEyeTransform.SetParent (eyeContainer, false);
		leftEyeScript = leftEye.GetComponent<SimpleEye> ();

		GameObject rightEye = Instantiate<GameObject> (Resources.Load<GameObject> ("Prefabs/SimpleEye"));
		Transform rightEyeTransform = rightEye.transform;

		rightEyeTransform.SetParent (eyeContainer, false);
		rightEyeScript = rightEye.GetComponent<SimpleEye> ();

		// The eye offsets are converted from pixels with the same divisor of 28. The z stays 0
		// inside the Eyes container.
		leftEyeTransform.localPosition = new Vector3 (face.eyeLeft.pos.x, face.eyeLeft.pos.y, 0f) / pixelsPerUnit2;
		rightEyeTransform.localPosition = new Vector3 (face.eyeRight.pos.x, face.eyeRight.pos.y, 0f) / pixelsPerUnit2;
		leftEyeTransform.localScale = new Vector3 (face.eyeLeft.scale, face.eyeLeft.scale, face.eyeLeft.scale);
		rightEyeTransform.localScale = new Vector3 (face.eyeRight.scale, face.eyeRight.scale, face.eyeRight.scale);

		// Faces flagged justPupils hide the eye whites for good, and Open will not bring them
		// back.
		if (face.justPupils) {
			leftEyeScript.NoBack ();
			rightEyeScript.NoBack ();

		}


		GameObject newEyebrow1 = Instantiate<GameObject> (Resources.Load<GameObject> ("Prefabs/Eyebrow"));
		Transform eyebrow1 = newEyebrow1.transform;
		eyebrow1.SetParent(eyeContainer, false);
		// Each eyebrow sits 16 pixels above its eye: an eye at y=20 puts the brow at 36/28 ≈ 1.29
		// units.
		eyebrow1.localPosition = new Vector3 (face.eyeLeft.pos.x / pixelsPerUnit2, (face.eyeLeft.pos.y + 16f) / pixelsPerUnit2, 0.1f);


		GameObject newEyebrow2 = Instantiate<GameObject> (Resources.Load<GameObject> ("Prefabs/Eyebrow"));
		Transform eyebrow2 = newEyebrow2.transform;
		eyebrow2.SetParent(eyeContainer, false);
		eyebrow2.localPosition = new Vector3 (face.eyeRight.pos.x / pixelsPerUnit2, (face.eyeRight.pos.y + 16f) / pixelsPerUnit2, 0.1f);


		GameObject newMouth = Instantiate<GameObject> (Resources.Load<GameObject> ("Prefabs/SimpleMouth"));
		Transform mouth = newMouth.transform;
		mouth.SetParent(faceInsideContainer, false);
		mouth.localPosition = new Vector3 (face.mouth.pos.x / pixelsPerUnit2, face.mouth.pos.y / pixelsPerUnit2, 0.1f);
		mouth.localScale = new Vector3 (face.mouth.scale, face.mouth.scale, face.mouth.scale);
		mouth.localEulerAngles = new Vector3 (0, 0, -face.mouth.rotation);

		// Children named exactly "eye" go one above the body, and every other face sprite goes two
		// above. The right eye is still active at this point, so its sprites are included.
		foreach (SpriteRenderer faceSprite in faceContainerNull.GetComponentsInChildren<SpriteRenderer>()) {
			if (faceSprite.gameObject.name == "eye") {
				faceSprite.sortingOrder = orderInLayer + 1;
			} else {
				faceSprite.sortingOrder = orderInLayer + 2;
			}

		}

		// The eye is deactivated only after sorting. Blink still calls Shut and Open on its
		// script.
		if (face.oneEye) {
			rightEye.SetActive (false);
		}

		// Started last, because Blink uses both eye scripts assigned above.
		StartCoroutine (Blink());

	}

	private float pixelsPerUnit = 100f;
	/// <summary>
	/// Divisor that turns the face data's pixel offsets into local units.
	/// </summary>
	private float pixelsPerUnit2 = 28f;

	/// <summary>
	/// Every 0.5–2.5 seconds the right eye shuts. One time in five (Random.Range(0, 5) gives 0–4),
	/// the left eye lags by 0.1 seconds. Both eyes reopen 0.1 seconds after the left one shuts.
	/// </summary>
	private IEnumerator Blink () {

		while (true) {
			yield return new WaitForSeconds (Random.Range (0.5f, 2.5f));
			rightEyeScript.Shut ();

			if (Random.Range (0, 5) == 0) {
				yield return new WaitForSeconds (0.1f);
			}

			leftEyeScript.Shut ();
			yield return new WaitForSeconds (0.1f);
			rightEyeScript.Open ();
			leftEyeScript.Open ();

		}

	}

}
