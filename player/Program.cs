// The start: the Unity player's part. Registers the scenes, then reads commands from standard input.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = null;
        for (int i = 0; i < args.Length - 1; i++)
            if (args[i] == "--scene") scene = args[i + 1];
        CommandRunner runner = new CommandRunner(Console.Out, scene);
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!runner.Execute(line)) break;
        return 0;
    }
}
