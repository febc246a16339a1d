/*
 * Draws blood splats by spawning sprite masks over two full-screen tinted sprites, so the blood
 * colour shows only where a mask sits. Start loads four mask prefabs and builds a front canvas on
 * the "Splats" sorting layer and a back canvas on "SplatsBack". Each DoSplat call may spawn a
 * rotated mask prefab, may also spawn a drip from the "Splatter" prefab, and always plays one of
 * three splat sounds. A mask's random id picks the layer, and so which canvas it reveals.
 * SetColors tints both canvases and can only take effect after Start has built them.
 */
using Pixelplacement;
using Pixelplacement.TweenSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BloodSplatter : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it stays null until this component's Start has run.
    /// </summary>
    public static BloodSplatter instance;

    //variables
    public Sprite pixelSprite;

    /// <summary>
    /// Filled in Start with the four SplatMask prefabs; MakeSplatter picks one at random.
    /// </summary>
    List<GameObject> splatPrefabs;

    //system
    private Camera cam;
    private Transform _transform;
    SpriteRenderer blood1Sprite;
    /// <summary>
    /// Front canvas tinted by SetColors' first colour; sits on the "Splats" layer that id 1 masks
    /// target.
    /// </summary>
    SpriteRenderer blood2Sprite; // back blood

    // Start is called before the first frame update
    void Start()
    {
        cam = Camera.main;
        _transform = transform;
        // Set before MakeCanvas runs, though MakeCanvas itself needs only _transform and
        // pixelSprite.
        instance = this;
        splatPrefabs = new List<GameObject>();
        splatPrefabs.Add(Resources.Load<GameObject>("Prefabs/SplatMask1"));
        splatPrefabs.Add(Resources.Load<GameObject>("Prefabs/SplatMask2"));
        splatPrefabs.Add(Resources.Load<GameObject>("Prefabs/SplatMask3"));
        splatPrefabs.Add(Resources.Load<GameObject>("Prefabs/SplatMask4"));
        blood1Sprite = MakeCanvas(1);
        blood2Sprite = MakeCanvas(2);
    }

    IEnumerator Test()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.2f);
            DoSplat(new Vector2(0,0));
        }
    }

    public void DoSplat(Vector3 _pos)
    {
        DoSplat(_pos, 0.1f);
    }

    public void DoSplat(Vector3 _pos, float startOffsetDistance)
    {

        // Every splat is placed around this local point, so z is always 10 and the z/85 scale in
        // MakeSplatter and MakeDrip comes to about 0.118.
        _pos = new Vector3(0, 0, 10);

        // The offset comes from LD.GetPower, given a random 0–360 value and a 1.15–2.5 value, and
        // is shared by the splat and the drip.
        Vector2 startOffset = LD.GetPower(Random.Range(0f, 360f), Random.Range(1.15f, 2.5f));

        // The integer Random.Range(0,4) returns 0–3, so the mask splat appears three times in
        // four.
        if (Random.Range(0,4) !=1)
        { 
            MakeSplatter(_pos + (Vector3)startOffset);
        }

        // Half the time a drip is added, offset again from the splat point.
        if (Random.Range(0, 2) == 1)
        {
            Vector2 randOffset = LD.GetPower(Random.Range(0f, 360f), Random.Range(0f, 5f));
            MakeDrip(_pos + (Vector3)randOffset + (Vector3)startOffset);
        }
        // The integer upper bound is exclusive, so the clip is "splat01", "splat02" or "splat03".
        AudioManager.instance.Play("splat0"+ Random.Range(1, 4));
    }

    void MakeDrip(Vector3 pos)
    {
        float size = Random.Range(1f, 2f);
        int id = LD.FlipACoin() ? 1 : 2;
        GameObject g = Instantiate(Resources.Load<GameObject>("Prefabs/Splatter"));
        g.transform.SetParent(_transform);
        g.transform.localPosition = pos;
        Splatter splat = g.GetComponent<Splatter>();
        float scale = (g.transform.localPosition.z / 85);
        // Example: size 1.5 with z 10 gives 1.5 × 0.118 × 0.5 ≈ 0.088 passed to Splatter.Init.
        splat.Init(id, (size * scale)*0.5f);
    }

    void MakeSplatter(Vector3 pos)
    {
        float size = Random.Range(1f, 6f);
        int id = LD.FlipACoin() ? 1 : 2;
        GameObject g = Instantiate(splatPrefabs[Random.Range(0, splatPrefabs.Count)]);
        g.transform.SetParent(_transform);
        g.transform.localPosition = pos;
        g.transform.localEulerAngles = new Vector3(0, 0, Random.Range(0f, 360f));
        float scale = (g.transform.localPosition.z / 85);
        // Example: size 4 at z 10 gives a uniform scale of 4 × 0.118 × 0.5 ≈ 0.235.
        g.transform.localScale = Vector3.one * size * scale * 0.5f;
        SpriteMask splat = g.GetComponent<SpriteMask>();
        // Id 1 targets the front canvas's layer and id 2 the back one, so the mask reveals only
        // that canvas.
        string layerName = id == 1 ? "Splats" : "SplatsBack";
        splat.backSortingLayerID = SortingLayer.NameToID(layerName);
        splat.backSortingOrder = 0;
        splat.frontSortingLayerID = SortingLayer.NameToID(layerName);
        splat.frontSortingOrder = 1;
    }

    /// <summary>
    /// The sprite is scaled 10×10 and shows only inside masks (VisibleInsideMask), so it stays
    /// invisible until a splat mask overlaps it.
    /// </summary>
    SpriteRenderer MakeCanvas(int _num)
    {
        GameObject obj = new GameObject();
        obj.name = "Blood"+ _num;
        SpriteRenderer render = obj.AddComponent<SpriteRenderer>();
        render.sortingLayerName = _num == 1 ? "Splats" : "SplatsBack";
        render.sortingOrder = 0;
        render.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
        render.sprite = pixelSprite;
        obj.transform.SetParent(_transform);
        obj.transform.localPosition = new Vector3(0,0,0+5);
        obj.transform.localScale = new Vector3(10, 10, 0);
        return render;
    }

    /// <summary>
    /// Alpha is forced to 0.25 whatever the caller passes, so overlapping splats do not turn the
    /// canvas opaque.
    /// </summary>
    public void SetColors(Color _c1, Color _c2)
    {
        _c1.a = 0.25f;
        _c2.a = 0.25f;
        blood1Sprite.color = _c1;
        blood2Sprite.color = _c2;
    }
}
