/*
 * Chooses the display language at startup, from the saved setting or else from the device
 * language, and applies it through I2 Localization's LocalizationManager. Each language switch
 * raises "LanguageChanged" and refreshes the cached metre-suffix format, the number culture and
 * the font for Japanese, Chinese or Korean. Get returns translations and falls back to the key.
 * FormatNumber and MetreSuffix format numbers with the current language's group separators.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using System.Globalization;

public class LanguageManager : MonoBehaviour
{
    public static LanguageManager instance;

    private bool _enabled = true;
    private string testingString = "xxx";

    public static bool checkForStrings;

    public Font defaultFont;
    public Font chineseFont;
    public Font japaneseFont;
    public Font koreanFont;

    private Font activeFont;

    private bool testing = false;

    private string _meterSuffix;
    private CultureInfo numberFormat;

    public void Init()
    {
        instance = this;

        // Keeps the object alive across scene loads so the static instance stays usable.
        DontDestroyOnLoad(this.gameObject);
   
        // English defaults for the case where formatting runs before a language is applied.
        _meterSuffix = "{0}m";
        numberFormat = new CultureInfo("en");

        string lan = SaveData.instance.myData.language;

        // An empty or "automatic" setting follows the device language. Unlisted device languages
        // fall back to English, and Portuguese maps to "Portuguese (Brazil)".
        if (lan == "" || lan == "automatic")
        {
            SystemLanguage sysLan = Application.systemLanguage;
            
            switch(sysLan)
            {
                case SystemLanguage.English:
                    instance.SetLanguage("English");
                    break;
                case SystemLanguage.Russian:
                    instance.SetLanguage("Russian");
                    break;
                case SystemLanguage.Portuguese:
                    instance.SetLanguage("Portuguese (Brazil)");
                    break;
                case SystemLanguage.Spanish:
                    instance.SetLanguage("Spanish");
                    break;
                case SystemLanguage.Italian:
                    instance.SetLanguage("Italian");
                    break;
                case SystemLanguage.German:
                    instance.SetLanguage("German");
                    break;
                case SystemLanguage.Japanese:
                    instance.SetLanguage("Japanese");
                    break;
                case SystemLanguage.Korean:
                    instance.SetLanguage("Korean");
                    break;
                case SystemLanguage.French:
                    instance.SetLanguage("French");
                    break;
                case SystemLanguage.ChineseSimplified:
                    instance.SetLanguage("Simplified Chinese");
                    break;
                default:
                    instance.SetLanguage("English");
                    break;
            }
        }
        else
        {
            instance.SetLanguage(lan);
        }
    }

    IEnumerator InitSequence()
    {
        yield return new WaitForSeconds(0.1f);
    }

    IEnumerator TestSequence()
    {
        float number = 123456789;

        while (true)
        {
            yield return new WaitForSeconds(1);

            SetLanguage("English");

            print(FormatNumber(number));

            yield return new WaitForSeconds(1);

            print(FormatNumber(number));

            SetLanguage("Russian");
        }
    }

    public string MetreSuffix(int num)
    {
        if (_meterSuffix == null) _meterSuffix = "{0}m";
        string result = "";

        // A translated suffix format can be malformed. In that case the FormatException is caught
        // and plain digits plus "m" are used, so 1234 gives "1234m" instead of "1,234m".
        try
        {
            result = string.Format(_meterSuffix, FormatNumber(num));
        }
        catch (System.Exception e)
        {
            print("Error! " + e);
            result = num.ToString() + "m";
        }

        return result;
    }

    public string FormatNumber(int _num)
    {
         // "n0" adds group separators and no decimals, so 1234567 gives "1,234,567" in English.
         // The float overload rounds to a whole number.
         return _num.ToString("n0", numberFormat);
    }

    public string FormatNumber(float _num)
    {
        return _num.ToString("n0", numberFormat);
    }

    public string GetLanguage()
    {
        return LocalizationManager.CurrentLanguage;
    }

    public void SetLanguage(string _lan)
    {
        LocalizationManager.CurrentLanguage = _lan;

        // The event fires before the suffix, culture and font are refreshed, so listeners that
        // format numbers or call GetFont during the event still get the previous language's
        // values.
        EventManager.TriggerEvent("LanguageChanged");

        _meterSuffix = Get("metre suffix"); // stored here to avoid a dictionary lookup on every format
        numberFormat = new CultureInfo(LocalizationManager.CurrentLanguageCode); // save this to avoid generating garbage culture infos on every format or parse

        if (_lan == "Japanese")
        {
            activeFont = japaneseFont;
        }
        else if (_lan == "Simplified Chinese")
        {
            activeFont = chineseFont;
        }
        else if (_lan == "Korean")
        {
            activeFont = koreanFont;
        }
        else
        {
            // Every other language gets null here; defaultFont is not assigned by this method.
            activeFont = null;
        }
    }

    public Font GetFont()
    {
        return activeFont;
    }

    public string Get(string _key)
    {
        // Checks run in order: null or empty keys are returned as-is, then the enabled flag is
        // checked, then the testing placeholder.
        if (_key == null || _key == "") { return _key; }
        if (!_enabled) { return _key; }
        if (testing) { return testingString; }

        string s = LocalizationManager.GetTranslation(_key, true, 0, true, false, null, null);

        // A missing translation is logged, and the key itself is shown so the UI is never blank.
        if (s == null || s == "")
        {
            Debug.LogError("MISSING TEXT: '" + _key + "'");
            s = _key;
        }

        return s;
    }
}
