/*
 * Loads named color palettes from a JSON text resource into dictionaries that hold both the hex
 * string and the parsed Color, then answers lookups against the active scheme. It also keeps the
 * scheme that was active before the last SetScheme, so GetTransitionColors can return an old and a
 * new color for the same name. Init must run before ParseJson, because ParseJson appends to the
 * schemeNames list that Init creates. ParseJson must finish before any lookup or GetNewSchemeName,
 * because those read schemes and schemeNames.
 */
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ColorSystem : MonoBehaviour
{
    /// <summary>
    /// Stores the raw hex next to its parsed Color, so GetHex and Get each read a stored value
    /// without converting again.
    /// </summary>
    private struct GameColor
    {
        public string hexColor;
        public Color convertedColor;
    }

    private struct Scheme
    {
        public string name;
        public Dictionary<string, GameColor> colors;
    }

    private static ColorSystem _instance;

    private string activeScheme;
    /// <summary>
    /// GetTransitionColors uses this as the old scheme until the first SetScheme replaces it with
    /// activeScheme.
    /// </summary>
    private string previousScheme = "default";

    private List<string> schemeNames;

    private Dictionary<string, Scheme> schemes;
    private Dictionary<string, string> fallbacks;

    public static ColorSystem Instance
    {
        get
        {
            return _instance;
        }
    }

    // =============================

    public void Init()
    {
        // A second instance destroys its own GameObject and returns before it touches _instance or
        // schemeNames.
        if ((_instance != null) && (_instance != this))
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;

        schemeNames = new List<string>();
    }

    public List<string> GetSchemesList()
    {
        // Returns a new list on each call, so a caller's changes never reach the schemes
        // dictionary; schemes stays null until ParseJson runs.
        List<string> toReturn = new List<string>();

        foreach (KeyValuePair<string, Scheme> scheme in schemes)
        {
            toReturn.Add(scheme.Key);
        }

        return toReturn;
    }

    public IEnumerator ParseJson()
    {
        TextAsset colorSchemesJsonFile = Resources.Load<TextAsset>("colorSchemes");

        // The resource loads before the first yield, and parsing starts after that frame ends.
        yield return new WaitForEndOfFrame();

        JSONNode colorPalletes = JSON.Parse(colorSchemesJsonFile.text);

        fallbacks = new Dictionary<string, string>();
        schemes = new Dictionary<string, Scheme>();

        foreach (KeyValuePair<string, JSONNode> pallate in colorPalletes)
        {
            // The "fallbacks" entry maps a missing color name to a color name inside the same
            // palette. Because fallbacks fills while the palettes are being read, only palettes
            // listed after it in the JSON get those extra entries.
            if (pallate.Key == "fallbacks")
            {
                foreach (KeyValuePair<string, JSONNode> fallback in pallate.Value)
                {
                    fallbacks.Add(fallback.Key, fallback.Value);
                }
            }
            else
            {
                Scheme scheme = new Scheme();
                scheme.name = pallate.Key;
                scheme.colors = new Dictionary<string, GameColor>();

                foreach (KeyValuePair<string, JSONNode> color in pallate.Value)
                {
                    GameColor colorElement = new GameColor();

                    colorElement.hexColor = color.Value;
                    // A hex string that won't parse is stored as GetColor's zeroed Color, not as
                    // an error.
                    colorElement.convertedColor = GetColor(color.Value);

                    scheme.colors.Add(color.Key, colorElement);
                }

                foreach (KeyValuePair<string, string> fallback in fallbacks)
                {
                    if (!scheme.colors.ContainsKey(fallback.Key))
                    {
                        // The indexer throws if the palette lacks fallback.Value. For example, the
                        // fallback {"border":"text"} shares the palette's "text" entry under the
                        // name "border".
                        GameColor colorElement = scheme.colors[fallback.Value];
                        scheme.colors.Add(fallback.Key, colorElement);
                    }
                }

                schemeNames.Add(pallate.Key);
                schemes.Add(pallate.Key, scheme);
            }

            // Spreads the parsing over frames, one palette per frame.
            yield return new WaitForEndOfFrame();
        }
    }

    public string GetNewSchemeName()
    {
        // Starting from activeScheme makes the loop draw at least once. Random.Range with int
        // arguments excludes its upper bound, so it picks indexes 0 to Count-1.
        string newSchemeName = activeScheme;

        while (activeScheme == newSchemeName)
        {
            newSchemeName = schemeNames[Random.Range(0, schemeNames.Count)];
        }

        return newSchemeName;
    }

    public Color GetColor(string hexColor)
    {
        Color color = new Color();

        // The JSON holds bare hex digits such as "ff8800", so the "#" is added here.
        bool parsed = ColorUtility.TryParseHtmlString("#" + hexColor, out color);

        if (parsed)
        {
            return color;
        }

        // A failed parse returns a Color with every channel at zero, which is transparent black.
        return new Color();
    }

    public string GetHex(string colorName)
    {
        return GetHex(activeScheme, colorName);
    }

    public string GetHex(string schemeName, string colorName)
    {
        // A missing scheme or color logs a message and returns red ("ff0000"), as Get does with
        // Color.red.
        string color = "ff0000";
        bool found = false;

        if (schemes.ContainsKey(schemeName))
        {
            Scheme scheme = schemes[schemeName];

            if (scheme.colors.ContainsKey(colorName))
            {
                color = scheme.colors[colorName].hexColor;
                found = true;
            }
        }

        if (!found)
        {
            print("NO COLOR FOR: '" + colorName + "' in scheme: '" + schemeName + "'");
        }

        return color;
    }

    public Color Get(string schemeName, string colorName)
    {
        Color color = Color.red;
        bool found = false;

        if (schemes.ContainsKey(schemeName))
        {
            Scheme scheme = schemes[schemeName];

            if (scheme.colors.ContainsKey(colorName))
            {
                color = scheme.colors[colorName].convertedColor;
                found = true;
            }
        }

        if (!found)
        {
            print("NO COLOR FOR: '" + colorName + "' in scheme: '" + schemeName + "'");
        }

        return color;
    }

    public Color Get(string colorName)
    {
        return Get(activeScheme, colorName);
    }

    public void SetScheme(string name)
    {
        // Setting the same name twice leaves previousScheme and activeScheme equal.
        previousScheme = activeScheme;
        activeScheme = name;
    }

    public TransitionColors GetTransitionColors(string colorName)
    {
        TransitionColors colors = new TransitionColors();

        colors.oldColor = Get(previousScheme, colorName);
        colors.newColor = Get(activeScheme, colorName);

        return colors;
    }
}
