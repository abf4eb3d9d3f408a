using UnityEngine;

public static partial class MathLib
{
    public const float RadianToAngleFactor = (float)(180.0 / System.Math.PI);

    /// <summary>
    /// True when the sphere is at least partly on the inner side of every plane (planes as
    /// _GetCameraFustrumPlanes fills them: unit normals pointing inside).
    /// </summary>
    public static bool TestSphereWithPlanes(GPlane[] planes, Vector3 center, float radius)
    {
        for (int i = 0; i < planes.Length; ++i)
        {
            if (planes[i].a * center.x + planes[i].b * center.y + planes[i].c * center.z + planes[i].d < -radius)
                return false;
        }
        return true;
    }
}
