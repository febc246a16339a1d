/*
 * Shows or hides an arrow image and can run a fixed-length sprite cycle on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimatedArrow : MonoBehaviour
{

	public List<Sprite> arrowSprites;
	public SVGImage myImage;
	


	int frameNumber;
	Coroutine animateRoutine;

	void Start()
	{
	}


	public void Show( bool _cond )
	{
		myImage.enabled = _cond;
	}

	public void Animate( bool _cond )
	{
		// StartCoroutine needs an active object. The previous run is stopped first so two cycles
		// never interleave, and false resets the image to the first sprite.
		if ( gameObject.activeInHierarchy )
		{
			if ( animateRoutine != null )
			{
				StopCoroutine(animateRoutine);
			}
			if ( _cond )
			{
				animateRoutine = StartCoroutine(AnimationSequence());
				
			}
			else 
			{
				myImage.sprite = arrowSprites[0];
			}
		}
	}

	/// <summary>
	/// Shows 15 frames 0.2 s apart (3 s), wrapping frameNumber at the list end, then hides the
	/// image. frameNumber persists, so the next run resumes mid-cycle.
	/// </summary>
	IEnumerator AnimationSequence()
	{
		for ( int i = 0; i < 15; i++ )
		{
			myImage.sprite = arrowSprites[frameNumber];
			frameNumber++;

			if ( frameNumber == arrowSprites.Count )
			{
				frameNumber = 0;
			}
			yield return new WaitForSeconds(0.2f);
		}
		Show(false);
	}
}
