// Stand-in for the Crystal safe-area plug-in's SafeArea (plug-in, not rebuilt): the phone has no notch here, so it only
// keeps the banner settings the game gives it.
using UnityEngine;

namespace Crystal
{
    public class SafeArea : MonoBehaviour
    {
        public static bool showAdvert;
        public static float advertHeight;
        public static bool forceUpdate;
    }
}
