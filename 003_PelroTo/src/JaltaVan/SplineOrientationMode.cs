/*
 * Lists three spline orientation modes, numbered zero to two by declaration order.
 */
namespace JaltaVan
{
    public enum SplineOrientationMode
    {
        ManualOrientation,
        LookAtTransform,
        LookAhead,
    }

}
