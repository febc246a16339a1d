// Starts the game through the player's own code, on a fresh save folder, with the game's statics as at start.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameRun
{
    public readonly StringWriter output = new StringWriter();
    public readonly CommandRunner runner;
    public readonly string dataDir;

    public GameRun(string dataDir = null, string scene = null)
    {
        this.dataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(this.dataDir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", this.dataDir);
        ResetStatics();
        runner = new CommandRunner(output, scene);
        Host.Errors.Clear();
    }

    // Each test is a new process start for the game: static fields go back to their first values.
    private static readonly List<(FieldInfo field, object value, object[] items)> firstValues = new List<(FieldInfo, object, object[])>();

    [ModuleInitializer]
    internal static void TakeFirstValues()
    {
        Assembly[] assemblies = { typeof(GameInit).Assembly, typeof(Host).Assembly };
        foreach (Type type in assemblies.SelectMany(a => a.GetTypes()))
        {
            string ns = type.Namespace ?? "";
            if (type.IsGenericTypeDefinition || (ns.StartsWith("UnityEngine") && ns != "UnityEngine.Purchasing")) continue;
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsLiteral) continue;
                object value = f.GetValue(null);
                object[] items = value is IDictionary d ? d.Cast<DictionaryEntry>().Cast<object>().ToArray()
                    : value is IList l ? l.Cast<object>().ToArray() : null;
                firstValues.Add((f, value, items));
            }
        }
    }

    private static void ResetStatics()
    {
        foreach (var (field, value, items) in firstValues)
        {
            if (value is IDictionary d && !d.IsReadOnly)
            {
                d.Clear();
                foreach (DictionaryEntry e in items) d.Add(e.Key, e.Value);
            }
            else if (value is IList l && !l.IsFixedSize)
            {
                l.Clear();
                foreach (object o in items) l.Add(o);
            }
            if (!field.IsInitOnly) field.SetValue(null, value);
        }
    }

    // Runs the commands, one a line; returns what they printed.
    public string Do(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string c in commands) runner.Execute(c);
        return output.ToString().Substring(start);
    }

    // The save file as the game last wrote it.
    public string Saved() => File.ReadAllText(Path.Combine(dataDir, "Main"));

    // A save past the FTUE, changed by setup, then a later start of the game up to its home screen.
    public static GameRun Home(Action<PlayerData> setup, Action beforeSecondStart = null)
    {
        GameRun first = new GameRun();
        first.Do("set GameTests.noFTUE true", "wait 8", "tap StartButton", "wait 10");
        PlayerData data = SaveData.instance.myData;
        data.unlockedGrindables[data.selectedGrindable] = true;
        setup(data);
        SaveData.instance.Save();
        beforeSecondStart?.Invoke();
        GameRun run = new GameRun(first.dataDir);
        run.Do("wait 16");
        return run;
    }

    public void NoErrors()
    {
        Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
    }
}
