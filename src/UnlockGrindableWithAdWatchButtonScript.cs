/*
 * Counts pointer presses per character in the saved data and shows progress out of three. On the
 * third press it unlocks that character through GrindableScreen and removes itself.
 */
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;
using UnityEngine.UI;
using MoreMountains.NiceVibrations;
using UnityEngine.Networking;
using Stores;
using UnityEngine.EventSystems;

public class UnlockGrindableWithAdWatchButtonScript : MonoBehaviour, IPointerDownHandler {

	public Text countText;
	public SVGImage circle;
	public string characterID;

	void Start () {
		// GetCount also refreshes the label and circle, so this check doubles as the first UI
		// update. A character already at three, or the test unlock-all flag, removes the button at
		// once.
		if (GetCount() == 3 || GameTests.instance.everythingUnlocked) {
			Destroy(gameObject);
		}
	}

	int GetCount () {
		int count = 0;
		if (SaveData.instance.myData.adWatchGrindableCounts.ContainsKey(characterID)) {
			count = SaveData.instance.myData.adWatchGrindableCounts[characterID];
		}
		countText.text = count + " / 3";
		circle.enabled = count > 0;
		return count;
	}

	/// <summary>
	/// Creates the entry at zero on first use so the increment has a key to update, then saves
	/// right away.
	/// </summary>
	void AddCount () {
		if (!SaveData.instance.myData.adWatchGrindableCounts.ContainsKey(characterID))
			SaveData.instance.myData.adWatchGrindableCounts[characterID] = 0;
		SaveData.instance.myData.adWatchGrindableCounts[characterID]++;
		SaveData.instance.Save();		
	}

	public void OnPointerDown(PointerEventData data) {
		AddCount();
		// From two, a press reaches three here and unlocks. GetCount runs after AddCount, so the
		// label shows the new total.
		if (GetCount() == 3) {
			GrindableScreen.instance.UnlockCharacter(characterID);
			Destroy(gameObject);
		}
	}
}
