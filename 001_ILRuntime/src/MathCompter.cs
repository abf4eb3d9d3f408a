/*
 * Static geometry helpers on Unity vectors: the distance between points, a point stepped along a
 * direction, and two tests of whether a point lies within a segment's reach.
 */
using UnityEngine;

public static class MathCompter
{
    public static float GetDistance2D_Vec2(Vector2 vec1, Vector2 vec2)
    {
        float sqrDis = (vec2 - vec1).sqrMagnitude;
        // A squared length is never negative, so this branch returns 0 only when the two points
        // coincide.
        if (sqrDis > 0)
        {
            return Mathf.Sqrt(sqrDis);
        }
        else
        {
            return 0f;
        }
    }

    public static float GetDistance2D_Vec3(Vector3 vec1, Vector3 vec2)
    {
        float sqrDis = (vec2 - vec1).sqrMagnitude;
        if (sqrDis > 0)
        {
            return Mathf.Sqrt(sqrDis);
        }
        else
        {
            return 0f;
        }
    }


    /// <summary>
    /// 在  startPoint 与 endPoint 的连线上 获得一个 该连线上 第indexPosint个距离startPoint 为 distance的一个点
    /// </summary>
    public static Vector2 GetPointWhitVector2(Vector2 startPoint, Vector2 endPoint, int indexPoint, float distance)
    {
        // Steps indexPoint times distance along the unit direction: start (0,0), end (10,0), index
        // 3 and distance 2 give (6,0). When start equals end the direction is zero, so startPoint
        // comes back.
        Vector2 resultPoint = startPoint + ((endPoint - startPoint).normalized * (float)indexPoint * distance);
        return resultPoint;
    }
    //判断point 是否在 这条线上
    public static bool PointIsBeTweenVector2(Vector2 startPoint, Vector2 endPoint, Vector2 point, bool forceCheck = false)
    {
        if (forceCheck)
        {
            // With forceCheck, the point must lie in the same direction as endPoint: the unit
            // vectors may differ by a squared length of at most 0.01, which is about 5.7 degrees.
            Vector2 normalizedVec1 = (point - startPoint).normalized;
            Vector2 normalizedVec2 = (endPoint - startPoint).normalized;
            if (point != startPoint && (normalizedVec1 - normalizedVec2).sqrMagnitude > 0.01)
            {
                return false;
            }
        }
        Vector2 toPoint = (point - startPoint);
        Vector2 toEnd = (endPoint - startPoint);
        // True when the point is strictly closer to startPoint than endPoint is: for start (0,0)
        // and end (4,0), point (3,0) gives 9 - 16 < 0 and passes while (4,0) fails. Without
        // forceCheck, (0,3) passes too.
        if (toPoint.sqrMagnitude - toEnd.sqrMagnitude < 0)
        {
            return true;
        }
        return false;
    }

    public static bool PointIsBeTweenVector2New(Vector2 startPoint, Vector2 endPoint, Vector2 point)
    {
        float minX = Mathf.Min(startPoint.x, endPoint.x);
        float maxX = Mathf.Max(startPoint.x, endPoint.x);
        float minY = Mathf.Min(startPoint.y, endPoint.y);
        float maxY = Mathf.Max(startPoint.y, endPoint.y);
        // Inclusive box test on the segment's extent: start (0,0) and end (4,2) accept (4,1) even
        // though it is off the line.
        if ((point.x >= minX) && (point.x <= maxX)&&(point.y >= minY)&&(point.y <= maxY))
        {
            return true;
        }
        return false;
    }


    public static Vector3 GetPointWhitVector3(Vector3 startPoint, Vector3 endPoint, int indexPoint, float distance)
    {
        Vector3 resultPoint = startPoint + ((endPoint - startPoint).normalized * (float)indexPoint * distance);
        return resultPoint;
    }
    //判断point 是否在 这条线上
    public static bool PointIsBeTweenVector3(Vector3 startPoint, Vector3 endPoint, Vector3 point, bool forceCheck = false)
    {
        if (forceCheck)
        {
            Vector3 normalizedVec1 = (point - startPoint).normalized;
            Vector3 normalizedVec2 = (endPoint - startPoint).normalized;
            if (point != startPoint && (normalizedVec1 - normalizedVec2).sqrMagnitude > 0.01)
            {
                return false;
            }
        }
        Vector3 toPoint = (point - startPoint);
        Vector3 toEnd = (endPoint - startPoint);
        if (toPoint.sqrMagnitude - toEnd.sqrMagnitude < 0)
        {
            return true;
        }
        return false;
    }
}
