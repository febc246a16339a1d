/*
 * Adds halo distance, wing distance and wing scale to ObjectItemData, each held as a string.
 */
using UnityEngine;

public class Angel : ObjectItemData 
{
    public string haloDistance;
    public string wingDistance; 
    public string wingScale;
}
