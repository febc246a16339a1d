/*
 * Forwards purchase, subscription query, restore and verification requests to the native payment
 * class. None of these returns a result. Each passes a game object name and a callback method
 * name, and the outcome reaches the game later through them rather than from the call. Off
 * Android, or when the class lookup failed, nothing is called, so no callback arrives.
 */
using UnityEngine;

public class Yodo1U3dPaymentForAndroidLocal
{
	private static AndroidJavaClass androidCall;

	static Yodo1U3dPaymentForAndroidLocal()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
            try
            {
                androidCall = new AndroidJavaClass("com.yodo1.android.sdk.unity.local.UnityYodo1PaymentLocal");
            }
            catch (System.Exception)
            {
                Debug.LogWarning("com.yodo1.android.sdk.unity.local.UnityYodo1PaymentLocal.");
			}
		}
	}

    public static void purchase(string productId, int payType, string extra, string gameObjectName, string callbackName)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (androidCall != null)
            {
                // payType is passed as a Java int and extra as a string, in this exact order.
                androidCall.CallStatic("purchase", productId, payType, extra, gameObjectName, callbackName);
            }
        }
    }

    public static void purchase(string productId, double discount, int payType, string extra, string gameObjectName, string callbackName)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (androidCall != null)
            {
                // The added double argument selects the native purchase method that takes a
                // discount. The argument order must match that signature.
                androidCall.CallStatic("purchase", productId, discount, payType, extra, gameObjectName, callbackName);
            }
        }
    }

    public static void querySubscriptions(string gameObjectName, string callbackName)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (androidCall != null)
            {
                androidCall.CallStatic("querySubscriptions", gameObjectName, callbackName);
            }
        }
    }

    public static void restorePurchases(string gameObjectName, string callbackName)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (androidCall != null)
            {
                androidCall.CallStatic("restorePurchases", gameObjectName, callbackName);
            }
        }
    }

    public static void RequestGoogleCode(string gameObjectName, string callbackName) {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (androidCall != null)
            {
                // Calls the native verifyPurchases method with the callback target.
                androidCall.CallStatic("verifyPurchases", gameObjectName, callbackName);
            }
        }
    }

}
