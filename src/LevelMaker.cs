/*
 * Streams level chunks along the x axis around a target transform. Start loads the chunk prefabs
 * and fills a 99-entry random order of prefab indices from a seeded generator. Each FixedUpdate
 * converts the target's x into a chunk number. Only when that number changes does it mark nearby
 * chunks to render and call ProcessChunks, which instantiates new chunks and destroys ones that
 * went out of range. chunkIndex is the state these two methods share.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelMaker : MonoBehaviour
{
    public static LevelMaker instance;

    private Transform _targetTransform;

    private List<PredictionPoint> pathPoints;

    private float chunkSize = 80;
    private int chunksToRender = 2;

    /// <summary>
    /// The start value matches no real chunk number, so the first FixedUpdate with a target always
    /// builds chunks.
    /// </summary>
    private int currentChunk = -99;
    private Dictionary<int, Chunk> chunkIndex;
    GameObject[] chunkPrefabs;
    List<int> chunkOrder;

    void Start() {
        instance = this;

        chunkOrder = new List<int>();

        pathPoints = new List<PredictionPoint>();
        chunkIndex = new Dictionary<int, Chunk>();

        // In test mode both slots hold the same prefab, so every chunk uses the test chunk.
        if(GameTests.instance.testChunk != "") {
            chunkPrefabs = new GameObject[2];
            chunkPrefabs[0] = Resources.Load<GameObject>("ChunksTest/" + GameTests.instance.testChunk);
            chunkPrefabs[1] = Resources.Load<GameObject>("ChunksTest/" + GameTests.instance.testChunk);
        }
        else
        {
            chunkPrefabs = Resources.LoadAll<GameObject>("Chunks");
        }
        

        // With a Power stat of 10 or more, the seed changes by day of year: day 45 gives seed
        // 4500, the same all day. Otherwise the fixed seed repeats the same layout every run.
        if (InventoryManager.instance.GetGrindStat(GrindStat.Power) >= 10) {
            Random.InitState(System.DateTime.Now.DayOfYear * 100);
        } else {
            Random.InitState(213);
        }

        //Make a random ordering numbers indicating which chunks to render
        for(int i =0; i < 99; i++) {
            chunkOrder.Add(Random.Range(0, chunkPrefabs.Length));
        }
    }

    public void SetTarget(Transform _obj) {
        _targetTransform = _obj;
    }

    /// <summary>
    /// Keeps only points with y above 6. Points accumulate across calls.
    /// </summary>
    public void MakeLevel(List<PredictionPoint> _pathPoints)
    {
        for (int i = 0; i < _pathPoints.Count; i++)
        {
            if(_pathPoints[i].y > 6) {
                pathPoints.Add(_pathPoints[i]);
            }
        }

        int total = pathPoints.Count;
    }

    private void ProcessChunks() {

        List<int> killKeys = new List<int>();

        // Chunk is a reference type, so flags set on kvp.Value change the stored entry.
        foreach(KeyValuePair<int, Chunk> kvp in chunkIndex) {
            int key = kvp.Key;
            Chunk chunk = kvp.Value;

            if (!chunk.shouldRender && chunk.isRendered) {
                //Destroy and remove chunk
                Destroy(chunk.renderedChunk);
                killKeys.Add(key);
            }
            else if (chunk.shouldRender && !chunk.isRendered) {
                int num = key;

                // Wraps keys past the 99-entry order. For example, key 150 becomes 51, so the
                // pattern repeats.
                while (num >= chunkOrder.Count) {
                    num -= chunkOrder.Count;
                }

                //Add the chunk
                GameObject obj = Instantiate(chunkPrefabs[chunkOrder[num]]);
                Transform objT = obj.transform;

                // Each chunk sits at its key times 80 units along x.
                objT.localPosition = new Vector3(key * chunkSize, 0, 0);
                objT.SetParent(GameVars.objectParent);

                chunk.isRendered = true;
                chunk.renderedChunk = obj;
            }
        }

        //Kill off necessary keys
        for(int i = 0; i < killKeys.Count; i++) {
            chunkIndex.Remove(killKeys[i]);
        }

    }

    private void FixedUpdate() {
        if(_targetTransform != null) {
            // Rounds to the nearest chunk. For example, x of 250 gives 3.125, which becomes chunk
            // 3.
            int chunkPos = Mathf.RoundToInt(_targetTransform.localPosition.x / chunkSize);

            if(chunkPos != currentChunk) {

                foreach(KeyValuePair<int, Chunk> kvp in chunkIndex) {
                    kvp.Value.shouldRender = false;
                }

                // The upper bound is exclusive. For chunk 3 this covers chunks 1 to 4, and keys 0
                // or below are skipped. So chunk 0 is never created.
                for(int i = chunkPos - chunksToRender; i < chunkPos + chunksToRender; i++) {
                    if(i > 0) {
                        if (chunkIndex.ContainsKey(i)) {
                            chunkIndex[i].shouldRender = true;
                        }
                        else {
                            Chunk newChunk = new Chunk();
                            newChunk.shouldRender = true;
                            chunkIndex.Add(i, newChunk);
                        }
                    }
                }

                ProcessChunks();

                currentChunk = chunkPos;
            }
        }
    }
}
