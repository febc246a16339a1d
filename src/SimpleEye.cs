/*
 * Switches an eye's sprites between open and blinking states; after NoBack, Open shows only the
 * pupil and the blink sprite.
 */
using UnityEngine;

public class SimpleEye : MonoBehaviour {

	public SpriteRenderer eyeBack;
	public SpriteRenderer pupil;
	public SpriteRenderer eyeBlink;

	private bool _noBack;

	private void Start () {

	}

	public void NoBack () {
		_noBack = true;
		eyeBack.enabled = false;
	}

	public void Shut() {
		eyeBack.enabled = false;
		pupil.enabled = false;
		eyeBlink.enabled = true;
	}

	public void Open() {
		eyeBlink.enabled = false;
		if (!_noBack) {
			eyeBack.enabled = true;
		}
		pupil.enabled = true;
	}

}
