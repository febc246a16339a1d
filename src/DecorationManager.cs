/*
 * Builds three parallax decoration layers from the prefabs in Resources/DecorationChunks. Every
 * 0.1 s each layer recycles its pieces around the camera. All pieces share one material, so a
 * single colour change tints them together. On each "DoColorLerper" event that colour follows the
 * background's "groundTop" colour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Handles creating the background decoration objects
public class DecorationManager : MonoBehaviour
{
	public Material decorationMaterial;
	GameObject[] prefabs;
	GameObject emptyPrefab;

	Transform _cameraTransform;
	float chunkWidth;

	Color currentColor;
	Color nextColor;

	List<DecorationLayer> layers;

	void Start()
	{
		prefabs = Resources.LoadAll<GameObject>("DecorationChunks");

		for (int i = 0; i < prefabs.Length; i++)
		{
			// A prefab named "empty" must exist, because it fills the middle slot of each layer.
			if (prefabs[i].name == "empty")
				emptyPrefab = prefabs[i];

		}

		chunkWidth = ChunkScript.chunkSize;
		_cameraTransform = Camera.main.transform;

		// Started before layers is assigned, which works because the loop waits 0.1 s before it
		// first reads the list.
		StartCoroutine(CheckPositions());

		// Create the layers behind the ground, of different distances and process the decoration objects a bit
		layers = new List<DecorationLayer>();
		// The arguments are depth, piece count and scale: a far, small layer of 13 pieces, a
		// middle layer, and a near, large layer at negative depth.
		layers.Add(MakeLayer(150, 13, .5f));
		layers.Add(MakeLayer(75, 5, .8f));
		layers.Add(MakeLayer(-80, 5, 1.2f));

		EventManager.StartListening("DoColorLerper", DoColorLerper);

		DoColorLerper();
	}

	#region Color
	void DoColorLerper()
	{
		currentColor = ColorSystem.Instance.Get(BackgroundGradient.instance.currentScheme, "groundTop");
		nextColor = ColorSystem.Instance.Get(BackgroundGradient.instance.nextScheme, "groundTop");

		// Equal colours are set directly; otherwise the material colour tweens from the current to
		// the next colour over 0.1 s.
		if (currentColor == nextColor)
		{
			SetColor(nextColor);
			return;
		}
		else
		{
			Pixelplacement.Tween.Value(currentColor, nextColor, SetColor, .1f, 0, null, Pixelplacement.Tween.LoopType.None, null, null, true);
		}
	}

	public void SetColor(Color _color)
	{
		decorationMaterial.color = _color;
	}
	#endregion

	DecorationLayer MakeLayer(float z, int count, float scale)
	{
		GameObject obj = new GameObject();
		obj.name = "Decoration Layer";
		obj.transform.SetParent(GameVars.objectParent);
		obj.transform.localPosition = Vector2.zero;

		DecorationLayer tmpLayer = new DecorationLayer();
		tmpLayer.z = z;
		tmpLayer.parent = obj.transform;
		tmpLayer.objectCount = count;
		tmpLayer.scale = scale;

		tmpLayer.width = tmpLayer.objectCount * ChunkScript.chunkSize * scale;

		int midNum = (int)Mathf.Floor(tmpLayer.objectCount * .5f);
		for (int i = 0; i < tmpLayer.objectCount; i++)
		{
			// Random picks may include the empty prefab, and the middle index always uses it.
			GameObject tmp = prefabs[UnityEngine.Random.Range(0, prefabs.Length)];
			if (i == midNum)
			{
				tmp = emptyPrefab;
			}
			GameObject o = Instantiate(tmp);
			o.transform.localScale = Vector2.one * scale;
			o.transform.SetParent(obj.transform);
			tmpLayer.myTransforms.Add(o.transform);

			SpriteMask[] masks = o.GetComponentsInChildren<SpriteMask>();
			for (int p = 0; p < masks.Length; p++)
			{
				// Sorting order is the negated, rounded depth: z 150 gives order -150 and a mask
				// range of -151 to -149, so farther layers draw behind nearer ones.
				masks[p].backSortingOrder = -Mathf.RoundToInt(z + 1);
				masks[p].frontSortingOrder = -Mathf.RoundToInt(z - 1);
			}

			SpriteRenderer[] sprites = o.GetComponentsInChildren<SpriteRenderer>();
			for (int r = 0; r < sprites.Length; r++)
			{
				sprites[r].sortingOrder = -Mathf.RoundToInt(z);
				tmpLayer.mySprites.Add(sprites[r]);
				sprites[r].material = decorationMaterial;

				// Only the near layer, at negative z, hides its sprites where masks cover them.
				if (z < 0) sprites[r].maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
			}
		}

		tmpLayer.Init();

		return tmpLayer;
	}

	// Check whether the background decorations need to be repositioned
	IEnumerator CheckPositions()
	{
		while (true)
		{
			yield return new WaitForSeconds(.1f);
			float _x = _cameraTransform.localPosition.x;
			for (int i = 0; i < layers.Count; i++)
			{
				layers[i].CheckPositions(_x);
			}
		}
	}

	private void OnDestroy()
	{
		EventManager.StopListening("DoColorLerper", DoColorLerper);
	}

}
