/*
 * Drops each listed transform to world height 0 at start, keeping its x and z.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetPlanePos : MonoBehaviour 
{
    public List<Transform> planes;

    private void Start()
    {
        for (int i = 0; i < planes.Count; i++)        
        {
            Vector3 _position = planes[i].position;
            _position.y = 0;
            planes[i].position = _position;
        }
    }
}
