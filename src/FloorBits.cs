/*
 * Loads every prefab under Resources/floorBits and lays five random ones side by side as children,
 * 20 units apart and centred on this object. It then recycles them so the floor seems endless. A
 * coroutine compares the main camera's x with the middle chunk's x every 0.1 seconds. When the
 * camera is more than one chunk width past the middle chunk, the chunk at the far end moves to the
 * near end. The transforms list stays ordered left to right, and PositionTransforms relies on that
 * order to find the end chunk and the new middle.
 */
using System.Collections;
using UnityEngine;

public class FloorBits : MonoBehaviour {
    private GameObject[] prefabs;

    private float chunkWidth = 20f;
    private int chunksToRender = 5;

    private Transform _transform;

    private Transform _cameraTransform;

    private Transform midTransform;
    private float midPos;

    private System.Collections.Generic.List<Transform> transforms;

    private int midChunk;
    private int midNum;

    private void Start () {
        _transform = transform;

        _cameraTransform = Camera.main.transform;
        transforms = new System.Collections.Generic.List<Transform> ();

        prefabs = Resources.LoadAll<GameObject> ("floorBits");

        // With five chunks midNum is 2, so the chunks start at x = -40, -20, 0, 20 and 40.
        midNum = Mathf.FloorToInt (chunksToRender * 0.5f);

        for (int i = 0; i < chunksToRender; i++) {
            GameObject floorBit = Instantiate (prefabs[Random.Range (0, prefabs.Length)]);

            // setting sorting order
            var spriteRenderers = floorBit.GetComponentsInChildren<SpriteRenderer> ();
            for (int s = 0; s < spriteRenderers.Length; s++) {
                SpriteRenderer sRenderer = spriteRenderers[s];
                // A sprite's order is minus its rounded local z, so z = 3 gives -3 and sprites
                // with smaller z draw in front.
                sRenderer.sortingOrder = -(Mathf.RoundToInt (sRenderer.transform.localPosition.z));
            }

            floorBit.transform.SetParent (_transform);
            float x = (i - midNum) * chunkWidth;
            floorBit.transform.localPosition = new Vector3 (x, 0f, 0f);

            transforms.Add (floorBit.transform);
        }

        midTransform = transforms[midNum];
        midPos = midTransform.localPosition.x;

        StartCoroutine (CheckPositions ());
    }

    private void PositionTransforms (int dir) {
        if (dir == -1) {
            // The camera has moved right, so the leftmost chunk jumps 100 units (5 × 20) to sit
            // past the rightmost one. It then moves from the front of the list to the back, which
            // keeps index midNum as the middle chunk.
            transforms[0].Translate (new Vector2 (chunkWidth * chunksToRender, 0f));
            transforms.Add (transforms[0]);
            transforms.RemoveAt (0);
            midPos = transforms[midNum].transform.localPosition.x;
        } else {
            // This mirrors the case above: the rightmost chunk jumps 100 units left and is
            // reinserted at the front of the list.
            transforms[transforms.Count - 1].Translate (new Vector2 (-chunkWidth * chunksToRender, 0f));
            transforms.Insert (0, transforms[transforms.Count - 1]);
            transforms.RemoveAt (transforms.Count - 1);
            midPos = transforms[midNum].transform.localPosition.x;
        }
    }

    IEnumerator CheckPositions () {
        while (true) {
            yield return new WaitForSeconds (0.1f);

            float camX = _cameraTransform.localPosition.x;
            // For example, midPos 0 with the camera at 25 gives -25, which is below -20, so chunks
            // shift right. Anywhere within ±20 nothing moves, and each check moves at most one
            // chunk.
            float cameraDist = midPos - camX;
            if (cameraDist < -chunkWidth) {
                // yep, we need to move.
                PositionTransforms (-1);
            } else if (cameraDist > chunkWidth) {
                // yep, we need to move.
                PositionTransforms (1);
            }
        }
    }
}
