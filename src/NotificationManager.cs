/*
 * Notify sets the saved gift time to 24 hours after the local clock's current time, waits one
 * second and prints it; the other members hold no logic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.iOS;

public class NotificationManager : MonoBehaviour
{
    public static NotificationManager instance;
    void Start()
    {
        instance = this;
    }

    void Update()
    {

    }


    public void Notify()
    {
        StartCoroutine(Schedule());
    }

    IEnumerator Schedule()
    {
        SaveData.instance.myData.giftTime = System.DateTime.Now.AddHours(24);

        yield return new WaitForSeconds(1);

        print(String.Format("SaveData.instance.myData.giftTime: {0}", SaveData.instance.myData.giftTime));

    }


    public void CancelNotifications()
    {
    }
}
