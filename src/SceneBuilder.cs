/*
 * Builds the gameplay world each time the scene loads, once GameInit has its managers ready. Init
 * starts the objects that had to wait for the managers, makes the object parent, the tee and the
 * floor collider, sets up the scenery and puts the selected grindable on the tee. One frame later,
 * once the grindable has read its data, it fills the set stands and places the high score flag,
 * and then sets completed, which GameManager waits for after every load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneBuilder : MonoBehaviour
{
    public static bool completed;

    /// <summary>
    /// Scene objects kept inactive until Init, because their Start reads managers that GameInit
    /// creates first: AimingUI, LevelMaker, DecorationManager, PlayerBat.
    /// </summary>
    public List<GameObject> startAfterInit;

    /// <summary>
    /// Also kept inactive until Init: their FixedUpdate needs Init to have run.
    /// </summary>
    public FloorObjectManager floorObjectManager;
    public List<FloorScript> floors;

    public SetStands setStands;
    public HighScoreFlag highScoreFlag;

    /// <summary>
    /// The tee stands on the floor at teePos, and the grindable sits on its top. The floor's top
    /// edge is at y 0, and it reaches floorWidth / 2 either way, past any distance a run reaches.
    /// </summary>
    public Vector2 teePos = Vector2.zero;
    public float teeHeight = 1f;
    public float floorWidth = 400000f;

    private void Awake()
    {
        // Static, so it is cleared on every load before GameManager starts waiting on it.
        completed = false;
    }

    public void Init()
    {
        StartCoroutine(BuildSequence());
    }

    private IEnumerator BuildSequence()
    {
        GameVars.objectParent = new GameObject("Objects").transform;

        for (int i = 0; i < startAfterInit.Count; i++)
        {
            startAfterInit[i].SetActive(true);
        }

        TeeScript tee = MakeTee();
        MakeFloor();

        floorObjectManager.gameObject.SetActive(true);
        floorObjectManager.Init();

        for (int i = 0; i < floors.Count; i++)
        {
            floors[i].gameObject.SetActive(true);
            floors[i].Init(i + 1);
        }

        new GameObject("Background Layers").AddComponent<BackgroundLayers>();

        string id = InventoryManager.instance.GetSelectedGrindable();
        if (string.IsNullOrEmpty(id))
        {
            id = GameVars.activeCharacter;
        }

        GameObject character = new GameObject();
        GameVars.activeCharacter = id;
        CharacterCreator cc = character.AddComponent<CharacterCreator>();
        cc.id = id;
        cc.teePos = tee.myObjectPos;
        GameVars.activeCharacterObject = character;

        // CharacterCreator.Start sets GameVars.activeCharacterData, which the stands read.
        yield return null;

        setStands.Init();

        int highScore = SaveData.instance.myData.highScore;
        if (highScore > 0)
        {
            highScoreFlag.Init(highScore - SaveData.instance.myData.startAt);
        }
        else
        {
            highScoreFlag.gameObject.SetActive(false);
        }

        completed = true;
    }

    /// <summary>
    /// A static peg, wider at the top, whose top centre is the point the grindable sits on.
    /// TeeScript knocks it away on launch by making the body dynamic.
    /// </summary>
    private TeeScript MakeTee()
    {
        GameObject teeObject = new GameObject("Tee");
        teeObject.transform.SetParent(GameVars.objectParent);
        teeObject.transform.position = teePos;

        PolygonCollider2D poly = teeObject.AddComponent<PolygonCollider2D>();
        poly.pathCount = 1;
        poly.SetPath(0, new Vector2[] {
            new Vector2(-0.1f, 0), new Vector2(0.1f, 0),
            new Vector2(0.3f, teeHeight), new Vector2(-0.3f, teeHeight) });

        Rigidbody2D rb = teeObject.AddComponent<Rigidbody2D>();
        rb.bodyType = RigidbodyType2D.Static;

        TeeScript tee = teeObject.AddComponent<TeeScript>();
        tee.myObjectPos = teePos + new Vector2(0, teeHeight);
        return tee;
    }

    private void MakeFloor()
    {
        GameObject floor = new GameObject("FloorPhysics");
        floor.transform.SetParent(GameVars.objectParent);
        floor.transform.position = new Vector3(0, -5f, 0);
        floor.AddComponent<BoxCollider2D>().size = new Vector2(floorWidth, 10f);
        floor.AddComponent<FloorPhysics>();
    }
}
