/*
 * Holds a handle to the native SDK class and forwards the start-up configuration and the debug
 * flag to it. Like the other bridges, it does nothing off Android or when the handle lookup
 * failed.
 */
using UnityEngine;

public class Yodo1U3dInitForAndroidLocal
{
	private static AndroidJavaClass androidCall;

	static Yodo1U3dInitForAndroidLocal()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
            try
			{
                androidCall = new AndroidJavaClass("com.yodo1.android.sdk.unity.local.UnityYodo1SDKLocal");
			}
            catch(System.Exception)
            {
                Debug.LogWarning("com.yodo1.android.sdk.unity.local.UnityYodo1SDKLocal.");
            }
		}
	}

	public static void initSdk(string config)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			if(androidCall != null)
			{
				// The config string is passed through unchanged.
				androidCall.CallStatic("initSDK", config);
			}			
		}
	}

	public static void setDebug(bool debug)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			if(androidCall != null)
			{
				androidCall.CallStatic("setDebug", debug);
			}			
		}
	}
}
