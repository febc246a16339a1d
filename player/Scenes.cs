// The scenes of the build, in build order: the objects each scene holds and their inspector values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    // Inspector values given with `set Component.field VALUE`; applied at the end of each scene build, before Awake.
    public static readonly List<(string component, string field, string value)> overrides = new List<(string, string, string)>();

    public static void Register()
    {
        Host.Reset();
        overrides.Clear();
        Host.AddScene("GalreNixSplash", Build(BuildSplash));
        Host.AddScene("LD_SPLASH", Build(BuildLogin));
        Host.AddScene("Gameplay", Build(BuildGameplay));
        Host.AddScene("Yodo1Demo", Build(BuildYodo1Demo));
        Host.AddScene("PNGMaker", Build(BuildPNGMaker));
        Host.AddScene("AudienceLayout", Build(BuildAudienceLayout));
    }

    private static Action Build(Action build)
    {
        return () =>
        {
            build();
            ApplyOverrides();
        };
    }

    public static void ApplyOverrides()
    {
        foreach (var (component, field, value) in overrides)
            foreach (var (c, f) in Fields(component, field))
            {
                if (f == null) Console.WriteLine("no field " + component + "." + field);
                else f.SetValue(c, Convert(value, f.FieldType));
            }
    }

    // Each scene object's component of that type name, with its field of that name (null where it has none).
    public static IEnumerable<(Component c, FieldInfo f)> Fields(string component, string field)
    {
        foreach (GameObject go in Host.Objects())
            foreach (Component c in go.GetComponents<Component>())
                if (c.GetType().Name == component)
                    yield return (c, c.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance));
    }

    private static object Convert(string value, Type type)
    {
        if (type == typeof(string)) return value;
        if (type.IsEnum) return Enum.Parse(type, value);
        if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
        {
            Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            object[] items = value.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(v => Convert(v.Trim(), item)).ToArray();
            Array array = Array.CreateInstance(item, items.Length);
            for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
            return type.IsArray ? array : Activator.CreateInstance(type, array);
        }
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    // A scene object with its components; Awake waits until the scene build is over.
    private static GameObject Obj(string name, Transform parent = null, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }
}
