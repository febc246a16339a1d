using UnityEngine;

/*
 * A level chunk. chunkSize is the width of one chunk in world units, the same 80 that LevelMaker
 * spaces its chunks by.
 */
public class ChunkScript : MonoBehaviour
{
    public static float chunkSize = 80f;
}
