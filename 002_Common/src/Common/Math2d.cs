using UnityEngine;

namespace Common
{
    /// <summary>
    /// 2D shapes on the ground plane and their hit tests.
    /// </summary>
    public static class Math2d
    {
        public struct Circle
        {
            public Vector2 center;
            public float radius;

            public Circle(Vector2 center, float radius)
            {
                this.center = center;
                this.radius = radius;
            }
        }

        /// <summary>
        /// True when the point lies inside the circle or on its rim.
        /// </summary>
        public static bool CollisionTest(ref Circle circle, ref Vector2 point)
        {
            return (point - circle.center).sqrMagnitude <= circle.radius * circle.radius;
        }
    }
}
