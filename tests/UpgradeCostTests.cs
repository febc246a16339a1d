/*
 * Checks UpgradeCost.GetCost against a small cost table: levels inside a stat's list take the
 * listed price. Levels past the list add the stat's step once per level beyond the last entry.
 * Power past level 50 carries an extra charge on top.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UpgradeCostTests
{
    /// <summary>
    /// Fills short Power and Jump tables so the expected prices below can be worked out by hand,
    /// and lets one frame pass before any test reads them.
    /// </summary>
    private static GameSettings Settings()
    {
        new GameRun();
        GameSettings settings = new GameObject("GameSettings").AddComponent<GameSettings>();
        settings.powerCostSequence = new List<int> { 0, 25, 50, 100 };
        settings.afterPowerCostSequence = 40;
        settings.jumpCostSequence = new List<int> { 10, 20 };
        settings.afterJumpCostSequence = 5;
        Host.Frame();
        return settings;
    }

    [Fact]
    public void CostFollowsTheSequenceThenGrowsByItsStep()
    {
        Settings();
        Assert.Equal(25, UpgradeCost.GetCost(GrindStat.Power, 1));
        Assert.Equal(100, UpgradeCost.GetCost(GrindStat.Power, 3));
        // Level 5 is two past the last Power index 3, so 100 + 40 × 2 = 180.
        Assert.Equal(100 + 40 * 2, UpgradeCost.GetCost(GrindStat.Power, 5));
        // Jump's list ends at index 1 with 20, so level 4 is three steps past it: 20 + 5 × 3 = 35.
        Assert.Equal(20 + 5 * 3, UpgradeCost.GetCost(GrindStat.Jump, 4));
    }

    [Fact]
    public void PowerPastLevelFiftyCostsMorePerLevel()
    {
        Settings();
        int plain = 100 + 40 * (60 + 1 - 4);
        // The test expects 10 × 50 = 500 on top of the plain sequence-and-step price for level 60.
        Assert.Equal(plain + 10 * 50, UpgradeCost.GetCost(GrindStat.Power, 60));
    }
}
