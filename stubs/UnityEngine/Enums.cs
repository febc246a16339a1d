// Stand-in for UnityEngine's small enums and input structs (Unity engine, not rebuilt).
namespace UnityEngine
{
    // LinuxPlayer is what this host reports, so neither the Android nor the iOS branch runs.
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum SystemLanguage
    {
        ChineseSimplified, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish
    }

    public enum KeyCode { Escape = 27 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }
}
