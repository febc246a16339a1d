/*
 * Holds mouth sprites for several expressions and sets the renderer to the closed mouth when the
 * object starts.
 */
using UnityEngine;

public class SimpleMouth : MonoBehaviour {

	public Sprite mouthClosed;
	public Sprite mouthHappy;
	public Sprite mouthSad;
	public Sprite mouthShocked;
	public Sprite mouthPain;
	public SpriteRenderer spriteRenderer;

	private void Start () {
		spriteRenderer.sprite = mouthClosed;
	}

	private void Update () {
	
	}

}
