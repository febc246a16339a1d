using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class InRunTests
{
    [Fact]
    public void Explore()
    {
        GameRun run = new GameRun();
        run.Do("set GameTests.noFTUE true", "wait 8", "tap StartButton", "wait 10", "tap FullScreenButton");
        for (int i = 0; i < 40; i++)
        {
            run.Do("wait 0.5");
            GameObject c = GameVars.activeCharacterObject;
            string objs = string.Join(" ", Host.Objects().Where(o => o.GetComponent<WoodScript>() != null || o.GetComponent<GlassScript>() != null || o.GetComponent<CanScript>() != null || o.GetComponent<BagPickup>() != null || o.GetComponent<GrindableCrate>() != null)
                .Select(o => o.name + "@" + o.transform.position.x.ToString("0") + "," + o.transform.position.y.ToString("0")));
            Console.Error.WriteLine($"t={Time.time:0.0} ts={Time.timeScale} char={(c == null ? "-" : c.transform.position.ToString())} v={(c == null ? "-" : c.GetComponent<Rigidbody2D>().velocity.ToString())} score={DestructionScript.instance.GetScore()} {objs}");
        }
        Console.Error.WriteLine(string.Join("\n", Host.Errors));
    }
}
