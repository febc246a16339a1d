/*
 * Turns upgrade levels into flight distances, and a distance into a launch velocity. GetDistance
 * derives a distance from the power level, the bat, the character's stats and the aim.
 * GetBounceDistance halves that distance for each floor hit. GetLaunchVector picks a force for a
 * distance and passes the start, target and force to LD.CalculateVelocity.
 */
using UnityEngine;
public static class PlayerDistance
{
    public static Vector2 GetLaunchVector(float _distance)
    {
        return GetLaunchVector(Vector2.zero, _distance);
    }
    public static Vector2 GetLaunchVector(Vector2 _from, float _distance)
    {
        // The force is the distance divided by a divisor that grows with distance, then clamped to
        // 3..20. For example, 300 gives 3.75 and 1200 gives 10; 100 is raised to 3, and 5000
        // (22.7) is cut to 20.
        float maxForce = 20;
        float force = _distance / 80;
        if (_distance > 2000)
        {
            force = _distance / 220;
        }
        else if (_distance > 1500)
        {
            force = _distance / 180;
        }
        else if (_distance > 1000)
        {
            force = _distance / 120;
        }
        else if (_distance > 500)
        {
            force = _distance / 120;
        }


        float clampedForce = Mathf.Clamp(force, 3, maxForce);
        Vector2 startingPosition = _from;
        // The target x is _distance itself, not an offset from _from.x; y stays level with the
        // start.
        Vector2 target = new Vector2(_distance, _from.y);

        return LD.CalculateVelocity(startingPosition, target, clampedForce);
    }
    public static int GetBounceDistance(int timesHitFloor)
    {
        int bounceLevel = InventoryManager.instance.GetGrindStat(GrindStat.Bounce);
        float distance = GetDistance();
        for (int i = 0; i < timesHitFloor; i++)
        {
            // Halves the distance once per floor hit, so 800 after two hits is 200.
            distance *= 0.50f;
        }
        return Mathf.RoundToInt(distance);
    }
    public static int GetDistance()
    {
        
        return GetDistance(GameVars.aimingPower);
    }
    public static int GetDistance(float aimingPower)
    {
        int powerLevel = InventoryManager.instance.GetGrindStat(GrindStat.Power);
        int batLevel = SaveData.instance.myData.batNumber;
        // Levels are counted from the last bat change: power level 7 with a change at level 5
        // gives 7 - 4 = 3.
        int powerLevelOfBat = SaveData.instance.myData.powerLevelAtBatChange - 1;
        powerLevel -= powerLevelOfBat;
        int[] batches = GameSettings.instance.powerSequence.ToArray();
        int incrementer = GameSettings.instance.afterPowerSequence; 
        int distance = 0;
        // The sequence is read 1-based, so powerLevel must be at least 1. From the sequence length
        // on, each extra level adds afterPowerSequence to the last entry: with a last entry of
        // 500, a step of 50 and five entries, level 7 gives 600.
        if (powerLevel < batches.Length)
        {
            distance = batches[powerLevel - 1];
        }
        else
        {
            distance = batches[batches.Length -1] + (incrementer * (powerLevel - batches.Length));
        }
        // Ten percent of the distance is rescaled by the character's power stat: 600 becomes 540 +
        // round(60 × power), which stays 600 at a power of 1.
        int batBonus = Mathf.RoundToInt(distance * 0.1f);
        distance -= batBonus;
        distance += Mathf.RoundToInt(batBonus * GameVars.activeCharacterData.myStats.power);
        // Then powerBonusPerBat is added once as a percentage, so at 5 a distance of 600 gains 30.
        // The aim factor scales the total last.
        float compoundBonusPerBatAmount = 0.01f * GameSettings.instance.powerBonusPerBat;
        int boostPerBat = Mathf.RoundToInt(distance * compoundBonusPerBatAmount);
        distance += boostPerBat;
        return Mathf.RoundToInt(distance * aimingPower);
    }
}
