/*
 * Reads device and build details from a native utility class and can open a review page. Every
 * getter returns the native string, or an empty string off Android or when the class lookup
 * failed. Callers therefore cannot tell that case apart from an empty native value.
 */
using UnityEngine;

public class Yodo1U3dUtilsForAndroidLocal
{
	private static AndroidJavaClass androidCall;

	static Yodo1U3dUtilsForAndroidLocal()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			try
			{
				androidCall = new AndroidJavaClass("com.yodo1.android.sdk.unity.UnityYodo1Utils");
			}
			catch(System.Exception)
			{
				Debug.LogWarning("com.yodo1.android.sdk.unity.UnityYodo1Utils.");
			}
		}
	}

	public static string getDeviceId()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			if(androidCall != null)
			{
				// CallStatic<string> converts the returned Java string to a C# string.
				return androidCall.CallStatic<string>("getDeviceId");
			}
		}
		return "";
	}


	public static string getTalkingDataDeviceId()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			if(androidCall != null)
			{
				return androidCall.CallStatic<string>("getTalkingDataDeviceId");
			}
		}
		return "";
	}

	public static string GetPublishChannelCode()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			if(androidCall != null)
			{
				return androidCall.CallStatic<string>("getPublishChannelCode");
			}
		}
		return "";
	}

	public static void openReviewPage(string url)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			if(androidCall != null)
			{
				// The url is passed through without any checks here.
				androidCall.CallStatic("openReviewPage", url);
			}		
		}
	}

	public static string getVersionName()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			if(androidCall != null)
			{
				// Reads the native getVersion method, whose name differs from this one.
				return androidCall.CallStatic<string>("getVersion");
			}
		}
		return "";
	}

	public static string getCountryCode()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			if(androidCall != null)
			{			
				return androidCall.CallStatic<string>("getCountryCode");				
			}	
		}
		return "";
	}

	public static string getSIM()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			if(androidCall != null)
			{			
				return androidCall.CallStatic<string>("getSIM");				
			}	
		}
		return "";
	}
}
