/*
 * Builds and animates a character portrait in UI. Init creates an SVG image of the character and,
 * when unlocked, adds a face holding two eye prefabs and the reparented mouth, then starts
 * IdleEyesSequence. Locked characters instead show a solid-material silhouette with the mouth
 * hidden. The idle coroutine randomly looks, blinks, swaps the mouth and wobbles. Speak, SetSmile
 * and ShutEyes act on the same mouthImage and eye scripts, so they need Init to have run first,
 * and ShutEyes also needs the unlocked path.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GrindableUI : MonoBehaviour
{
	public Material solidSpriteMaterial;

	public Sprite mouthSprite;

	public Sprite mouthOpenSprite;

	public Sprite mouth2Sprite;

	public Transform mouthTransform;

	private float pixelsPerUnit2 = 0.5f;

	public bool doWobble;

	public bool alwaysSmile;

	private Transform _transform;

	private Transform leftEyeTransform;

	private Transform rightEyeTransform;

	private EyeUIScript leftEyeScript;

	private EyeUIScript rightEyeScript;

	private SVGImage mouthImage;

	private bool isLooking;

	private CharacterData myData;

	private bool hasInit;

	private bool altMouth;

	private SVGImage characterSprite;

	/// <summary>
	/// Face, eye and mouth offsets come from layout data and are divided by pixelsPerUnit2 (0.5),
	/// which doubles them: a face pos of (10, -5) lands at local (20, -10).
	/// </summary>
	public void Init(CharacterData _data, bool isUnlocked)
	{
		myData = _data;
		_transform = base.transform;
		FaceData faceData = Faces.data[_data.faceType];
		GameObject characterObject = new GameObject();
		characterObject.name = "Character Sprite";
		characterObject.transform.SetParent(_transform, false);
		characterSprite = characterObject.AddComponent<SVGImage>();
		characterSprite.GetComponent<RectTransform>().sizeDelta = new Vector2(200f, 200f);
		characterSprite.sprite = Resources.Load<Sprite>("CharacterAssets/objects/SVG/" + _data.sprite);
		characterSprite.preserveAspect = true;
		if (isUnlocked)
		{
			GameObject faceObject = new GameObject();
			Transform faceTransform = faceObject.transform;
			faceObject.name = "Face";
			faceTransform.SetParent(characterObject.transform);
			faceTransform.localPosition = Vector3.zero;
			faceTransform.localPosition = new Vector3(_data.facePos.pos.x, _data.facePos.pos.y, 0f) / pixelsPerUnit2;
			// The data rotation is negated, so a positive value turns the face clockwise on
			// screen.
			faceTransform.localEulerAngles = new Vector3(0f, 0f, 0f - _data.facePos.rotation);
			faceTransform.localScale = new Vector3(_data.facePos.scale, _data.facePos.scale, _data.facePos.scale);
			GameObject eyesObject = new GameObject
			{
				name = "Eyes"
			};
			Transform eyesTransform = eyesObject.transform;
			eyesTransform.SetParent(faceTransform, false);
			eyesTransform.localPosition = Vector3.zero;
			eyesTransform.localScale = Vector3.one;
			GameObject leftEyeObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Customise/EyeUI"));
			Transform leftEye = leftEyeObject.transform;
			leftEye.SetParent(eyesTransform, false);
			leftEyeScript = leftEyeObject.GetComponent<EyeUIScript>();
			leftEyeScript.Init();
			GameObject rightEyeObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Customise/EyeUI"));
			rightEyeTransform = rightEyeObject.transform;
			rightEyeTransform.SetParent(eyesTransform, false);
			rightEyeScript = rightEyeObject.GetComponent<EyeUIScript>();
			rightEyeScript.Init();
			leftEye.localPosition = new Vector3(faceData.eyeLeft.pos.x, faceData.eyeLeft.pos.y, 0f) / pixelsPerUnit2;
			rightEyeTransform.localPosition = new Vector3(faceData.eyeRight.pos.x, faceData.eyeRight.pos.y, 0f) / pixelsPerUnit2;
			// Eyes get a further 0.4 factor on top of the face data scale, so a scale of 1 gives
			// 0.4.
			leftEye.localScale = Vector3.one * faceData.eyeLeft.scale * 0.4f;
			rightEyeTransform.localScale = Vector3.one * faceData.eyeRight.scale * 0.4f;
			if (faceData.justPupils)
			{
				leftEyeScript.NoBack();
				rightEyeScript.NoBack();
			}
			// One-eyed faces deactivate the right eye but keep its script, so later look and blink
			// calls still reach it.
			if (faceData.oneEye)
			{
				rightEyeObject.SetActive(false);
			}
			mouthImage = mouthTransform.GetComponent<SVGImage>();
			mouthImage.sprite = mouthSprite;
			mouthImage.enabled = true;
			// The mouth is an existing transform moved under the face, so it follows the face's
			// position, rotation and scale.
			mouthTransform.SetParent(faceTransform, false);
			mouthTransform.localPosition = new Vector3(faceData.mouth.pos.x, faceData.mouth.pos.y, 0f) / pixelsPerUnit2;
			mouthTransform.localScale = new Vector3(faceData.mouth.scale, faceData.mouth.scale, faceData.mouth.scale);
			mouthTransform.localEulerAngles = new Vector3(0f, 0f, 0f - faceData.mouth.rotation);
			StartCoroutine(IdleEyesSequence());
		}
		else
		{
			// No face or eyes are built on this path, so the eye scripts stay unset and the mouth
			// is hidden.
			mouthImage = mouthTransform.GetComponent<SVGImage>();
			mouthImage.enabled = false;
			characterSprite.material = solidSpriteMaterial;
			characterSprite.material.color = new Color(1f, 1f, 1f, 1f);
			characterSprite.transform.localScale = Vector3.one * 0.85f;
		}
		hasInit = true;
		// This runs after both branches; on a locked character the mouth stays disabled, so only
		// its sprite changes.
		if (alwaysSmile)
		{
			mouthImage.sprite = mouth2Sprite;
		}
	}

	public void ChangeColor(Color _color)
	{
		characterSprite.color = new Color(_color.r, _color.g, _color.b, _color.a);
	}

	public void ShutEyes()
	{
		leftEyeScript.Blink();
		rightEyeScript.Blink();
	}

	/// <summary>
	/// The shadow tracks this object's RectTransform through GameGrindableShadow and uses the
	/// sprite looked up by the character id, tinted black at 20% alpha and scaled to 0.8.
	/// </summary>
	public void AddShadow()
	{
		GameObject shadowObject = new GameObject("Shadow", new Type[1]
		{
			typeof(RectTransform)
		});
		shadowObject.AddComponent<GameGrindableShadow>().myParent = _transform.gameObject.GetComponent<RectTransform>();
		shadowObject.transform.SetParent(_transform);
		shadowObject.transform.localScale = Vector2.one * 0.8f;
		shadowObject.transform.localPosition = Vector2.zero;
		Image image = shadowObject.AddComponent<Image>();
		image.sprite = SpriteManager.instance.GetSprite(myData.id);
		image.SetNativeSize();
		Color color = Color.black;
		color.a = 0.2f;
		image.color = color;
	}

	/// <summary>
	/// Opens the mouth, plays a negative voice line and pops the scale from the current x scale.
	/// CloseMouth restores the resting sprite 0.2 s later.
	/// </summary>
	public void Speak()
	{
		mouthImage.sprite = mouthOpenSprite;
		VoiceManager.instance.Speak(VoiceType.Negative);
		StartCoroutine(CloseMouth());
		LD.ScalePop(base.gameObject, _transform.localScale.x);
	}

	private IEnumerator CloseMouth()
	{
		yield return new WaitForSeconds(0.2f);
		if (alwaysSmile)
		{
			mouthImage.sprite = mouth2Sprite;
		}
		else
		{
			mouthImage.sprite = mouthSprite;
		}
	}

	public void SetSmile()
	{
		mouthImage.sprite = mouth2Sprite;
	}

	/// <summary>
	/// Plays two quick wobbles. Each tweens z rotation from 0 to 10 degrees over 0.1 s, then back
	/// over 0.1 s after a 0.1 s delay. The second wobble starts 0.3 s after the first.
	/// </summary>
	private IEnumerator IdleMove()
	{
		float angle = 10f;
		float time = 0.1f;
		float waitat = 0.3f;
		LD.ValueTo(delegate(float _val)
		{
			ChangeRotation(_val);
		}, iTween.Hash("time", time, "from", 0f, "to", angle, "onupdate", "ChangeRotation", "easetype", iTween.EaseType.easeOutCubic));
		LD.ValueTo(delegate(float _val)
		{
			ChangeRotation(_val);
		}, iTween.Hash("delay", time, "time", time, "to", 0f, "from", angle, "onupdate", "ChangeRotation", "easetype", iTween.EaseType.easeOutCubic));
		yield return new WaitForSeconds(waitat);
		LD.ValueTo(delegate(float _val)
		{
			ChangeRotation(_val);
		}, iTween.Hash("time", time, "from", 0f, "to", angle, "onupdate", "ChangeRotation", "easetype", iTween.EaseType.easeOutCubic));
		LD.ValueTo(delegate(float _val)
		{
			ChangeRotation(_val);
		}, iTween.Hash("delay", time, "time", time, "to", 0f, "from", angle, "onupdate", "ChangeRotation", "easetype", iTween.EaseType.easeOutCubic));
	}

	private void ChangeRotation(float _rotation)
	{
		_transform.localEulerAngles = new Vector3(0f, 0f, _rotation);
	}

	/// <summary>
	/// The first wait of 0.1–5.5 s staggers portraits so they do not blink in step. Each later tick
	/// waits 0.5–1.5 s.
	/// </summary>
	private IEnumerator IdleEyesSequence()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 5.5f));
		while (true)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1.5f));
			// Integer Random.Range excludes its maximum, so Range(0, 2) == 1 is a 1-in-2 chance to
			// start or stop looking. Both eyes share one random angle.
			if (!isLooking)
			{
				if (UnityEngine.Random.Range(0, 2) == 1)
				{
					isLooking = true;
					float lookingAngle = UnityEngine.Random.Range(0f, 360f);
					leftEyeScript.SetLookingAngle(lookingAngle, true);
					rightEyeScript.SetLookingAngle(lookingAngle, true);
					leftEyeScript.SetLookingDistance(1f, true);
					rightEyeScript.SetLookingDistance(1f, true);
				}
			}
			else if (UnityEngine.Random.Range(0, 2) == 1)
			{
				isLooking = false;
				leftEyeScript.SetLookingAngle(0f, true);
				rightEyeScript.SetLookingAngle(0f, true);
				leftEyeScript.SetLookingDistance(0f, true);
				rightEyeScript.SetLookingDistance(0f, true);
			}
			// The alternate mouth lasts one tick: a tick that finds altMouth set reverts it, and
			// otherwise a 1-in-3 chance shows mouth2Sprite.
			if (alwaysSmile)
			{
				mouthImage.sprite = mouth2Sprite;
			}
			else if (altMouth)
			{
				altMouth = false;
				mouthImage.sprite = mouthSprite;
			}
			else if (UnityEngine.Random.Range(0, 3) == 1)
			{
				altMouth = true;
				mouthImage.sprite = mouth2Sprite;
			}
			// With doWobble set, a 1-in-5 chance per tick runs IdleMove alongside this loop.
			if (doWobble && UnityEngine.Random.Range(0, 5) == 1)
			{
				StartCoroutine(IdleMove());
			}
			// The left eye blinks first. One tick in 20 delays the right blink by 0.2 s; otherwise
			// both blink in the same frame. The right eye blinks only when its inited flag is set.
			leftEyeScript.Blink();
			if (UnityEngine.Random.Range(0, 20) == 1)
			{
				yield return new WaitForSeconds(0.2f);
			}
			if (rightEyeScript.inited)
			{
				rightEyeScript.Blink();
			}
		}
	}
}
