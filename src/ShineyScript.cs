/*
 * Sweeps a UI glint across its area at random intervals: the glint is parked at y=620, then every
 * 1–3 seconds it is tweened from 620 down to -620 twice, each pass taking 0.3 seconds.
 */
using UnityEngine;
using System.Collections;

public class ShineyScript : MonoBehaviour {

	public RectTransform glint;

	private float glintFrom = 620;

	private void Start () {

		ChangeGlintPos(glintFrom);
		StartCoroutine(GlintSequence());

	}

	private void ChangeGlintPos (float _y) {
		glint.anchoredPosition = new Vector2(0, _y);
	}

	private IEnumerator GlintSequence (){

		while(true){
			yield return new WaitForSeconds(Random.Range(1f, 3f));
			LD.ValueTo (ChangeGlintPos, iTween.Hash (
				"time", 0.3f,
				"from", glintFrom,
				"to", -glintFrom,
				"onupdate", "ChangeGlintPos"
			));
			yield return new WaitForSeconds(0.3f);
			// This pass starts again from glintFrom, so the glint jumps back to the top and sweeps
			// down a second time.
			LD.ValueTo (ChangeGlintPos, iTween.Hash (
				"time", 0.3f,
				"from", glintFrom,
				"to", -glintFrom,
				"onupdate", "ChangeGlintPos"
			));
		}

	}

}
