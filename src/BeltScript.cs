/*
 * Scrolls a belt's arrow image by setting its UV offset, showing 7.5 texture heights.
 */
using UnityEngine;
using UnityEngine.UI;

public class BeltScript : MonoBehaviour {

    public RawImage arrows;

    void Start()
    {

    }

    public void SetBeltPos(float _y)
    {
        arrows.uvRect = new Rect(0, _y, 1f, 7.5f);
    }

    void FixedUpdate()
    {

    } 

}
