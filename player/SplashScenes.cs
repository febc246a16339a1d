// The splash scene, "LD_SPLASH" (logo and the login panel) and the SDK demo scene "Yodo1Demo".
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void BuildSplash()
    {
        GameObject canvas = Obj("Canvas", null, typeof(Canvas));
        GameObject logo = Obj("Logo", canvas.transform, typeof(Image));
        // The splash gets the logo Image by reference; the logo object itself sits under the
        // canvas.
        Obj("Splash", null, typeof(GalreNixSplash)).GetComponent<GalreNixSplash>().logo = logo.GetComponent<Image>();
    }

    private static void BuildLogin()
    {
        GameObject canvas = Obj("Canvas", null, typeof(Canvas));
        GameObject panel = Obj("Login", canvas.transform, typeof(Login));
        // The login panel starts inactive; the splash gets it below as privateLogin.
        panel.SetActive(false);
        Login login = panel.GetComponent<Login>();
        Toggle terms = Obj("TermsToggle", panel.transform, typeof(Toggle)).GetComponent<Toggle>();
        terms.onValueChanged.AddListener(login.OnToggleValueChange);
        Field(login, "tog_CheckMark", terms);
        Field(login, "m_scaler", panel.transform);
        // Three labelled buttons on the panel, each calling a Login method on click.
        Button(panel.transform, "StartButton", "Start", login.StartGameButtonDelegate);
        Button(panel.transform, "TermsButton", "Terms", login.TermsLinkButtonDelegate);
        Button(panel.transform, "PolicyButton", "Privacy policy", login.PolicyLinkButtonDelegate);

        QuavaRioSplash splash = Obj("Splash", canvas.transform, typeof(QuavaRioSplash), typeof(AudioSource)).GetComponent<QuavaRioSplash>();
        // logoFrames is an empty list, not null.
        splash.logoFrames = new System.Collections.Generic.List<Sprite>();
        splash.logoImage = Obj("Logo", splash.transform, typeof(SVGImage)).GetComponent<SVGImage>();
        splash.batImage = Obj("Bat", splash.transform, typeof(SVGImage)).GetComponent<SVGImage>();
        // The sound is the AudioSource on the splash's own object.
        splash.woofSound = splash.GetComponent<AudioSource>();
        splash.privateLogin = panel;
    }

    private static void BuildYodo1Demo()
    {
        // The demo scene holds only the ads object.
        Obj("Yodo1Ads", null, typeof(Yodo1Ads));
    }

    // A UI button with a label, its click wired as in the inspector.
    private static GameObject Button(Transform parent, string name, string label, UnityEngine.Events.UnityAction onClick)
    {
        GameObject button = Obj(name, parent, typeof(Image), typeof(Button));
        button.GetComponent<Button>().onClick.AddListener(onClick);
        // The label is a Text child named "Text", so CommandRunner's Find can tap the button by
        // its label when no object has that name.
        Obj("Text", button.transform, typeof(Text)).GetComponent<Text>().text = label;
        return button;
    }

    private static void Field(object target, string name, object value)
    {
        // Sets a private field by name through reflection; a wrong name makes GetField return null
        // and the call throw.
        target.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }
}
