// Stand-in for UnityEngine's Camera (Unity engine, not rebuilt). Nothing is rendered; the point mappings follow the
// camera's transform: it looks along its local +z, perspective from fieldOfView (vertical, degrees) or orthographic
// from orthographicSize (half height), over a screen of pixelWidth x pixelHeight.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();

        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public RenderTexture targetTexture;

        public Camera() { all.Add(this); }

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c == null);
                foreach (Camera c in all)
                    if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

        // Half extents of the view at distance z in front of the camera.
        Vector2 HalfView(float z)
        {
            float aspect = (float)pixelWidth / pixelHeight;
            float h = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfView(local.z);
            return new Vector3(0.5f + 0.5f * local.x / half.x, 0.5f + 0.5f * local.y / half.y, local.z);
        }

        // position.z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfView(position.z);
            Vector3 local = new Vector3((position.x / pixelWidth - 0.5f) * 2f * half.x, (position.y / pixelHeight - 0.5f) * 2f * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        public void Render() { }
    }
}
