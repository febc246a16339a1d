/*
 * Keeps a target value (Actual) and a smoothed value (Eased). Each GetEased call moves Eased
 * toward the target by the given fraction, wrapping around 360 degrees when the object was built
 * as an angle.
 */
using UnityEngine;

public class Ease
{
    float actual;
    float eased;
    bool isAngle;

    // ----------------

    public Ease(float num)
    {
        actual = num;
        eased = num;
        isAngle = false;
    }

    public Ease(float num, bool angle)
    {
        actual = num;
        eased = num;
        isAngle = angle;
    }

    // ----------------

    public float Actual
    {
        get
        {
            return actual;
        }

        set
        {
            actual = value;
        }
    }

    public float Eased
    {
        get
        {
            return eased;
        }

        set
        {
            eased = value;
        }
    }

    // ----------------

    public float GetEased(float amount)
    {
        float speed = 1f;
        
        if (isAngle)
        {
            // LerpAngle takes the short way around the circle. For example, a value of 350 eased
            // toward 10 rises through 0 instead of falling. Lerp clamps the fraction to the range
            // 0 to 1, so an amount of 1 jumps straight to Actual.
            eased = Mathf.LerpAngle(eased, actual, amount * speed);
        }
        else
        {
            eased = Mathf.Lerp(eased, actual, amount * speed);
        }

        return eased;
    }
}
