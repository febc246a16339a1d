using UnityEngine;

/*
 * LevelMaker's record of one level chunk: whether it should be shown, whether it is, and its object.
 */
public class Chunk
{
    public bool shouldRender;
    public bool isRendered;
    public GameObject renderedChunk;
}
