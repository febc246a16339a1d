/*
 * Records the local positions of this object's children and serializes them into positionJSON
 * through LD.SerializeVector3Array, redoing this whenever Update sees the child count change.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudienceLayoutMaker : MonoBehaviour
{
    public List<Vector3> possiblePositions;
	public string positionJSON;
	int positionCount;

    void Start()
    {
        possiblePositions = new List<Vector3>();
    }

    void GetPositions()
    {
        possiblePositions.Clear();
        foreach(Transform child in transform)
		{
            possiblePositions.Add(child.localPosition);
        }

		positionJSON = LD.SerializeVector3Array(possiblePositions);
    }

	void Update()
	{
		// Only the child count is compared, so moving a child without adding or removing one does
		// not refresh the list.
		int count = 0;
		foreach(Transform child in transform)
		{
			count++;
		}
		if ( count != positionCount )
		{
			GetPositions();
			positionCount = possiblePositions.Count;
		}
	}
}
