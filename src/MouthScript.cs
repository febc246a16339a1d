/*
 * Shows exactly one of five mouth renderers, chosen by key. SetMouth enables the renderer whose
 * key matches and disables the rest, so an unknown key hides all of them. It does nothing before
 * Start has built the map, or when the key equals the current mouth.
 */
using System.Collections.Generic;
using UnityEngine;

public class MouthScript : MonoBehaviour {
    public SpriteRenderer closed;
    public SpriteRenderer sad;
    public SpriteRenderer shocked;
    public SpriteRenderer pain;
    public SpriteRenderer happy;
    Dictionary<string, SpriteRenderer> sprites;

    void Start()
    {
        sprites = new Dictionary<string, SpriteRenderer>();

        sprites.Add("closed", closed);
        sprites.Add("sad", sad);
        sprites.Add("shocked", shocked);
        sprites.Add("pain", pain);
        sprites.Add("happy", happy);

        SetMouth("closed");
    }

    string currentMouth = "";

    public void SetMouth(string _key)
    {
        if(sprites == null) { return; }

        if (_key != currentMouth) {
            foreach (KeyValuePair<string, SpriteRenderer> kvp in sprites) {
                kvp.Value.enabled = kvp.Key == _key;
            }

            currentMouth = _key;
        }
    }
}
