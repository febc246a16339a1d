/*
 * One band of the sky: a vertical strip, width by height in local units from y 0 up, whose vertex
 * colours follow gradient from bottom (time 0) to top (time 1). BackgroundGradient sets gradient
 * and sortingLayer and calls Init, again on every step of a colour change; Init rebuilds the
 * strip's colours and puts the renderer on that sorting layer.
 */
using System.Collections.Generic;
using UnityEngine;

public class GradientMesh : MonoBehaviour
{
    public Gradient gradient;
    public int sortingLayer;
    public float width = 1f;
    public float height = 1f;

    Mesh mesh;

    public void Init()
    {
        GetComponent<MeshRenderer>().sortingLayerID = sortingLayer;

        // One row of two vertices per colour key, plus rows at 0 and 1 when the keys stop short.
        List<GradientColorKey> keys = new List<GradientColorKey>(gradient.colorKeys);
        keys.Sort((a, b) => a.time.CompareTo(b.time));
        if (keys[0].time > 0)
        {
            keys.Insert(0, new GradientColorKey(keys[0].color, 0));
        }
        if (keys[keys.Count - 1].time < 1)
        {
            keys.Add(new GradientColorKey(keys[keys.Count - 1].color, 1));
        }

        Vector3[] vertices = new Vector3[keys.Count * 2];
        Color[] colors = new Color[keys.Count * 2];
        int[] triangles = new int[(keys.Count - 1) * 6];

        for (int i = 0; i < keys.Count; i++)
        {
            float y = keys[i].time * height;
            vertices[i * 2] = new Vector3(-width * 0.5f, y, 0);
            vertices[i * 2 + 1] = new Vector3(width * 0.5f, y, 0);
            colors[i * 2] = keys[i].color;
            colors[i * 2 + 1] = keys[i].color;

            if (i > 0)
            {
                int t = (i - 1) * 6;
                int b = (i - 1) * 2;
                triangles[t] = b;
                triangles[t + 1] = b + 2;
                triangles[t + 2] = b + 1;
                triangles[t + 3] = b + 1;
                triangles[t + 4] = b + 2;
                triangles[t + 5] = b + 3;
            }
        }

        if (mesh == null)
        {
            mesh = new Mesh();
            GetComponent<MeshFilter>().mesh = mesh;
        }
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.colors = colors;
        mesh.triangles = triangles;
    }
}
