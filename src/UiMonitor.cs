/*
 * Tracks whether the canvas rect is taller than it is wide and stores the answer in
 * GameVars.devicePortrait whenever its size changes. When the canvas is enabled and active during
 * play, it also raises an OrientationChanged event a quarter second later.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;


using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MoreMountains.NiceVibrations;
using UnityEngine.Networking;
using Stores;



public class UiMonitor : MonoBehaviour {
  RectTransform rectTransform;
	Canvas myCanvas;

	void Awake () {
    rectTransform = GetComponent<RectTransform>();
		myCanvas = GetComponent<Canvas>();
    SetOrientation();
	}

  void SetOrientation () {
		// Resize callbacks can arrive before Awake has cached the component, and this check skips
		// those calls.
		if (rectTransform == null)
			return;

		// A 1080 by 1920 rect gives portrait true, and a square rect gives false.
		GameVars.devicePortrait = rectTransform.rect.width < rectTransform.rect.height;
		if (Application.isPlaying && myCanvas.enabled && gameObject.activeInHierarchy)
			StartCoroutine(ChangeAfterDelay());
	}

  IEnumerator ChangeAfterDelay () {
		yield return new WaitForSeconds(0.25f);
    EventManager.TriggerEvent("OrientationChanged");
	}

  void OnRectTransformDimensionsChange () {
    SetOrientation();
  }
}
