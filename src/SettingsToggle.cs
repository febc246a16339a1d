/*
 * Binds one checkbox row to a saved sound, music or vibration flag chosen by myOption.
 * LanguageChanged reloads the flag from SaveData and redraws the checkbox, at start and on each
 * "LanguageChanged" event. Toggle flips the flag, writes it back, applies its effect and saves at
 * once.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsToggle : MonoBehaviour 
{
    public Toggler myToggler;
    public Text myLabel;
    public SettingsOption myOption;
    /// <summary>
    /// A local copy of the saved flag. Toggle flips this copy and writes it back, so
    /// LanguageChanged must load it from the save data first.
    /// </summary>
    private bool isOn;

    public void Start()
    {
        LanguageChanged();

        EventManager.StartListening("LanguageChanged", LanguageChanged);
    }

    private void LanguageChanged()
    {
        switch (myOption)
        {
            case SettingsOption.sfx:
                isOn = SaveData.instance.myData.sfxEnabled;
                break;
            case SettingsOption.music:
                isOn = SaveData.instance.myData.musicEnabled;
                break;
            case SettingsOption.vibration:
                isOn = SaveData.instance.myData.vibrationEnabled;
                break;
        }

        myToggler.UpdateCheckbox(isOn);
    }

    public void Toggle()
    {
        isOn = !isOn;

        switch (myOption)
        {
            case SettingsOption.sfx:
                SaveData.instance.myData.sfxEnabled = isOn;

                if (isOn == true)
                {
                    // Turning sound effects on starts the birds sound, and turning them off stops
                    // it.
                    AudioManager.instance.Play("birds", 1, true);
                }
                else
                {
                    AudioManager.instance.Stop("birds");
                }

                break;

            case SettingsOption.music:

                SaveData.instance.myData.musicEnabled = isOn;

                if (isOn == true)
                {
                    // Music is muted with volume 0 rather than stopped.
                    MusicManager.instance.SetVolume(1);
                }
                else
                {
                    MusicManager.instance.SetVolume(0);
                }
                
                break;

            case SettingsOption.vibration:
                // Vibration is only stored here.
                SaveData.instance.myData.vibrationEnabled = isOn;
                break;
        }

        
        // Each toggle saves straight away, so the choice persists without a later save.
        SaveData.instance.Save();
        myToggler.UpdateCheckbox(isOn);
    }

    private void OnDestroy()
    {
        EventManager.StopListening("LanguageChanged", LanguageChanged);
    }
}
