/*
 * Keeps an ordered list of sky colour gradients. AddEndlessSpace appends a flat, fully opaque
 * gradient in the last colour of the current final gradient, so that colour carries on past the
 * last band.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkyGradient  {

	public List<Gradient> gradients;

	public SkyGradient () {
		gradients = new List<Gradient> ();
	}

	public void AddEndlessSpace () {

		// Needs at least one gradient; with an empty list the index is -1 and the access throws.
		Gradient finalGradient = gradients[gradients.Count-1];
		Color finalTopColour = finalGradient.colorKeys[finalGradient.colorKeys.Length-1].color;

		Gradient toAdd = new Gradient ();
		toAdd.SetKeys(
			
			new GradientColorKey[] { 
				new GradientColorKey(finalTopColour, 0.0f), 
				new GradientColorKey(finalTopColour, 1.0f) 
			}, 
			new GradientAlphaKey[] { 
				new GradientAlphaKey(1f, 0.0f),
				new GradientAlphaKey(1f, 1.0f)
			}

		);

		gradients.Add (toAdd);

	}



}
