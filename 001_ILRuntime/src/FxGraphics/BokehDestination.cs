/*
 * Bokeh targets; the value 3 is Background 1 plus Foreground 2.
 */
using UnityEngine;

namespace FxGraphics
{
    public enum BokehDestination
    {
        Background = 1,
        Foreground = 2,
        BackgroundAndForeground = 3
    }
}
