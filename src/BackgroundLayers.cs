/*
 * Builds scrolling background decorations for five scenes on every floor layer. It shows only the
 * scenes tied to the current and next colour schemes and cross-fades their tints. Start fills a
 * table of floor objects by layer and scene. ProcessLayers then centres each list and sets its
 * tile width, and MakeLayers instantiates every object three times, so each tile has a copy to its
 * left and right. DoColorLerper runs at start and on each "DoColorLerper" event: it switches the
 * active scenes through SetScene and tweens UpdateLayerColors from 0 to 1. CheckLayerPositions
 * loops for the object's lifetime and shifts a tile set by one width whenever the camera drifts
 * too far from it.
 */
using Pixelplacement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BackgroundLayers : MonoBehaviour {

    /// <summary>
    /// Extra spacing added to every tile width in ProcessLayers after being multiplied by the first
    /// object's scale.x; at scale 5 it adds 50.
    /// </summary>
    private float xPadding = 10;
    /// <summary>
    /// Vertical offset for every decoration sprite; MakeFloorObject adds half the Layer01 sprite
    /// height on top of it.
    /// </summary>
    private float yPadding = -0.05f;

    private Transform _transform;
    private Transform _cameraTransform;

    /// <summary>
    /// Maps a scene name to the container made for that scene under each layer, in layer order, so
    /// a scene can be switched on or off on all layers at once.
    /// </summary>
    Dictionary<string, List<GameObject>> layerParents;
    /// <summary>
    /// Maps a colour scheme name to the scene whose decorations it shows; several schemes share one
    /// scene.
    /// </summary>
    Dictionary<string, string> schemeIndex;

    /// <summary>
    /// Indexed first by layer, then by scene name; each entry holds that layer's floor objects, its
    /// three tile transforms and the sprites tinted by the colour fade.
    /// </summary>
    List<Dictionary<string, BackgroundLayer>> data;
    /// <summary>
    /// One tile set per layer and scene, polled by CheckLayerPositions.
    /// </summary>
    List<RepeatingLayer> repeatingLayers;

    /// <summary>
    /// Each scene name here also forms the prefab path prefix in MakeFloorObject, so matching
    /// prefabs must exist under BackgroundLayerObjects.
    /// </summary>
    List<string> sceneNames;

    /// <summary>
    /// When true, SetScene returns at once and UpdateLayerColors never hides the outgoing scene;
    /// nothing in this class sets it.
    /// </summary>
    bool showAll = false;
    /// <summary>
    /// Scene names resolved on the last DoColorLerper call; UpdateLayerColors uses both as keys
    /// into data.
    /// </summary>
    string currentScene;
    string nextScene;

    List<Color> layer1ColorsActive;
    /// <summary>
    /// Per-layer colours indexed by layer: the layer1 lists tint the Layer01 sprites with groundTop
    /// colours, the layer2 lists tint the Layer02 sprites with hillDarkSide colours.
    /// </summary>
    List<Color> layer1ColorsCurrent;
    List<Color> layer1ColorsNext;
    List<Color> layer2ColorsActive;
    List<Color> layer2ColorsCurrent;
    List<Color> layer2ColorsNext;

    /// <summary>
    /// Comes from GameSettings; the hard-coded entries below write data[0] to data[2], so fewer
    /// than three z positions puts them out of range.
    /// </summary>
    int layerCount;

    /// <summary>
    /// Forces SetScene on the first DoColorLerper call even when current and next map to the same
    /// scene, so the unused scenes get switched off.
    /// </summary>
    bool firstLoad = true;

    /// <summary>
    /// Field initialisers read BackgroundGradient.instance when the component is created, so it
    /// must exist by then; DoColorLerper reloads both values.
    /// </summary>
    string currentColorScheme = BackgroundGradient.instance.currentScheme;
    string nextColorScheme = BackgroundGradient.instance.nextScheme;

    void Start()
    {
        _transform = transform;
        // Camera.main must exist at Start, since CheckLayerPositions reads this transform's x on
        // every tick.
        _cameraTransform = Camera.main.transform;

        layer1ColorsActive = new List<Color>();
        layer1ColorsCurrent = new List<Color>();
        layer1ColorsNext = new List<Color>();
        layer2ColorsActive = new List<Color>();
        layer2ColorsCurrent = new List<Color>();
        layer2ColorsNext = new List<Color>();

        layerParents = new Dictionary<string, List<GameObject>>();
        repeatingLayers = new List<RepeatingLayer>();

        sceneNames = new List<string>() { "canyon", "city", "dunes", "grass", "hills" };
        // Every scene gets an empty parent list here so the layer loop below can append one
        // container per layer.
        for (int s = 0; s < sceneNames.Count; s++)  {
            layerParents.Add(sceneNames[s], new List<GameObject>());
        }

        // The different colour schemes that use the background decorations
        schemeIndex = new Dictionary<string, string>();
        schemeIndex.Add("default", "hills");
        schemeIndex.Add("eveningSun", "grass");
        schemeIndex.Add("city", "canyon");
        schemeIndex.Add("purpleSky", "dunes");
        schemeIndex.Add("hotDesert", "hills");
        schemeIndex.Add("greenSpring", "city");
        schemeIndex.Add("salmonDance", "city");
        schemeIndex.Add("crispMorningBlue", "city");
        schemeIndex.Add("seaGreen", "city");
        schemeIndex.Add("morningMountainPink", "dunes");
        schemeIndex.Add("fireWatch", "city");
        schemeIndex.Add("rain", "city");

        data = new List<Dictionary<string, BackgroundLayer>>();

        // Get the number of layers from the game settings for flexibility
        layerCount = GameSettings.instance.floorLayerZPositions.Count;
        // For each layer, builds a "Layer n" object at its configured z. Under it goes one
        // container per scene, holding mid, left and right tile roots at local zero until
        // MakeLayers moves left and right apart.
        for (int l = 0; l < layerCount; l++)
        {
            // Default colors for the layers
            layer1ColorsActive.Add(Color.white);
            layer1ColorsCurrent.Add(Color.white);
            layer1ColorsNext.Add(Color.white);
            layer2ColorsActive.Add(Color.white);
            layer2ColorsCurrent.Add(Color.white);
            layer2ColorsNext.Add(Color.white);

            data.Add(new Dictionary<string, BackgroundLayer>());

            GameObject layerGo = new GameObject();
            layerGo.name = "Layer " + (l + 1);
            layerGo.transform.SetParent(_transform);
            layerGo.transform.localPosition = new Vector3(0, 0, GameSettings.instance.floorLayerZPositions[l]);

            for (int s = 0; s < sceneNames.Count; s++)  {
                GameObject sceneGo = new GameObject();
                sceneGo.name = sceneNames[s];
                sceneGo.transform.SetParent(layerGo.transform);
                sceneGo.transform.localPosition = Vector2.zero;
                // Collects this layer's scene container so SetScene and UpdateLayerColors can
                // toggle the scene on every layer together.
                layerParents[sceneNames[s]].Add(sceneGo);

                GameObject mainGO = new GameObject();
                mainGO.name = "mid";
                mainGO.transform.SetParent(sceneGo.transform);
                mainGO.transform.localPosition = Vector2.zero;

                GameObject leftGO = new GameObject();
                leftGO.name = "left";
                leftGO.transform.SetParent(sceneGo.transform);
                leftGO.transform.localPosition = Vector2.zero;

                GameObject rightGO = new GameObject();
                rightGO.name = "right";
                rightGO.transform.SetParent(sceneGo.transform);
                rightGO.transform.localPosition = Vector2.zero;

                // Each layer and scene pair gets its own BackgroundLayer, with the mid, left and
                // right roots as its repeating tiles; its empty lists are filled later by the
                // table below and by MakeFloorObject.
                BackgroundLayer bl = new BackgroundLayer();
                bl.name = sceneNames[s];
                bl.layer = l;
                bl.repeatingLayer = new RepeatingLayer();
                bl.repeatingLayer._transform = mainGO.transform;
                bl.repeatingLayer._leftTransform = leftGO.transform;
                bl.repeatingLayer._rightTransform = rightGO.transform;
                bl.objects = new List<FloorObject>();
                bl.layer1Sprites = new List<SpriteRenderer>();
                bl.layer2Sprites = new List<SpriteRenderer>();
                repeatingLayers.Add(bl.repeatingLayer);

                data[l].Add(sceneNames[s], bl);
            }
        }
        /*  
         *  ----------------------------------------------- HIGHER DATA VALUE MEANS IT WILL BE BIGGER!!! ---------------------------------------------------------
         */

        // -----------------   CANYON    -----------------   C
        // FLOOR OBJECT LAYER 01
        data[0]["canyon"].objects.Add(new FloorObject(1, new Vector2(5f, 5f), 0));
        data[0]["canyon"].objects.Add(new FloorObject(2, new Vector2(5f, 5f), 10));
        data[0]["canyon"].objects.Add(new FloorObject(3, new Vector2(5f, 5f), 20));
        data[0]["canyon"].objects.Add(new FloorObject(4, new Vector2(5f, 5f), 30));
        data[0]["canyon"].objects.Add(new FloorObject(5, new Vector2(5f, 5f), 40));
        // FLOOR OBJECT LAYER 02
        data[1]["canyon"].objects.Add(new FloorObject(1, new Vector2(20f, 20f), 0));
        data[1]["canyon"].objects.Add(new FloorObject(2, new Vector2(20f, 20f), 15));
        data[1]["canyon"].objects.Add(new FloorObject(3, new Vector2(20f, 20f), 25));
        data[1]["canyon"].objects.Add(new FloorObject(4, new Vector2(20f, 20f), 35));
        data[1]["canyon"].objects.Add(new FloorObject(5, new Vector2(20f, 20f), 45));
        // FLOOR OBJECT LAYER 03
        data[2]["canyon"].objects.Add(new FloorObject(1, new Vector2(40f, 60f), 0));
        data[2]["canyon"].objects.Add(new FloorObject(2, new Vector2(40f, 60f), 10));
        data[2]["canyon"].objects.Add(new FloorObject(3, new Vector2(40f, 60f), 20));
        data[2]["canyon"].objects.Add(new FloorObject(4, new Vector2(40f, 60f), 30));
        data[2]["canyon"].objects.Add(new FloorObject(5, new Vector2(40f, 60f), 40));
        // The third layer's lists reuse sprite numbers after 5, so one prefab can appear several
        // times in a tile.
        data[2]["canyon"].objects.Add(new FloorObject(3, new Vector2(40f, 60f), 50));
        data[2]["canyon"].objects.Add(new FloorObject(2, new Vector2(40f, 60f), 60));
        data[2]["canyon"].objects.Add(new FloorObject(4, new Vector2(40f, 60f), 70));


        // -----------------   CITY    -----------------   C
        // FLOOR OBJECT LAYER 01
        data[0]["city"].objects.Add(new FloorObject(1, new Vector2(10f, 10f), 0));
        data[0]["city"].objects.Add(new FloorObject(2, new Vector2(10f, 10f), 4));
        data[0]["city"].objects.Add(new FloorObject(3, new Vector2(10f, 10f), 8));
        data[0]["city"].objects.Add(new FloorObject(4, new Vector2(10f, 10f), 12));
        data[0]["city"].objects.Add(new FloorObject(5, new Vector2(10f, 10f), 15));
        // FLOOR OBJECT LAYER 02
        data[1]["city"].objects.Add(new FloorObject(1, new Vector2(30f, 40f), 0));
        data[1]["city"].objects.Add(new FloorObject(2, new Vector2(30f, 40f), 8));
        data[1]["city"].objects.Add(new FloorObject(3, new Vector2(30f, 40f), 12));
        data[1]["city"].objects.Add(new FloorObject(4, new Vector2(30f, 40f), 15));
        data[1]["city"].objects.Add(new FloorObject(5, new Vector2(30f, 40f), 20));
        // FLOOR OBJECT LAYER 03
        data[2]["city"].objects.Add(new FloorObject(1, new Vector2(50f, 100f), 0));
        data[2]["city"].objects.Add(new FloorObject(2, new Vector2(50f, 100f), 10));
        data[2]["city"].objects.Add(new FloorObject(3, new Vector2(50f, 100f), 20));
        data[2]["city"].objects.Add(new FloorObject(4, new Vector2(50f, 100f), 30));
        data[2]["city"].objects.Add(new FloorObject(5, new Vector2(50f, 100f), 40));
        data[2]["city"].objects.Add(new FloorObject(3, new Vector2(50f, 100f), 50));
        data[2]["city"].objects.Add(new FloorObject(2, new Vector2(50f, 100f), 60));
        data[2]["city"].objects.Add(new FloorObject(4, new Vector2(50f, 100f), 70));

        // -----------------   DUNES   -----------------   D
        // FLOOR OBJECT LAYER 01
        data[0]["dunes"].objects.Add(new FloorObject(1, new Vector2(5f, 5f), 0));
        data[0]["dunes"].objects.Add(new FloorObject(2, new Vector2(5f, 5f), 10));
        data[0]["dunes"].objects.Add(new FloorObject(3, new Vector2(5f, 5f), 20));
        data[0]["dunes"].objects.Add(new FloorObject(4, new Vector2(5f, 5f), 30));
        data[0]["dunes"].objects.Add(new FloorObject(5, new Vector2(5f, 5f), 40));
        // FLOOR OBJECT LAYER 02
        data[1]["dunes"].objects.Add(new FloorObject(1, new Vector2(20f, 20f), 0));
        data[1]["dunes"].objects.Add(new FloorObject(2, new Vector2(20f, 20f), 15));
        data[1]["dunes"].objects.Add(new FloorObject(3, new Vector2(20f, 20f), 25));
        data[1]["dunes"].objects.Add(new FloorObject(4, new Vector2(20f, 20f), 35));
        data[1]["dunes"].objects.Add(new FloorObject(5, new Vector2(20f, 20f), 45));
        // FLOOR OBJECT LAYER 03
        data[2]["dunes"].objects.Add(new FloorObject(1, new Vector2(60f, 60f), 0));
        data[2]["dunes"].objects.Add(new FloorObject(2, new Vector2(60f, 60f), 10));
        data[2]["dunes"].objects.Add(new FloorObject(3, new Vector2(60f, 60f), 20));
        data[2]["dunes"].objects.Add(new FloorObject(4, new Vector2(60f, 60f), 30));
        data[2]["dunes"].objects.Add(new FloorObject(5, new Vector2(60f, 60f), 40));
        data[2]["dunes"].objects.Add(new FloorObject(3, new Vector2(60f, 60f), 50));
        data[2]["dunes"].objects.Add(new FloorObject(2, new Vector2(60f, 60f), 60));
        data[2]["dunes"].objects.Add(new FloorObject(4, new Vector2(60f, 60f), 70));

        // -----------------   GRASS   -----------------   G
        // FLOOR OBJECT LAYER 01
        data[0]["grass"].objects.Add(new FloorObject(1, new Vector2(10f, 10f), 0));
        data[0]["grass"].objects.Add(new FloorObject(2, new Vector2(10f, 10f), 5));
        data[0]["grass"].objects.Add(new FloorObject(3, new Vector2(10f, 10f), 10));
        data[0]["grass"].objects.Add(new FloorObject(4, new Vector2(10f, 10f), 20));
        data[0]["grass"].objects.Add(new FloorObject(5, new Vector2(10f, 10f), 30));
        // FLOOR OBJECT LAYER 02
        data[1]["grass"].objects.Add(new FloorObject(1, new Vector2(30f, 30f), 0));
        data[1]["grass"].objects.Add(new FloorObject(2, new Vector2(30f, 30f), 5));
        data[1]["grass"].objects.Add(new FloorObject(3, new Vector2(30f, 30f), 10));
        data[1]["grass"].objects.Add(new FloorObject(4, new Vector2(30f, 30f), 20));
        data[1]["grass"].objects.Add(new FloorObject(5, new Vector2(30f, 30f), 30));
        // FLOOR OBJECT LAYER 03
        data[2]["grass"].objects.Add(new FloorObject(1, new Vector2(60f, 60f), 0));
        data[2]["grass"].objects.Add(new FloorObject(2, new Vector2(60f, 60f), 5));
        data[2]["grass"].objects.Add(new FloorObject(3, new Vector2(60f, 60f), 10));
        data[2]["grass"].objects.Add(new FloorObject(4, new Vector2(60f, 60f), 20));
        data[2]["grass"].objects.Add(new FloorObject(5, new Vector2(60f, 60f), 30));
        data[2]["grass"].objects.Add(new FloorObject(3, new Vector2(60f, 60f), 40));
        data[2]["grass"].objects.Add(new FloorObject(2, new Vector2(60f, 60f), 50));
        data[2]["grass"].objects.Add(new FloorObject(4, new Vector2(60f, 60f), 60));

        // -----------------   HILLS   -----------------   H
        // FLOOR OBJECT LAYER 01
        data[0]["hills"].objects.Add(new FloorObject(1, new Vector2(5f, 5f), 0));
        data[0]["hills"].objects.Add(new FloorObject(2, new Vector2(5f, 5f), 5));
        data[0]["hills"].objects.Add(new FloorObject(3, new Vector2(5f, 5f), 10));
        data[0]["hills"].objects.Add(new FloorObject(4, new Vector2(5f, 5f), 20));
        data[0]["hills"].objects.Add(new FloorObject(5, new Vector2(5f, 5f), 30));
        // FLOOR OBJECT LAYER 02
        data[1]["hills"].objects.Add(new FloorObject(1, new Vector2(25f, 25f), 0));
        data[1]["hills"].objects.Add(new FloorObject(2, new Vector2(25f, 25f), 4));
        data[1]["hills"].objects.Add(new FloorObject(3, new Vector2(25f, 25f), 5));
        data[1]["hills"].objects.Add(new FloorObject(4, new Vector2(25f, 25f), 10));
        data[1]["hills"].objects.Add(new FloorObject(5, new Vector2(25f, 25f), 20));
        // FLOOR OBJECT LAYER 03
        data[2]["hills"].objects.Add(new FloorObject(1, new Vector2(60f, 100), 0));
        data[2]["hills"].objects.Add(new FloorObject(2, new Vector2(60f, 100), 3));
        data[2]["hills"].objects.Add(new FloorObject(3, new Vector2(60f, 100), 5));
        data[2]["hills"].objects.Add(new FloorObject(4, new Vector2(60f, 100), 10));
        data[2]["hills"].objects.Add(new FloorObject(5, new Vector2(60f, 100), 15));
        data[2]["hills"].objects.Add(new FloorObject(3, new Vector2(60f, 100), 20));
        data[2]["hills"].objects.Add(new FloorObject(2, new Vector2(60f, 100), 25));
        data[2]["hills"].objects.Add(new FloorObject(4, new Vector2(60f, 100), 30));

        // ProcessLayers must run before MakeLayers: it shifts every x to centre the tile and sets
        // myWidth, and MakeLayers uses both to place objects and offset the side tiles.
        ProcessLayers();
        MakeLayers();

        // Starts the wrap-around check that runs for the object's lifetime.
        StartCoroutine(CheckLayerPositions());

        // Later scheme changes arrive through this event.
        EventManager.StartListening("DoColorLerper", DoColorLerper);

        // Set the correct layers and colors to start
        DoColorLerper();
    }

    /// <summary>
    /// Maps the current and next schemes to scenes, switches the visible scenes when the mapping
    /// changes, loads the per-layer colours and starts a half-second fade between them. For
    /// example, "default" to "hotDesert" maps both to "hills", so after the first load SetScene is
    /// skipped and only the colours fade.
    /// </summary>
    void DoColorLerper()
    {
        currentColorScheme = BackgroundGradient.instance.currentScheme;
        nextColorScheme = BackgroundGradient.instance.nextScheme;

        // A scheme missing from schemeIndex leaves its scene name empty.
        string setCurrent = "";
        string setNext = "";

        // only single out for pre-determined schemes
        if (schemeIndex.ContainsKey(currentColorScheme))
        {
            setCurrent = schemeIndex[currentColorScheme];
        }
        if (schemeIndex.ContainsKey(nextColorScheme))
        {
            setNext = schemeIndex[nextColorScheme];
        }

        if (setCurrent != setNext || firstLoad)
        {
            // Chekc if it's the first load
            if (firstLoad)
            {
                firstLoad = false;
            }

            // SetScene receives the new names before currentScene and nextScene are updated below.
            SetScene(setCurrent, setNext);
        }

        currentScene = setCurrent;
        nextScene = setNext;

        // Get the color info from the color system
        for (int l = 0; l < layerCount; l++)
        {
            // Colour keys get no suffix for layer 0 or any layer past 2, "Layer02" for layer 1 and
            // "Layer03" for layer 2; layer 1 therefore asks for "groundTopLayer02".
            string layerNum = "";
            if (l == 1)
            {
                layerNum = "Layer02";
            }
            else if (l == 2)
            {
                layerNum = "Layer03";
            }
            
            layer1ColorsCurrent[l] = ColorSystem.Instance.Get(currentColorScheme, "groundTop" + layerNum);
            layer2ColorsCurrent[l] = ColorSystem.Instance.Get(currentColorScheme, "hillDarkSide" + layerNum);
            layer1ColorsNext[l] = ColorSystem.Instance.Get(nextColorScheme, "groundTop" + layerNum);
            layer2ColorsNext[l] = ColorSystem.Instance.Get(nextColorScheme, "hillDarkSide" + layerNum);
        }

        // Tween the lerp value
        Tween.Value(0, 1f, UpdateLayerColors, 0.5f, 0f);
        // Applies t = 0 at once, so the current colours show at full alpha and the next ones fully
        // transparent before the tween's first update.
        UpdateLayerColors(0);
    }

    /// <summary>
    /// Cross-fades by alpha only: the current scene's sprites keep their colour with alpha 1 - _t,
    /// and the next scene's sprites take theirs with alpha _t. At _t = 0.25 the current sprites sit
    /// at alpha 0.75 and the next at 0.25.
    /// </summary>
    void UpdateLayerColors(float _t)
    {
        List<Color> layer1NextActive = new List<Color>();
        List<Color> layer2NextActive = new List<Color>();

        List<Color> layer1CurrentActive = new List<Color>();
        List<Color> layer2CurrentActive = new List<Color>();

        float light = _t;
        float dark = 1f - _t;

        for (int l = 0; l < layerCount; l++)
        {
            Color source1 = layer1ColorsCurrent[l];
            Color source2 = layer2ColorsCurrent[l];
            Color nextTarget1 = layer1ColorsNext[l];
            Color nextTarget2 = layer2ColorsNext[l];

            nextTarget1.a = light;
            nextTarget2.a = light;

            source1.a = dark;
            source2.a = dark;

            layer1NextActive.Add(nextTarget1);
            layer2NextActive.Add(nextTarget2);

            layer1CurrentActive.Add(source1);
            layer2CurrentActive.Add(source2);

            // Current 

            for (int s = 0; s < data[l][currentScene].layer1Sprites.Count; s++)
            {
                data[l][currentScene].layer1Sprites[s].color = layer1CurrentActive[l];
            }
            for (int s = 0; s < data[l][currentScene].layer2Sprites.Count; s++)
            {
                data[l][currentScene].layer2Sprites[s].color = layer2CurrentActive[l];
            }

            // Next

            for (int s = 0; s < data[l][nextScene].layer1Sprites.Count; s++)
            {
                data[l][nextScene].layer1Sprites[s].color = layer1NextActive[l];
            }
            for (int s = 0; s < data[l][nextScene].layer2Sprites.Count; s++)
            {
                data[l][nextScene].layer2Sprites[s].color = layer2NextActive[l];
            }
        }

        // Once the fade reaches 1 and the scene really changed, the outgoing scene's containers
        // are deactivated on every layer while the next scene stays on.
        if (_t == 1 && currentScene != nextScene && !showAll)
        {
            // TURN OFF
            foreach (KeyValuePair<string, List<GameObject>> layerParent in layerParents)
            {
                if (layerParent.Key == currentScene)
                {
                    for (int i = 0; i < layerParent.Value.Count; i++)
                    {
                        layerParent.Value[i].SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Activates the containers of _previous and _next on every layer and deactivates all others,
    /// then reloads the per-layer colours. The colours come from currentColorScheme and
    /// nextColorScheme rather than the arguments, so those fields must be set first.
    /// </summary>
    void SetScene(string _previous, string _next, bool instant = false)
    {
        if (showAll) return;

        foreach (KeyValuePair<string, List<GameObject>> layerParent in layerParents)
        {
            bool turnOn = showAll || (layerParent.Key == _previous || layerParent.Key == _next);
            for (int l = 0; l < layerParent.Value.Count; l++)
            {
                layerParent.Value[l].SetActive(turnOn);
            }
        }

        // Set the colors for both Layer 1 and Layer 2
        for (int l = 0; l < layerCount; l++)
        {
            string layerNum = "";
            if (l == 1)
            {
                layerNum = "Layer02";
            }
            else if (l == 2)
            {
                layerNum = "Layer03";
            }

            layer1ColorsCurrent[l] = ColorSystem.Instance.Get(currentColorScheme, "groundTop" + layerNum);
            layer2ColorsCurrent[l] = ColorSystem.Instance.Get(currentColorScheme, "hillDarkSide" + layerNum);
            layer1ColorsNext[l] = ColorSystem.Instance.Get(nextColorScheme, "groundTop" + layerNum);
            layer2ColorsNext[l] = ColorSystem.Instance.Get(nextColorScheme, "hillDarkSide" + layerNum);
        }
    }

    /// <summary>
    /// Centres each object list around its tile origin and stores the tile width. With x values 0
    /// to 40 at scale 5: firstX is 0, lastSpawnX 40, lastX 200, widthPoints 40 and width 200 + 10 ×
    /// 5 = 250. Every x then drops by 20 to run from -20 to 20, which MakeFloorObject scales to
    /// -100 to 100.
    /// </summary>
    void ProcessLayers()
    {
        for (int i = 0; i < data.Count; i++)
        {
            foreach (KeyValuePair<string, BackgroundLayer> o in data[i])
            {
                // Empty lists are skipped.
                if (o.Value.objects.Count > 0)
                {
                    // Move the starting object to the centre of the layer and reposition all following objects accordingly
                    float firstX = o.Value.objects[0].x * o.Value.objects[0].scale.x;
                    float lastSpawnX = o.Value.objects[o.Value.objects.Count - 1].x;
                    float lastX = lastSpawnX * o.Value.objects[o.Value.objects.Count - 1].scale.x;
                    // widthPoints subtracts the scaled firstX from the unscaled lastSpawnX; with a
                    // first x of 0, as in the example, it is just the last x.
                    float widthPoints = lastSpawnX - firstX;
                    float width = lastX - firstX + xPadding * o.Value.objects[0].scale.x;

                    o.Value.repeatingLayer.myWidth = width;
                    for (int j = 0; j < o.Value.objects.Count; j++)
                    {
                        o.Value.objects[j].x = o.Value.objects[j].x - (widthPoints * 0.5f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Instantiates each object into the mid, left and right roots, then translates the left and
    /// right roots one tile width outward, so three identical tiles sit side by side.
    /// </summary>
    void MakeLayers()
    {
        for (int i = 0; i < data.Count; i++)
        {
            foreach (KeyValuePair<string, BackgroundLayer> o in data[i])
            {
                for (int j = 0; j < o.Value.objects.Count; j++)
                {
                    // Create layer object for each parent
                    MakeFloorObject(o.Value.repeatingLayer._transform, i, o.Value.name, o.Value.objects[j], o.Value);
                    MakeFloorObject(o.Value.repeatingLayer._leftTransform, i, o.Value.name, o.Value.objects[j], o.Value);
                    MakeFloorObject(o.Value.repeatingLayer._rightTransform, i, o.Value.name, o.Value.objects[j], o.Value);
                }

                o.Value.repeatingLayer._leftTransform.Translate(new Vector2(-o.Value.repeatingLayer.myWidth, 0));
                o.Value.repeatingLayer._rightTransform.Translate(new Vector2(o.Value.repeatingLayer.myWidth, 0));
            }
        }

    }

    /// <summary>
    /// Builds one decoration: an empty holder at x times scale.x with the object's scale,
    /// containing the scene's Layer01 and Layer02 prefabs, and registers both sprites with
    /// _layerData for tinting. For canyon sprite 3 the path is
    /// "BackgroundLayerObjects/canyon03Layer01"; the literal "0" assumes single-digit sprite
    /// numbers.
    /// </summary>
    GameObject MakeFloorObject(Transform _parent, int _layer, string _name, FloorObject _data, BackgroundLayer _layerData) {
        // Create parent object that will contain the layer 01 and 02 pieces
        GameObject go = new GameObject();
        go.name = _name + _data.spriteNum;

        go.transform.SetParent(_parent);
        go.transform.localPosition = new Vector2(_data.x * _data.scale.x, 0);
        go.transform.localScale = _data.scale;

        // Resources.Load returns null for a missing prefab and Instantiate then throws, so every
        // scene and sprite number listed in Start needs both prefabs.
        GameObject layer01 = Instantiate(Resources.Load<GameObject>("BackgroundLayerObjects/" + _name + "0" + _data.spriteNum + "Layer01"));
        layer01.transform.SetParent(go.transform);
        layer01.transform.localScale = Vector2.one;

        SpriteRenderer sr1 = layer01.GetComponent<SpriteRenderer>();
        sr1.sortingLayerID = SortingLayer.NameToID("BackgroundLayers");
        // Sorting orders step by two per layer: layer 0 uses -1 and 0, layer 2 uses -5 and -4.
        // Deeper layers therefore draw behind nearer ones, and each Layer02 piece draws over its
        // Layer01 piece.
        sr1.sortingOrder = -_layer * 2 - 1;
        // Initial grey tint, replaced by UpdateLayerColors with the scheme colour and alpha.
        sr1.color = new Color(0.7f, 0.7f, 0.7f, 1f);

        GameObject layer02 = Instantiate(Resources.Load<GameObject>("BackgroundLayerObjects/" + _name + "0" + _data.spriteNum + "Layer02"));
        layer02.transform.SetParent(go.transform);
        layer02.transform.localScale = Vector2.one;

        SpriteRenderer sr2 = layer02.GetComponent<SpriteRenderer>();
        sr2.sortingLayerID = SortingLayer.NameToID("BackgroundLayers");
        sr2.sortingOrder = -_layer * 2;
        sr2.color = new Color(0.5f, 0.5f, 0.5f, 1f);

        // EXTRA INFO

        _layerData.layer1Sprites.Add(sr1);
        _layerData.layer2Sprites.Add(sr2);

        // Both pieces are raised by half the Layer01 sprite's height plus yPadding; Layer01 also
        // sits 0.1 further back in z.
        Vector2 spriteSize = sr1.size;
        layer01.transform.localPosition = new Vector3(0, yPadding + (spriteSize.y * 0.5f), 0.1f);
        layer02.transform.localPosition = new Vector3(0, yPadding + (spriteSize.y * 0.5f), 0);

        return go;
    }

    /// <summary>
    /// Shifts all three tiles of a set by one width against dir, so dir -1 moves them right and dir
    /// 1 moves them left, keeping the mid, left and right spacing.
    /// </summary>
    void Reposition(RepeatingLayer layer, int dir)
    {
        layer._transform.Translate(new Vector2(layer.myWidth * (-dir), 0));
        layer._leftTransform.Translate(new Vector2(layer.myWidth * (-dir), 0));
        layer._rightTransform.Translate(new Vector2(layer.myWidth * (-dir), 0));
    }

    /// <summary>
    /// Every 0.1 seconds, compares each mid tile's world x with the camera's local x and shifts
    /// sets that lag by more than one width. With width 250, a camera at 300 and a mid tile at 0
    /// give -300, below -250, so the set moves right to 250. A set moves at most one width per
    /// tick.
    /// </summary>
    IEnumerator CheckLayerPositions()
    {
        while (true)
        {
            float cameraPos = _cameraTransform.localPosition.x;
            for (int i = 0; i < repeatingLayers.Count; i++)
            {
                float layerDist = repeatingLayers[i]._transform.position.x - cameraPos;
                if (layerDist < -repeatingLayers[i].myWidth)
                {
                    Reposition(repeatingLayers[i], -1);
                }
                if (layerDist > repeatingLayers[i].myWidth)
                {
                    Reposition(repeatingLayers[i], 1);
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
    }


}
