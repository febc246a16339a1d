/*
 * Scrolls a line of hints across the screen. Start loads fifteen localised phrases once. Init
 * shuffles them together with optional next-bat and next-key distance hints into one padded loop
 * string, then restarts Tick. Tick shows a 100-character window that moves one character every
 * 0.075 s of real time. Hide stops the scrolling and hides the text and its background.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Ticker : MonoBehaviour
{
    public Image tickerBack;
    private Text text;
    private List<string> phrases;
    private string fullString;
    private Coroutine tickRoutine;
    private int charCount = 100;
    private int charNum;

    void Start()
    {
        text = GetComponent<Text>();

        phrases = new List<string>();

        for (int i = 1; i <= 15; i++)
        {
            phrases.Add(LanguageManager.instance.Get("ticker" + i));
        }
    }

    public void Init()
    {
        text.enabled = true;
        LD.ShuffleList(phrases);
        fullString = "";

        tickerBack.enabled = true;

        List<string> itemsToWrite = new List<string>();

        for (int i = 0; i < phrases.Count; i++)
        {
            itemsToWrite.Add(phrases[i]);
        }

        int batDistance = DistanceBarScript.instance.GetBatDistance();
        int keyDistance = DistanceBarScript.instance.GetKeyDistance();

        // Each distance hint is added only when its distance is above zero.
        if (batDistance > 0)
        {
            itemsToWrite.Add(
                string.Format(
                    LanguageManager.instance.Get("Next bat distance"),
                    LanguageManager.instance.MetreSuffix(batDistance)
                )
            );
        }

        if (keyDistance > 0)
        {
            itemsToWrite.Add(
                string.Format(
                    LanguageManager.instance.Get("Next key distance"),
                    LanguageManager.instance.MetreSuffix(keyDistance)
                )
            );
        }

        LD.ShuffleList(itemsToWrite);

        for (int i = 0; i < itemsToWrite.Count; i++)
        {
            fullString += ". . . . . . ";
            fullString += itemsToWrite[i];
            fullString += " . . . . . . ";
        }

        // The window starts at a random point anywhere in the loop.
        charNum = UnityEngine.Random.Range(0, fullString.Length);

        if (tickRoutine != null)
        {
            StopCoroutine(tickRoutine);
        }

        tickRoutine = StartCoroutine(Tick());
    }

    public void Hide()
    {
        if (tickRoutine != null)
        {
            StopCoroutine(tickRoutine);
        }

        text.enabled = false;
        tickerBack.enabled = false;
    }

    IEnumerator Tick()
    {
        while (true)
        {
            string str = "";

            // The window either fits before the end of the string or wraps around to the start.
            // With length 500 and charNum 450, remainder is 50, so the window joins characters
            // 450–499 with 0–49. Both Substring calls need fullString to be at least charCount
            // characters long.
            if (charNum < fullString.Length - charCount)
            {
                str = fullString.Substring(charNum, charCount);
            }
            else
            {
                int remainder = charNum + charCount - fullString.Length;
                int firstPartLength = charCount - remainder;
                str = fullString.Substring(charNum, firstPartLength) + fullString.Substring(0, remainder);
            }

            text.text = str;

            charNum++;

            if (charNum == fullString.Length)
            {
                charNum = 0;
            }
            
            // A real-time wait keeps the scroll speed fixed when game time is scaled.
            yield return new WaitForSecondsRealtime(0.075f);
        }
    }
}
