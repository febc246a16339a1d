/*
 * Keeps a language dropdown in step with the active language. Start selects the option for the
 * current language, and ChangeLanguage turns an option index back into a language name, stores it,
 * applies it and flags the settings screen. Indexes 0 to 9 must match the dropdown's option order
 * and both switches here.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageSwitcher : MonoBehaviour
{
	public Dropdown dropdown;
	private void Start()
	{
		string activeLanguage = LanguageManager.instance.GetLanguage();
		
		// A language not in this list leaves the dropdown on its current value.
		switch(activeLanguage)
		{
			case "English":
				dropdown.value = 0;
				break;

			case "Russian":
				dropdown.value = 1;
				break;

			case "Portuguese (Brazil)":
				dropdown.value = 2;
				break;

			case "Spanish":
				dropdown.value = 3;
				break;

			case "Italian":
				dropdown.value = 4;
				break;

			case "German":
				dropdown.value = 5;
				break;

			case "Japanese":
				dropdown.value = 6;
				break;

			case "Korean":
				dropdown.value = 7;
				break;

			case "French":
				dropdown.value = 8;
				break;

			case "Simplified Chinese":
				dropdown.value = 9;
				break;
			
		}

		print(activeLanguage);
	}

	public void ChangeLanguage(int num)
	{	
		string newLanguage = "";

		// An index outside 0 to 9 leaves newLanguage as the empty string.
		switch(num)
		{
			case 0:
				newLanguage = "English";
				break;

			case 1:
				newLanguage = "Russian";
				break;

			case 2:
				newLanguage = "Portuguese (Brazil)";
				break;

			case 3:
				newLanguage = "Spanish";
				break;

			case 4:
				newLanguage = "Italian";
				break;

			case 5:
				newLanguage = "German";
				break;

			case 6:
				newLanguage = "Japanese";
				break;

			case 7:
				newLanguage = "Korean";
				break;

			case 8:
				newLanguage = "French";
				break;

			case 9:
				newLanguage = "Simplified Chinese";
				break;
			
		}

		// The choice is written to the save data before it is applied, but Save is not called
		// here.
		SaveData.instance.myData.language = newLanguage;

		LanguageManager.instance.SetLanguage(newLanguage);
		
		// This lets the settings screen react to the change, but only if one exists.
		if (SettingsScreen.instance != null)
		{
			SettingsScreen.instance.languageChanged = true;
		}

		print("LANGUAGE " + num);
	}
}
