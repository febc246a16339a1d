/*
 * Plain holder for a depth value and an x interval, all three set together by the constructor.
 */
using UnityEngine;

public class SpaceRange {

	public SpaceRange (float _z, float _xFrom, float _xTo) {
		z = _z;
		xFrom = _xFrom;
		xTo = _xTo;
	}

	public float z;
	public float xFrom;
	public float xTo;

}
