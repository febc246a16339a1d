/*
 * Wraps one native Java class so static C# calls become static Java calls for achievements,
 * leaderboards, cloud saves and screen recording. The class handle is looked up once in the static
 * constructor, which runs before any member is first used. Every method then checks the platform
 * and the handle, so off Android or after a failed lookup, calls do nothing and the one query
 * returns false.
 */
using UnityEngine;

public class Yodo1U3dAccountForAndroidLocal
{
    /// <summary>
    /// Null off Android or when the lookup failed; every method below reads it.
    /// </summary>
    private static AndroidJavaClass androidCall;

    static Yodo1U3dAccountForAndroidLocal()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            try
            {
                // If the lookup throws, a warning is logged and the handle stays null. Letting the
                // exception escape the type initializer would instead make every later use of this
                // class throw.
                androidCall = new AndroidJavaClass("com.yodo1.android.sdk.unity.local.UnityYodo1UserAccountLocal");
            }
            catch (System.Exception)
            {
                Debug.LogWarning("com.yodo1.android.sdk.unity.local.UnityYodo1UserAccountLocal.");
            }
        }
    }

    public static void achievementsOpen()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Debug.Log("achievementsOpen11111111111");
            if (androidCall != null)
            {
                Debug.Log("achievementsOpenachievementsOpenachievementsOpenachievementsOpenachievementsOpen");
                androidCall.CallStatic("achievementsOpen");
            }
        }
    }

    public static void achievementsUnlock(string achievementStr)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (androidCall != null)
            {
                androidCall.CallStatic("achievementsUnlock", achievementStr);
            }
        }
    }

    public static void achievementsUnlock(string achievementStr, int step)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (androidCall != null)
            {
                // The int step is passed as a Java int, so the native method taking a string and
                // an int is the one called.
                androidCall.CallStatic("achievementsUnlock", achievementStr, step);
            }
        }
    }

    public static void getAchievementSteps(string gameObjectName, string callbackName)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (androidCall != null)
            {
                // The step counts come back through the named object and callback, not as a return
                // value.
                androidCall.CallStatic("getAchievementSteps", gameObjectName, callbackName);
            }
        }
    }

    public static void leaderboardsOpen()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (androidCall != null)
            {
                androidCall.CallStatic("leaderboardsOpen");
            }
        }
    }

    public static void updateScore(string scoreId, long score)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (androidCall != null)
            {
                // The C# long is passed as a Java long.
                androidCall.CallStatic("updateScore", scoreId, score);
            }
        }
    }

    public static void saveToCloud(string saveName, string savaValue)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (androidCall != null)
            {
                androidCall.CallStatic("saveToCloud", saveName, savaValue);
            }
        }
    }

    public static void loadToCloud(string name, string gameObjectName, string callbackName)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (androidCall != null)
            {
                androidCall.CallStatic("loadToCloud", name, gameObjectName, callbackName);
            }
        }
    }

    public static bool IsCaptureSupported()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (androidCall != null)
            {
                // This is the only call here that returns its answer directly; the result is read
                // as a Java boolean.
                return androidCall.CallStatic<bool>("isCaptureSupported");
            }
        }
        return false;
    }

    public static void ShowRecordVideo()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (androidCall != null)
            {
                androidCall.CallStatic("showRecordVideo");
            }
        }
    }
}
