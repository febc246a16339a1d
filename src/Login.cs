/*
 * Runs the login screen. The start button proceeds only while the terms toggle is on, and it then
 * calls the SDK manager's Login and flags the player as an old user. The link buttons open the
 * terms and privacy pages with no extra parameters. GameContinue loads the Gameplay scene in
 * single mode, replacing the loaded scenes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Yodo1.Purchase;
using UnityEngine.UI;

public class Login : MonoBehaviour
{
    [SerializeField] private Toggle tog_CheckMark;

    public static Login instance;

    [SerializeField] private Transform m_scaler;

    private bool IsReadPolicyAndTerms = true;

    private void Awake()
    {
        // Pushes the default flag into the toggle and syncs it, so the toggle and the flag agree
        // from the start.
        tog_CheckMark.isOn = IsReadPolicyAndTerms;
        OnToggleValueChange(IsReadPolicyAndTerms);
    }

    public static void GameContinue()
    {
        SceneManager.LoadScene("Gameplay", LoadSceneMode.Single);
    }

    public void StartGameButtonDelegate()
    {
        Debug.Log("start" + IsReadPolicyAndTerms);
        if (IsReadPolicyAndTerms)
        {
            StartGame();
        }
    }

    public void StartGame()
    {
        Yodo1SdkManager.Instance.Login();
        GameVars.oldUser = true;
    }


    public void TermsLinkButtonDelegate()
    {
        Debug.Log("term");

        var additionalParams = new Dictionary<string, string>();
        Yodo1U3dUtils.openWebPage(Yodo1SdkManager.Instance.GetTermsLink(), additionalParams);
    }
    public void PolicyLinkButtonDelegate()
    {
        var additionalParams = new Dictionary<string, string>();
        Yodo1U3dUtils.openWebPage(Yodo1SdkManager.Instance.GetPolicyLink(), additionalParams);
    }

    public void OnToggleValueChange(bool _value)
    {
        Debug.Log("value " + _value);
        // The flag is read from the toggle itself, and _value is only logged.
        IsReadPolicyAndTerms = tog_CheckMark.isOn;
    }
}
