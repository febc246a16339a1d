// The "Gameplay" scene: the objects that no code creates, with the inspector values the scripts need.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    // Where the unlocked grindables stand and watch: behind the tee, on the ground (the AudienceLayout tool lays them out).
    private static readonly Vector3[] audiencePositions =
    {
        new Vector3(-4, 0, 6), new Vector3(-7, 0, 9), new Vector3(-10, 0, 7),
        new Vector3(-13, 0, 11), new Vector3(-6, 0, 14), new Vector3(-11, 0, 16)
    };

    /// <summary>
    /// Builds Gameplay top-down: managers and the camera, then the objects held back until init,
    /// then SceneBuilder with those lists, and GameInit last with its reference to the builder.
    /// </summary>
    private static void BuildGameplay()
    {
        Obj("GameTests", null, typeof(GameTests));

        GameSettings settings = Obj("GameSettings", null, typeof(GameSettings)).GetComponent<GameSettings>();
        settings.powerSequence = new List<int> { 150, 200, 260, 330, 410, 500, 600, 720, 850, 1000 };
        settings.afterPowerSequence = 150;
        settings.keySequence = new List<int> { 250, 500, 800, 1200 };
        settings.afterKeySequence = 400;
        settings.powerCostSequence = new List<int> { 0, 25, 50, 100, 150, 250, 400, 600 };
        settings.afterPowerCostSequence = 200;
        settings.jumpCostSequence = new List<int> { 0, 500, 2000, 5000 };
        settings.afterJumpCostSequence = 5000;
        settings.multiplierCostSequence = new List<int> { 0, 50, 100, 200, 350, 500 };
        settings.afterMultiplierCostSequence = 200;
        settings.offlineCostSequence = new List<int> { 0, 50, 100, 200, 350, 500 };
        settings.afterOfflineCostSequence = 200;
        // jumpLevels is an empty list rather than null.
        settings.jumpLevels = new List<int>();
        settings.batLevels = new List<int> { 500, 1000, 2000, 3000, 4500, 6000, 8000, 10000, 13000, 16000 };
        // One name more than there are bat levels: ten levels give "Bat 0" to "Bat 10", eleven
        // names.
        settings.batNames = Enumerable.Range(0, settings.batLevels.Count + 1).Select(i => "Bat " + i).ToList();
        // A copy of the shared array, so changes through settings leave the array used by the
        // AudienceLayout scene as it is.
        settings.audiencePositions = new List<Vector3>(audiencePositions);
        settings.floorLayerZPositions = new List<float> { 200, 400, 600 };
        // Off in the scene: CameraScript places the camera (launcher, flight) only then, and the run's pickups lie on the launch vector's path.
        settings.animationBasedFlight = false;
        settings.directionJumps = true;

        SpriteManager sprites = Obj("SpriteManager", null, typeof(SpriteManager)).GetComponent<SpriteManager>();
        // Every sprite under Resources/Sprites/SpriteManager; an empty folder gives an empty list.
        sprites.spriteList = Resources.LoadAll<Sprite>("Sprites/SpriteManager").ToList();

        AdvertManager adverts = Obj("AdvertManager", null, typeof(AdvertManager)).GetComponent<AdvertManager>();
        // The safe area is a child of the advert manager's object.
        adverts.safeArea = Obj("AdSafeArea", adverts.transform, typeof(RectTransform));

        GameObject camera = Obj("Main Camera", null, typeof(Camera), typeof(CameraScript), typeof(AudioListener), typeof(PixelBoy));
        // Tagged MainCamera so Camera.main finds it.
        camera.tag = "MainCamera";
        camera.GetComponent<CameraScript>().skyboxMaterial = Resources.Load<Material>("Materials/Skybox");
        // PixelBoy is on the camera but switched off.
        camera.GetComponent<PixelBoy>().enabled = false;

        Obj("BackgroundGradient", null, typeof(BackgroundGradient)).GetComponent<BackgroundGradient>().backgroundGradientPrefab
            = Resources.Load<GameObject>("Prefabs/BackgroundGradientMesh");
        Obj("BloodSplatter", null, typeof(BloodSplatter));
        Obj("FloorBits", null, typeof(FloorBits));

        // Kept inactive until SceneBuilder.Init: their Start reads managers that GameInit makes first.
        List<GameObject> startAfterInit = new List<GameObject> { AimingUI(), Obj("LevelMaker", null, typeof(LevelMaker)) };
        GameObject decorations = Obj("DecorationManager", null, typeof(DecorationManager));
        decorations.GetComponent<DecorationManager>().decorationMaterial = Resources.Load<Material>("Materials/Decoration");
        startAfterInit.Add(decorations);
        // The bat's sprite renderer sits on its own child object.
        GameObject bat = Obj("PlayerBat", null, typeof(PlayerBat));
        bat.GetComponent<PlayerBat>().batSprite = Obj("BatSprite", bat.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        startAfterInit.Add(bat);

        FloorObjectManager floorObjects = Obj("FloorObjectManager", null, typeof(FloorObjectManager)).GetComponent<FloorObjectManager>();
        floorObjects.hillObjects = Resources.LoadAll<GameObject>("BackgroundLayerObjects").ToList();
        floorObjects.floorMarkPrefabs = new List<GameObject> { Resources.Load<GameObject>("Prefabs/FloorMark") };
        List<FloorScript> floors = new List<FloorScript>();
        for (int i = 1; i <= 3; i++)
            floors.Add(Obj("Floor" + i, null, typeof(SpriteRenderer), typeof(FloorScript)).GetComponent<FloorScript>());
        // Eight objects go inactive here: the four in startAfterInit, the floor object manager and
        // the three floors; the last four reach SceneBuilder through their own fields, not through
        // startAfterInit.
        foreach (GameObject go in startAfterInit.Append(floorObjects.gameObject).Concat(floors.Select(f => f.gameObject)))
            go.SetActive(false);

        SetStands setStands = Obj("SetStands", null, typeof(SetStands)).GetComponent<SetStands>();
        setStands.stands = new List<SetStandsGrindable>();
        for (int i = 1; i <= 3; i++)
        {
            SetStandsGrindable stand = Obj("Stand" + i, setStands.transform, typeof(SetStandsGrindable)).GetComponent<SetStandsGrindable>();
            stand.questionMarkSprite = Obj("QuestionMark", stand.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            // The container is a bare child with only a Transform.
            stand.grindableContainer = Obj("GrindableContainer", stand.transform).transform;
            // Stands sit 4 units apart along x under SetStands: 4, 8 and 12.
            stand.transform.localPosition = new Vector3(i * 4f, 0, 0);
            setStands.stands.Add(stand);
        }

        SceneBuilder builder = Obj("SceneBuilder", null, typeof(SceneBuilder)).GetComponent<SceneBuilder>();
        builder.startAfterInit = startAfterInit;
        builder.floorObjectManager = floorObjects;
        builder.floors = floors;
        builder.setStands = setStands;
        // The high-score flag is created here and stays active.
        builder.highScoreFlag = Obj("HighScoreFlag", null, typeof(HighScoreFlag)).GetComponent<HighScoreFlag>();

        // Created last, holding the builder that owns all the held-back objects.
        Obj("GameInit", null, typeof(GameInit)).GetComponent<GameInit>().sceneBuilder = builder;
    }

    // The launcher: the club swinging over the tee, the timing dot and its world-space texts.
    private static GameObject AimingUI()
    {
        // Returned active; the caller switches it off with the rest of startAfterInit.
        GameObject go = Obj("AimingUI", null, typeof(AimingUI));
        AimingUI aiming = go.GetComponent<AimingUI>();
        aiming.clubContainer = Obj("ClubContainer", go.transform).transform;
        aiming.clubSprite = Obj("Club", aiming.clubContainer, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        aiming.bgContainer = Obj("BGContainer", go.transform).transform;
        // MaskContainer sits under BGContainer, not directly under AimingUI.
        aiming.maskContainer = Obj("MaskContainer", aiming.bgContainer).transform;
        aiming.dotContainer = Obj("DotContainer", go.transform).transform;
        aiming.dot = Obj("Dot", aiming.dotContainer).transform;
        aiming.dotSprite = Obj("DotSprite", aiming.dot, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        // Both TextMeshPro texts live on this canvas child of AimingUI.
        GameObject canvas = Obj("AimingCanvas", go.transform, typeof(RectTransform), typeof(Canvas));
        aiming.hitText = Obj("HitText", canvas.transform, typeof(RectTransform), typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
        aiming.scuffText = Obj("ScuffText", canvas.transform, typeof(RectTransform), typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
        return go;
    }
}
