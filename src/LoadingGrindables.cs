/*
 * Holds layout values for grindable images (distance 450, angle gap 10). Start caches the
 * transform and creates an empty image list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingGrindables : MonoBehaviour
{
    private Transform _transform;

    private int displayedGrindables;

    private float grinableDistance = 450;
    private float angleGap = 10;

    List<Image> imageList;

    List<string> unlockedGrindables;

    void Start()
    {
        _transform = transform;

        imageList = new List<Image>();
    }

    public void UpdateGrindables()
    {
        
    }

    private void MakeImages()
    {
        
    }
}
