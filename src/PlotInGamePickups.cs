/*
 * Generates currency pickups along a predicted flight. It places a line of pickups on the main
 * arc, short side arcs branching from the arc's later part, and extra copies shifted right for
 * each Jump level, then keeps only pickups above height 4. SC runs also get an HC cluster near the
 * end of the line and after each side arc, while HC runs place HC throughout. All choices use
 * UnityEngine.Random, so each call gives a different layout.
 */
using UnityEngine;
using System.Collections.Generic;
public static class PlotInGamePickups
{
    public static Price GetAmount(GameCurrency _currency, bool isHCRunObject)
    {
        Price priceObj = new Price();
        // Integer Random.Range excludes its upper bound. SC amounts are therefore 1 to 4, and HC
        // amounts are 1 seven times in ten and 2 to 6 otherwise.
        int amount = UnityEngine.Random.Range(1, 5);
        if (isHCRunObject)
        {
            if (UnityEngine.Random.Range(0, 10) < 7)
            {
                amount = 1;
            }
            else
            {
                amount = UnityEngine.Random.Range(2, 7);
            }
        }
        priceObj.currency = _currency;
        priceObj.amount = amount;
        return priceObj;
    }
    public static List<InGameObject> GetFlightObjects(Vector2 startPos, Vector2 velocity, bool isHCRun)
    {
        List<InGameObject> allObjects = new List<InGameObject>();
        // The step of 24 / velocity.x makes velocity.x times the step equal 24, so velocity.x must
        // not be zero. Paths with fewer than five points yield no pickups.
        List<Vector2> sinPath = PredictPosition.PlotTrajectoryAsVectorList(24 / velocity.x, startPos, velocity, 99);
        if (sinPath.Count < 5)
            return allObjects;
        // Drops the last 10 to 35 percent of points from the line: 40 points at 0.25 leaves points
        // 0 to 29 filled.
        int endOfStraightLine = sinPath.Count - Mathf.RoundToInt(sinPath.Count * UnityEngine.Random.Range(0.1f, 0.35f));
        for (int i = 0; i < endOfStraightLine; i++)
        {
            Price pricePoint = GetAmount(isHCRun ? GameCurrency.HC : GameCurrency.SC, isHCRun);
            allObjects.Add(new InGameObject(pricePoint.currency, sinPath[i], pricePoint.amount));
        }
        // x is this point's absolute x plus 25, and below it is used as the shift between repeated
        // segments.
        float x = sinPath[endOfStraightLine].x + 25;

        Vector2 position = sinPath[endOfStraightLine] + LD.GetPower(UnityEngine.Random.Range(0f, 25f), UnityEngine.Random.Range(40f, 60f));
        if (!isHCRun)
        {
            MakeHCPickup(allObjects, position);
        }

        // Side arcs start at 30 percent of the path and repeat every 5 to 9 points. Each arc needs
        // more than 3 + amountObjects points; it skips its first three points, places 3 to 7
        // pickups and, on SC runs, adds an HC cluster after them.
        for (int i = Mathf.RoundToInt(sinPath.Count*0.3f); i < sinPath.Count; i += UnityEngine.Random.Range(5, 10))
        {
            List<Vector2> secondTrajectory = PredictPosition.PlotTrajectoryAsVectorList(0.2f, sinPath[i] + LD.GetPower(UnityEngine.Random.Range(45f, 90f), UnityEngine.Random.Range(20f, 40f)), new Vector2(velocity.x, UnityEngine.Random.Range(3f, velocity.y)), 3);
            int amountObjects = UnityEngine.Random.Range(3, 8);
            if(secondTrajectory.Count > 3 + amountObjects)
            {
                for (int k = 3; k < 3 + amountObjects; k++)
                {
                    Price pricePoint = GetAmount(isHCRun ? GameCurrency.HC : GameCurrency.SC, isHCRun);
                    allObjects.Add(new InGameObject(pricePoint.currency, secondTrajectory[k], pricePoint.amount));
                }
                Vector2 newPosition = secondTrajectory[3 + amountObjects] + LD.GetPower(UnityEngine.Random.Range(25f, 45f), UnityEngine.Random.Range(20f, 30f));
                if (!isHCRun)
                {
                    MakeHCPickup(allObjects, newPosition);
                }
            }
        }

        int jumpLevel = InventoryManager.instance.GetGrindStat(GrindStat.Jump);
        List<InGameObject> segmentList = new List<InGameObject>();
        // Pickups from index 9 onward are copied once and then repeated jumpLevel times, with copy
        // j shifted by x × (j + 1). With x at 500 and level 2, the copies sit 500 and 1000 further
        // right. Each repeat is copied again so the shifts do not share objects.
        if (allObjects.Count > 9)
        {
            for (int k = 9; k < allObjects.Count; k++)
            {
                segmentList.Add(allObjects[k].DeepCopy());
            }
            for (int j = 0; j < jumpLevel; j++)
            {
                for (int i = 0; i < segmentList.Count; i++)
                {
                    InGameObject ig = segmentList[i].DeepCopy();
                    ig.pos.x += x*(j+1);
                    allObjects.Add(ig);
                }
            }
           
        }
    
        List<InGameObject> ignoreBelowFloor = new List<InGameObject>();
        for (int i = 0; i < allObjects.Count; i++)
        {
            if (allObjects[i].pos.y > 4)
            {
                ignoreBelowFloor.Add(allObjects[i]);
            }
        }
        return ignoreBelowFloor;
    }

    /// <summary>
    /// Places an HC pickup worth 10, with an SC pickup 9 units above it and another 9 units below.
    /// </summary>
    public static void MakeHCPickup(List<InGameObject> _list, Vector2 _pos)
    {
        _list.Add(new InGameObject(GameCurrency.SC, _pos + new Vector2(0, 9)));
        _list.Add(new InGameObject(GameCurrency.HC, _pos, 10));
        _list.Add(new InGameObject(GameCurrency.SC, _pos + new Vector2(0, -9)));
    }
}
