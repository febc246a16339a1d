/*
 * Tints this object's SVGImage and Image with GameVars.uiColor on Start and on each
 * "UpdateUIColor" event. If neither component gets tinted, Update retries about every 0.1 seconds
 * until one does or the retry limit passes.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIColourChanger : MonoBehaviour
{

    SVGImage svgImage;
    Image image;

    bool changeSuccessIndex1;
    bool changeSuccessIndex2;
    bool changeSuccess;

    float funDeltaTime;
    float funDeltaTimeSet = 0.1f;

    bool funCallArg = true;

    int checkIndex;

    /// <summary>
    /// Retries stop once checkIndex exceeds this, which happens after the 31st attempt.
    /// </summary>
    int maxCheckIndex = 30;
    
    

    private void Start()
    {
        this.svgImage = this.GetComponent<SVGImage>();
        this.image = this.GetComponent<Image>();

        EventManager.StartListening("UpdateUIColor", UpdateUIColor);
        UpdateUIColor();
    }


    void FunCallInUpdate()
    {
        if (this.changeSuccess || !this.funCallArg)
        {
            return;
        }

        // Time builds up until it first passes 0.1 s, and each retry then resets the timer.
        if (this.funDeltaTime > this.funDeltaTimeSet)
        {
            this.funDeltaTime = 0f;
            UpdateUIColor();
            this.checkIndex = this.checkIndex + 1;
            if(this.checkIndex > this.maxCheckIndex)
            {
                this.funCallArg = false;
            }
        }
        else
        {
            this.funDeltaTime = this.funDeltaTime + Time.deltaTime;
        }
    }

    private void Awake()
    {
        UpdateUIColor();
    }

    private void Update()
    {
        FunCallInUpdate();
    }

  
    private void UpdateUIColor()
    {
        if (this.svgImage != null)
        {
            this.svgImage.color = GameVars.uiColor;
            this.changeSuccessIndex1 = true;
        }

        if (this.image != null)
        {
            this.image.color = GameVars.uiColor;
            this.changeSuccessIndex2 = true;
        }

        // The two index flags are never cleared, so once either component has been tinted, Update
        // stops retrying for good.
        changeSuccess = changeSuccessIndex1 || changeSuccessIndex2;
    }

    private void OnDestroy()
    {
        EventManager.StopListening("UpdateUIColor", UpdateUIColor);
    }

}
