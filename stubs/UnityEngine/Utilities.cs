// Stand-in for UnityEngine's JsonUtility, ColorUtility, Gizmos, GUI/GUISkin/GUIStyle, Networking.UnityWebRequest and
// AndroidJavaObject/AndroidJavaClass (Unity engine, not rebuilt). Nothing is drawn; there is no Java bridge here.
using System;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        // Fields only, as Unity serializes (public ones and [SerializeField] private ones).
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers =
                {
                    ti =>
                    {
                        // Dictionaries skip this trimming and still come out as JSON objects,
                        // unlike Unity's JsonUtility, which leaves Dictionary fields out.
                        if (ti.Kind != JsonTypeInfoKind.Object) return;
                        // Public fields marked [NonSerialized] are still written, since
                        // System.Text.Json ignores that attribute; Unity skips them.
                        for (int i = ti.Properties.Count - 1; i >= 0; i--)
                            if (!(ti.Properties[i].AttributeProvider is FieldInfo)) ti.Properties.RemoveAt(i);
                        // These flags miss private fields declared in base classes, so inherited
                        // [SerializeField] ones are not written, unlike Unity.
                        foreach (FieldInfo f in ti.Type.GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
                        {
                            if (!f.IsDefined(typeof(SerializeField))) continue;
                            JsonPropertyInfo p = ti.CreateJsonPropertyInfo(f.FieldType, f.Name);
                            p.Get = f.GetValue;
                            ti.Properties.Add(p);
                        }
                    }
                }
            }
        };

        public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);
    }

    public static class ColorUtility
    {
        // "#RGB", "#RGBA", "#RRGGBB" or "#RRGGBBAA".
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0, 0, 0, 1);
            // Only the '#' forms are parsed, so colour names such as "red" give false here;
            // Unity's ColorUtility accepts them.
            if (string.IsNullOrEmpty(htmlString) || htmlString[0] != '#') return false;
            string h = htmlString.Substring(1);
            if (h.Length == 3 || h.Length == 4)
            {
                string d = "";
                foreach (char c in h) d += new string(c, 2);
                h = d;
            }
            if (h.Length == 6) h += "FF";
            if (h.Length != 8 || !uint.TryParse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
            color = new Color((v >> 24 & 255) / 255f, (v >> 16 & 255) / 255f, (v >> 8 & 255) / 255f, (v & 255) / 255f);
            return true;
        }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public class GUIStyle
    {
        public int fontSize;
    }

    public class GUISkin
    {
        public GUIStyle button = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        // The host sets the label of a button to press; the next GUI.Button with that label returns true once.
        public static string pendingClick;

        public static bool Button(Rect position, string text)
        {
            if (pendingClick == null || pendingClick != text) return false;
            pendingClick = null;
            return true;
        }
    }

    public class AndroidJavaObject
    {
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => default;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        public static string EscapeURL(string s) => Uri.EscapeDataString(s);
    }
}
