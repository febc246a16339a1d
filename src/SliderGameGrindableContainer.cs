/*
 * Marks one slide-game slot. When a collider tagged Toucher enters its trigger, it reports its id
 * to the game. Only when that is the winning call does it enlarge, pop and make its character
 * speak.
 */
using UnityEngine;
using System.Collections;

public class SliderGameGrindableContainer : MonoBehaviour {

	public GameObject myGrindable;
	public string myID;

	private IEnumerator WinSequence () {

		myGrindable.transform.localScale = Vector2.one * 2;
			
		// Moves the container last among its siblings, so it draws above the other slots.
		transform.SetAsLastSibling ();

		LD.ScalePop (myGrindable, 2f);

		AudioManager.instance.Play("pop01");

		yield return new WaitForSeconds (0.1f);

		myGrindable.GetComponent<GrindableUI> ().Speak();

        yield return new WaitForSeconds (1f);

	}

	private void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "Toucher") {
			if (SlideGameScript.instance.Win (myID)) {
				StartCoroutine (WinSequence ());	
			}
		}
	}

}
