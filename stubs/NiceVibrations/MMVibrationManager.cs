// Stand-in for the Nice Vibrations haptics plug-in (MoreMountains.NiceVibrations; device feature, not rebuilt): a haptic
// only keeps its type in lastHaptic.
namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { MediumImpact, HeavyImpact }

    public static class MMVibrationManager
    {
        public static HapticTypes? lastHaptic;

        public static void iOSInitializeHaptics() { }

        public static void Haptic(HapticTypes type, bool defaultToRegularVibrate = false) { lastHaptic = type; }
    }
}
