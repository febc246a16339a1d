/*
 * Keeps a row of decoration transforms spaced a chunk apart and centred on the origin, moving the
 * end piece to the far side as the camera passes.
 */
using System.Collections.Generic;
using UnityEngine;

public class DecorationLayer
{

	public int objectCount;
	public float z;
	public float width;

	public Transform parent;

	public Transform middleTransform;

	public List<Transform> myTransforms;
	public List<SpriteRenderer> mySprites;

	public int midNum;

	float midPos;
	float chunkSize;

	public float scale;

	public DecorationLayer()
	{
		myTransforms = new List<Transform>();
		mySprites = new List<SpriteRenderer>();
	}

	public void Init()
	{
		// The spacing is the chunk size plus 100, times scale; 5 objects give midNum 2 and x
		// positions of -2 to 2 chunks.
		chunkSize = (ChunkScript.chunkSize + 100) * scale;
		midNum = (int)Mathf.Floor(myTransforms.Count * .5f);
		for (int i = 0; i < myTransforms.Count; i++)
		{
			float x = (i - midNum) * chunkSize;
			myTransforms[i].localPosition = new Vector3(x, 0, z);
		}

		midPos = myTransforms[midNum].transform.localPosition.x;
	}

	public void SetColor(Color _color)
	{
		for (int i = 0; i < mySprites.Count; i++)
		{
			mySprites[i].color = _color;
		}
	}

	public void CheckPositions(float _x)
	{
		// Moves at most one object per call, so a larger jump is caught up over later calls.
		float diff = midPos - _x;

		if (diff < -chunkSize)
		{
			PositionTransforms(-1);
		}
		else if (diff > chunkSize)
		{
			PositionTransforms(1);
		}
	}

	public void PositionTransforms(int dir)
	{
		if (dir == -1)
		{
			// The leftmost object jumps a full row length to the right and goes to the list's end;
			// objectCount must equal the list length.
			myTransforms[0].Translate(new Vector2(chunkSize * objectCount, 0));
			myTransforms.Add(myTransforms[0]);
			myTransforms.RemoveAt(0);
			midPos = myTransforms[midNum].transform.localPosition.x;
		}
		else
		{
			myTransforms[myTransforms.Count - 1].Translate(new Vector2(-chunkSize * objectCount, 0));
			myTransforms.Insert(0, myTransforms[myTransforms.Count - 1]);
			myTransforms.RemoveAt(myTransforms.Count - 1);
			midPos = myTransforms[midNum].transform.localPosition.x;
		}
	}
}
