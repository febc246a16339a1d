/*
 * Pairs two Ease values, one per axis, so a 2D vector can be handled as a unit. GetEased passes
 * the same amount to both axes. The two properties read or write the Eased or Actual values of
 * both axes together as a Vector2.
 */
using UnityEngine;

public class Vector2Ease {
    public Ease x;
    public Ease y;

    public Vector2Ease(Vector2 startVector) {
        x = new Ease(startVector.x);
        y = new Ease(startVector.y);
    }

    public Vector2Ease() {
        x = new Ease(0);
        y = new Ease(0);
    }

    public void GetEased(float amount)
    {
        x.GetEased(amount);
        y.GetEased(amount);
    }

    public Vector2 EasedVector2
    {
        get
        {
            return new Vector2(x.Eased, y.Eased);
        }
        set
        {
            x.Eased = value.x;
            y.Eased = value.y;
        }
    }

    public Vector2 ActualVector2
    {
        get
        {
            return new Vector2(x.Actual, y.Actual);
        }
        set
        {
            x.Actual = value.x;
            y.Actual = value.y;
        }
    }
}
