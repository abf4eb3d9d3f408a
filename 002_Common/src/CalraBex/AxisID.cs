/*
 * Numbers the axes X to W from zero; AxisMask gives each axis the bit 1 << id.
 */
namespace CalraBex
{
    public enum AxisID
    {
        X,
        Y,
        Z,
        W,
    }

    public enum AxisMask
    {
        None        = 0,
        X           = 1 << (int)AxisID.X,
        Y           = 1 << (int)AxisID.Y,
        Z           = 1 << (int)AxisID.Z,
        W           = 1 << (int)AxisID.W,
        XY          = X | Y,
        XYZ         = XY | Z,
        /// <summary>
        /// Same value as XYZ (7); the name's order does not change the bits.
        /// </summary>
        ZYX         = XYZ,
        XYZW        = XYZ | W,
        ALL         = XYZW,
    }
}
