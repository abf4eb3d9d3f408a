/*
 * Names property value kinds, scalar through colour, numbered from zero, with None set to -1.
 */
using System;
using UnityEngine;

namespace JaltaVan
{
    public enum PropertyTypeInfo
    {
        Int = 0,
        Long = 1,
        Float = 2,
        Double = 3,

        Bool = 4,

        Vec2 = 5,
        Vec3 = 6,
        Vec4 = 7,
        Quat = 8,

        Colour = 9,

        None = -1,
    }
}
