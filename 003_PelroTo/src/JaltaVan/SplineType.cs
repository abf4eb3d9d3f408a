/*
 * Lists four spline kinds, from straight line to Catmull-Rom, numbered zero upward.
 */
using UnityEngine;

namespace JaltaVan
{
    public enum SplineType
    {
        StraightLine,
        QuadraticBezier,
        CubicBezier,
        CatmullRom,
    }
}
