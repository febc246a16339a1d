/*
 * Keeps a floor sprite under the camera at a fixed depth and recolours it on theme changes. Init
 * must be called with a layer number from 1 to 3. It picks colour names with that layer's suffix,
 * sets depth and sort order, and subscribes to "DoColorLerper". Each event caches the current and
 * next schemes' colours, which ChangeColor blends by t.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class FloorScript : MonoBehaviour {
	float myZ = 200;

	public List<Material> floorMaterials;

	private Transform _camera;
	private Transform _transform;

	private SpriteRenderer spriteRenderer;

	private float myY;

	private Color currentColor1;
	private Color nextColor1;

	private Color currentColor2;
	private Color nextColor2;

	private string colorName1;
	private string colorName2;

	private int myLayer;
	private string suffix;

	/// <summary>
	/// Layer 1 uses plain colour names, 2 and 3 use Layer02/Layer03; myZ becomes 200, 400 or 600
	/// and sortingOrder -100, -200 or -300. myZ is multiplied in place, so this must run once only.
	/// </summary>
	public void Init (int _layer) {
		spriteRenderer = GetComponent <SpriteRenderer> ();

		myLayer = _layer;

		suffix = "";

		if (_layer == 2) {
			suffix = "Layer02";
		} else if (_layer == 3) {
			suffix = "Layer03";
		}

		float y = 0;

		switch (_layer) {
		case 1:
			y = 0;
			break;
		case 2:
			y = 0;
			break;
		case 3:
			y = 0;
			break;
		}
			
		myZ *= _layer;

		colorName2 = "groundTop" + suffix;
		colorName1 = "groundBottom" + suffix;

		Color bColor = ColorSystem.Instance.Get (colorName1);
		Color tColor = ColorSystem.Instance.Get (colorName2);

		GetComponent<SpriteRenderer>().sortingOrder = -100 * _layer;
		
		spriteRenderer.color = bColor;

		_camera = Camera.main.transform;
		_transform = transform;

		// Half the y scale below zero: a y scale of 10 gives -5.
		myY = _transform.localScale.y * -0.5f + y;

		EventManager.StartListening ("DoColorLerper", DoColorLerper);

		InitColor ();
	}

	private void InitColor () {
		spriteRenderer.color = ColorSystem.Instance.Get(colorName1);
	}

	/// <summary>
	/// Both colour pairs are read for the current and next schemes before blending starts, so
	/// ChangeColor only interpolates cached values.
	/// </summary>
	private void DoColorLerper () {
		string currentScheme = BackgroundGradient.instance.currentScheme;
		string nextScheme = BackgroundGradient.instance.nextScheme;

		currentColor1 = ColorSystem.Instance.Get (currentScheme, colorName1);
		nextColor1 = ColorSystem.Instance.Get (nextScheme, colorName1);

		currentColor2 = ColorSystem.Instance.Get (currentScheme, colorName2);
		nextColor2 = ColorSystem.Instance.Get (nextScheme, colorName2);

		Hashtable item = iTween.Hash ("time", 1f, "from", 0, "to", 1, "onupdate", "ChangeColor");
		LD.ValueTo (ChangeColor, item);

	}

	/// <summary>
	/// t of 0 gives the current scheme's groundBottom colour and 1 the next scheme's; only that blend
	/// is assigned to the sprite, which Init coloured groundBottom.
	/// </summary>
	private void ChangeColor(float t) {
		Color col = Color.Lerp (currentColor2, nextColor2, t);
		Color col1 = Color.Lerp (currentColor1, nextColor1, t);

		spriteRenderer.color = col1;
	}

	/// <summary>
	/// Follows the camera's x only; y and z stay at the values set in Init.
	/// </summary>
	private void FixedUpdate()
	{
		Vector3 pos = _camera.localPosition;

		pos.y = myY;
		pos.z = myZ;

		_transform.localPosition = pos;
	}

	private void OnDestroy()
	{
		EventManager.StopListening ("DoColorLerper", DoColorLerper);
	}
}
