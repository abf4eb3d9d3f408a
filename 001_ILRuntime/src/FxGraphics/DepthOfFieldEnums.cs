using UnityEngine;

namespace FxGraphics
{
    // Quality setting for both DOF
    public enum Dof34QualitySetting
    {
        OnlyBackground = 1,
        BackgroundAndForeground
    }

    // Blur strength (detail) for both DOF effects
    public enum DofResolution
    {
        High = 2,
        /// <summary>
        /// Implicit values continue from High, so Medium is 3 and Low is 4.
        /// </summary>
        Medium,
        Low
    }

    // Determine blur strength for both DOF effects
    public enum DofBlurriness
    {
        Low = 1,
        High = 2,
        VeryHigh = 4
    }
}
