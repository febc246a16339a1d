/*
 * Caches the main camera at start; its physics update does nothing.
 */
using UnityEngine;

public class NewCloudManager : MonoBehaviour
{
    private Camera cam;
    private Vector2 screenBounds;

    void Start()
    {
        cam = Camera.main;
    }

    void FixedUpdate()
    {
    }

}
