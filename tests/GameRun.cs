// Starts the game through the player's own code, on a fresh save folder, with the game's statics as at start.
using System;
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

    public GameRun(string dataDir = null)
    {
        this.dataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(this.dataDir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", this.dataDir);
        ResetStatics(typeof(GameInit).Assembly);
        runner = new CommandRunner(output);
        Host.Errors.Clear();
    }

    // Each test is a new process start for the game: static fields go back to their initial values.
    private static void ResetStatics(Assembly assembly)
    {
        foreach (Type type in assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            type.TypeInitializer?.Invoke(null, null);
        }
    }

    // Runs the commands, one a line; returns what they printed.
    public string Do(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string c in commands) runner.Execute(c);
        return output.ToString().Substring(start);
    }

    public void NoErrors()
    {
        Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
    }
}
