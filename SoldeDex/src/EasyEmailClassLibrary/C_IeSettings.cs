/*
 * Turns Internet Explorer's navigation click sound on or off for the current process by enabling
 * or disabling feature 21 through urlmon's CoInternetSetFeatureEnabled, ignoring any error such as
 * a missing DLL.
 */
using System.Runtime.InteropServices;

namespace EasyEmailClassLibrary
{
    public class C_IeSettings
    {
        const int DISABLE_NAVIGATION_SOUNDS = 21;
        const int SET_FEATURE_ON_PROCESS = 0x00000002;

        [DllImport("urlmon.dll")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int CoInternetSetFeatureEnabled(
            int FeatureEntry,
            [MarshalAs(UnmanagedType.U4)] int dwFlags,
            bool fEnable);

        public static void IENavigationSound(bool enableSound)
        {
            try
            {
                // The feature switches sound off, so it is enabled when sound is not wanted.
                CoInternetSetFeatureEnabled(DISABLE_NAVIGATION_SOUNDS, SET_FEATURE_ON_PROCESS, !enableSound);
            }
            catch { }
        }
    }
}
