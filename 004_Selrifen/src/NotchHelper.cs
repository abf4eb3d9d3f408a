/*
 * Computes a horizontal UI inset for screens with a notch and writes it to UIRoot.AnchorX, then
 * logs the values used.
 */
using UnityEngine;

public static class NotchHelper
{
    public static void FitNotchUIRoot(UIRoot uiroot)
    {
    }

    static void FitNotch(UIRoot uiroot, bool hasNotch, int notchHeight)
    {
        if (hasNotch)
        {
            string log;

            int width = Screen.width;

            if (notchHeight > 0)
            {
                // Converts the notch height plus 5 from screen pixels to UIRoot units, rounds, and
                // adds 5. Notch 80, width 1920 and manualWidth 1280 give 85/1920*1280 + 0.5 =
                // 57.17, so 57, then 62.
                uiroot.AnchorX = (int)((notchHeight + 5) / (width * 1.0f) * uiroot.manualWidth + 0.5f) + 5;

                log = string.Format("_FitNotchAndroid 1 AnchorX:{0} width:{1}  manualWidth:{2}", uiroot.AnchorX, width, uiroot.manualWidth);
            }
            else
            {
                // Without a known height, the inset is 4% of manualWidth: 1280 gives 51.2 + 0.5 =
                // 51.7, so 51, then 56.
                uiroot.AnchorX = (int)(uiroot.manualWidth * 0.04f + 0.5f) + 5;

                log = string.Format("_FitNotchAndroid 2 AnchorX:{0} width:{1}  manualWidth:{2}", uiroot.AnchorX, width, uiroot.manualWidth);
            }

            UnityEngine.Debug.Log(log);
        }
    }
}
