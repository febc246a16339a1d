/*
 * Builds a set of stacked sky gradients for every color scheme, shows one scheme as a column of
 * gradient meshes, and blends between schemes as GameVars.distance passes thresholds. Init must
 * run first: it reads the scheme list from ColorSystem and the "skyGradients" JSON resource, fills
 * skyGradients and colorList, draws the starting sky and starts the ColorDistanceChecker
 * coroutine. Every 0.1 seconds the checker picks a colorList entry, sets currentScheme and
 * nextScheme, and starts LerpColors. LerpColors hands ChangeGradients to LD.ValueTo, then commits
 * the scheme to ColorSystem. Update does nothing until hasInit is set, then moves the column with
 * the camera.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class BackgroundGradient : MonoBehaviour
{

    /// <summary>
    /// Assigned in Start, so it is null until this component has started.
    /// </summary>
    public static BackgroundGradient instance;

    public GameObject backgroundGradientPrefab;
    private Transform cameraTransform;
    private Transform _transform;

    public string currentScheme;
    public string nextScheme;
    private Dictionary<string, SkyGradient> skyGradients;
    /// <summary>
    /// Number of layers drawn by DrawSky; used only to compute maxY.
    /// </summary>
    private float layerCount;
    /// <summary>
    /// Local vertical spacing between consecutive layer objects.
    /// </summary>
    private float gap = 1.0f;
    private float yMultiplier = 10;
    /// <summary>
    /// Lowest local y that Update allows for this transform, set by DrawSky.
    /// </summary>
    private float maxY;
    private float overlap = 250;

    /// <summary>
    /// Last t passed to ChangeGradients: 0 at the start of a blend and 1 at its end.
    /// </summary>
    public float percentThroughTransition = 0;

    /// <summary>
    /// One mesh per layer, in layer order. Entry i is blended from gradients[i] of each scheme, so
    /// every scheme needs at least this many gradients.
    /// </summary>
    private List<GradientMesh> gradientMeshList;

    void Start()
    {
        instance = this;
    }

    /// <summary>
    /// Ascending distance thresholds. Each entry names the scheme that applies from its distance up
    /// to the next entry's distance.
    /// </summary>
    private List<ColorDistance> colorList;
    /// <summary>
    /// Index into colorList of the entry currently shown.
    /// </summary>
    private int currentSchemeIndex = 0;
    private int startLevel = 0;

    /// <summary>
    /// Makes the checker's first pass run a transition even when the index it finds equals
    /// currentSchemeIndex.
    /// </summary>
    bool firstLoad = true;
    private bool hasInit = false;
    /// <summary>
    /// Needs Camera.main, SaveData.instance and ColorSystem.Instance to be ready. A second call
    /// throws on Dictionary.Add, because each scheme key would already be present.
    /// </summary>
    public void Init()
    {
        cameraTransform = Camera.main.transform;
        _transform = transform;

        skyGradients = new Dictionary<string, SkyGradient>();

        // Used as an index into colorList, so it must be below the 22 entries added further down.
        startLevel = SaveData.instance.myData.worldNum;

        gradientMeshList = new List<GradientMesh>();

        JSONNode skyGradientsNode = JSON.Parse(((TextAsset)Resources.Load("skyGradients")).text);

        List<string> schemesList = ColorSystem.Instance.GetSchemesList();

        for (int i = 0; i < schemesList.Count; i++)
        {
            string schemeKey = schemesList[i];

            SkyGradient skyGradient = new SkyGradient();
            // Layer 0 for this scheme is a plain two-key gradient: skyBottom at time 0 and skyTop
            // at time 1, fully opaque.
            Gradient startGradient = new Gradient();

            var gradientColorKeyList = new List<GradientColorKey>();

            gradientColorKeyList.Add(new GradientColorKey(ColorSystem.Instance.Get(schemeKey, "skyTop"), 1f));
            gradientColorKeyList.Add(new GradientColorKey(ColorSystem.Instance.Get(schemeKey, "skyBottom"), 0f));

            startGradient.SetKeys(gradientColorKeyList.ToArray(), new GradientAlphaKey[] {
                new GradientAlphaKey(1f, 0f),
                new GradientAlphaKey(1f, 1f),
            });

            skyGradient.gradients.Add(startGradient);

            // Reset for each scheme, so in every scheme only the first color entry of the first
            // JSON gradient is replaced by this scheme's skyTop at time 0.
            bool first = true;

            // Each gradient inside each top-level JSON entry becomes one more layer, in JSON
            // order.
            foreach (KeyValuePair<string, JSONNode> skyGradientClass in skyGradientsNode)
            {
                foreach (KeyValuePair<string, JSONNode> gradientClass in skyGradientClass.Value)
                {
                    Gradient gradient = new Gradient();

                    var gradientColorKeyList2 = new List<GradientColorKey>();

                    foreach (KeyValuePair<string, JSONNode> colorClass in gradientClass.Value)
                    {
                        if (first)
                        {
                            gradientColorKeyList2.Add(new GradientColorKey(ColorSystem.Instance.Get(schemeKey, "skyTop"), 0f));
                            first = false;
                        }
                        else
                        {
                            // These keys take their color and position from the JSON entry,
                            // through ColorSystem.GetColor, rather than from the current scheme.
                            Color c = ColorSystem.Instance.GetColor(colorClass.Value["color"]);

                            float pos = colorClass.Value["pos"];
                            gradientColorKeyList2.Add(new GradientColorKey(c, pos));
                        }
                    }

                    gradient.SetKeys(gradientColorKeyList2.ToArray(), new GradientAlphaKey[] {
                        new GradientAlphaKey(1f, 0f),
                        new GradientAlphaKey(1f, 1f),
                    });

                    skyGradient.gradients.Add(gradient);
                }
            }

            skyGradient.AddEndlessSpace();

            // Dictionary.Add throws if GetSchemesList returns the same key twice.
            skyGradients.Add(schemeKey, skyGradient);
        }

        // The last distance, 100000, also serves as the cycle length in ColorDistanceChecker; the
        // table repeats past it.
        colorList = new List<ColorDistance>();

        colorList.Add(new ColorDistance(0, "default", "Dessert"));
        colorList.Add(new ColorDistance(1500, "rain", "City"));
        colorList.Add(new ColorDistance(3000, "eveningSun", "Hello"));
        colorList.Add(new ColorDistance(4500, "purpleSky", ""));
        colorList.Add(new ColorDistance(6000, "hotDesert", ""));
        colorList.Add(new ColorDistance(7500, "greenSpring", ""));
        colorList.Add(new ColorDistance(9000, "salmonDance", ""));
        colorList.Add(new ColorDistance(11000, "crispMorningBlue", ""));
        colorList.Add(new ColorDistance(13000, "seaGreen", ""));
        colorList.Add(new ColorDistance(15000, "morningMountainPink", ""));
        colorList.Add(new ColorDistance(18000, "fireWatch", ""));
        colorList.Add(new ColorDistance(21000, "default", "Dessert"));
        colorList.Add(new ColorDistance(25000, "rain", "City"));
        colorList.Add(new ColorDistance(29000, "eveningSun", "Hello"));
        colorList.Add(new ColorDistance(34000, "purpleSky", ""));
        colorList.Add(new ColorDistance(40000, "hotDesert", ""));
        colorList.Add(new ColorDistance(46000, "greenSpring", ""));
        colorList.Add(new ColorDistance(52000, "salmonDance", ""));
        colorList.Add(new ColorDistance(60000, "crispMorningBlue", ""));
        colorList.Add(new ColorDistance(70000, "seaGreen", ""));
        colorList.Add(new ColorDistance(80000, "morningMountainPink", ""));
        colorList.Add(new ColorDistance(100000, "fireWatch", ""));

        // Entries before the saved world take its scheme. Example: startLevel 2 gives
        // "eveningSun", entries 0 and 1 become "eveningSun", and that sky shows from distance 0.
        string skyToUse = colorList[startLevel].key;

        for (int i = 0; i < startLevel; i++)
        {
            colorList[i].key = skyToUse;
        }

        // After the rewrite above, entry 0 holds the start level's scheme.
        DrawSky(colorList[0].key);

        currentScheme = colorList[0].key;
        nextScheme = colorList[0].key;

        StartCoroutine(ColorDistanceChecker());
        hasInit = true;
    }

    /// <summary>
    /// Instantiates one child object per gradient of the scheme, placed gap apart. Each call
    /// appends new meshes to gradientMeshList.
    /// </summary>
    public void DrawSky(string _key)
    {
        SkyGradient gradients = skyGradients[_key];

        for (int i = 0; i < gradients.gradients.Count; i++)
        {
            GameObject gradientObject = Instantiate(backgroundGradientPrefab);
            gradientObject.transform.SetParent(transform, false);
            gradientObject.transform.localPosition = new Vector3(0, i * gap, 0);

            GradientMesh gradientMesh = gradientObject.GetComponent<GradientMesh>();

            Gradient startGradient = gradients.gradients[i];

            Gradient gradient = new Gradient();

            GradientColorKey[] gradientColorKeys = new GradientColorKey[startGradient.colorKeys.Length];
            GradientAlphaKey[] gradientAlphaKeys = new GradientAlphaKey[startGradient.alphaKeys.Length];

            for (int j = 0; j < startGradient.colorKeys.Length; j++)
            {
                gradientColorKeys[j].color = Color.red;
                gradientColorKeys[j].time = startGradient.colorKeys[j].time;
            }

            for (int j = 0; j < startGradient.alphaKeys.Length; j++)
            {
                gradientAlphaKeys[j].alpha = startGradient.alphaKeys[j].alpha;
                gradientAlphaKeys[j].time = startGradient.alphaKeys[j].time;
            }

            gradient.SetKeys(gradientColorKeys, gradientAlphaKeys);

            // The mesh gets the scheme's own Gradient object; ChangeColor later replaces it with a
            // fresh one.
            gradientMesh.gradient = gradients.gradients[i];
            gradientMesh.sortingLayer = SortingLayer.NameToID("Sky");
            gradientMesh.Init();
            gradientMeshList.Add(gradientMesh);

            var meshRenderer = gradientObject.GetComponent<MeshRenderer>();
            meshRenderer.sortingLayerID = SortingLayer.NameToID("Sky");
        }

        layerCount = gradients.gradients.Count;
        // Example: 5 layers give maxY = -4000.
        maxY = -((layerCount - 1) * 1000);

    }

    /// <summary>
    /// For each layer, color keys are paired by index and lerped by t, keeping the previous
    /// gradient's key times and alphas. Example: red to blue at t = 0.5 gives (0.5, 0, 0.5). The
    /// next gradient at each layer needs at least as many color keys as the previous one.
    /// </summary>
    void ChangeColor(SkyGradient prevSkyGradient, SkyGradient nextSkyGradient, float t)
    {
        for (int i = 0; i < gradientMeshList.Count; i++)
        {
            Gradient startGradient = prevSkyGradient.gradients[i];
            Gradient endGradient = nextSkyGradient.gradients[i];

            Gradient gradient = new Gradient();

            GradientColorKey[] gradientColorKeys = new GradientColorKey[startGradient.colorKeys.Length];
            GradientAlphaKey[] gradientAlphaKeys = new GradientAlphaKey[startGradient.alphaKeys.Length];

            for (int j = 0; j < startGradient.colorKeys.Length; j++)
            {
                gradientColorKeys[j].color = Color.Lerp(startGradient.colorKeys[j].color, endGradient.colorKeys[j].color, t);
                gradientColorKeys[j].time = startGradient.colorKeys[j].time;
            }

            for (int j = 0; j < startGradient.alphaKeys.Length; j++)
            {
                gradientAlphaKeys[j].alpha = startGradient.alphaKeys[j].alpha;
                gradientAlphaKeys[j].time = startGradient.alphaKeys[j].time;
            }

            gradient.SetKeys(gradientColorKeys, gradientAlphaKeys);

            gradientMeshList[i].gradient = gradient;
            // Init is called again so the mesh picks up the newly built gradient.
            gradientMeshList[i].Init();
        }
    }


    private IEnumerator Test()
    {
        while (true)
        {
            yield return new WaitForSeconds(3);
            GameVars.distance += 500;
        }
    }

    /// <summary>
    /// Update callback for the value range passed in LerpColors.
    /// </summary>
    private void ChangeGradients(float t)
    {
        percentThroughTransition = t;
        ChangeColor(skyGradients[currentScheme], skyGradients[nextScheme], t);
    }

    private IEnumerator LerpColors()
    {
        float time = 1.0f;

        LD.ValueTo(ChangeGradients, iTween.Hash("time", time, "from", 0f, "to", 1.0f, "onupdate", "ChangeGradients"));

        // Waits the same one second given as "time" before committing, so ColorSystem switches
        // scheme only after the blend period.
        yield return new WaitForSeconds(time);

        currentScheme = nextScheme;

        ColorSystem.Instance.SetScheme(currentScheme);
    }

    /// <summary>
    /// Each pass wraps the distance into one cycle and finds the last entry whose threshold is at
    /// or below it.
    /// </summary>
    private IEnumerator ColorDistanceChecker()
    {
        yield return new WaitForSeconds(0.1f);

        while (true)
        {

            yield return new WaitForSeconds(0.1f);

            float d = GameVars.distance;

            // check distance, change build colors when reach new start point
            int index = 0;

            int levelCount = 0;

            int max = (int)colorList[colorList.Count - 1].distance;

            // Example: d = 230000 and max = 100000 give d = 30000 and levelCount = 2.
            while (d > max)
            {
                d -= max;
                levelCount++;
            }

            // With d = 30000, the first threshold above it is 34000 at i = 14, so index = 13. If d
            // equals 100000 exactly, no threshold is above it and index stays 0.
            for (int i = 1; i < colorList.Count; i++)
            {
                if (d < colorList[i].distance)
                {
                    index = i - 1;

                    break;
                }
            }

            if (index == currentSchemeIndex && !firstLoad)
            {
                continue;
            }

            firstLoad = false;

            // The blend starts from the entry shown until now.
            currentScheme = colorList[currentSchemeIndex].key;
            nextScheme = colorList[index].key;

            StartCoroutine(LerpColors());


            currentSchemeIndex = index;
            EventManager.TriggerEvent("DoColorLerper");

            // Example: index 13 with levelCount 0 gives 13. In later cycles, 21 per cycle is
            // subtracted.
            int unlockworldNum = index;
            if (levelCount > 0)
            {
                unlockworldNum -= (colorList.Count - 1) * levelCount;
            }

            // The saved world number only increases. The save and the "NewWorldUnlocked" event
            // happen only then.
            if (unlockworldNum > SaveData.instance.myData.worldNum)
            {
                SaveData.instance.myData.worldNum = unlockworldNum;

                SaveData.instance.Save();
                EventManager.TriggerEvent("NewWorldUnlocked");

                string worldText = colorList[index].name;

                if (levelCount > 0)
                {
                    worldText += " " + (levelCount + 1);
                }
            }


        }

    }

    void Update()
    {
        if (!hasInit)
            return;

        // Example: camera y = 50 gives -500, which is then held between maxY and 0. Any negative
        // camera y clamps to 0.
        float y = -cameraTransform.localPosition.y * yMultiplier;
        y = Mathf.Clamp(y, maxY, 0);

        _transform.localPosition = new Vector3(0, y, 1000);
    }

}

/// <summary>
/// Plain data holder with no behavior of its own.
/// </summary>
public class BackgroundLayer
{
    public string name;
    public int layer;
    public RepeatingLayer repeatingLayer;
    public List<FloorObject> objects;

    public List<SpriteRenderer> layer1Sprites;
    public List<SpriteRenderer> layer2Sprites;

}
