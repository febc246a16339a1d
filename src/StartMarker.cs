/*
 * Shows the saved start distance, formatted in metres, once when the object starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartMarker : MonoBehaviour {

	public Text startDistanceText;

	private void Start () {

		startDistanceText.text = LanguageManager.instance.MetreSuffix (SaveData.instance.myData.startAt);

	}

}
