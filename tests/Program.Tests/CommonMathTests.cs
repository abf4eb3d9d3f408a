/*
 * Checks the MathLib scalar helpers and the sphere test against the main camera's frustum,
 * including the case where no camera exists.
 */
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class CommonMathTests
    {
        [Fact]
        public void ScalarAndAngleHelpers()
        {
            Assert.Equal(Mathf.PI / 2, MathLib.CalculateYaw(new Vector3(1, 0, 0)), 4);
            Assert.Equal(1f, MathLib.Clamp01(1.5f));
            Assert.Equal(0f, MathLib.Clamp01(-0.5f));
            Assert.Equal(2.5f, MathLib.FastAbs(-2.5f));
            Assert.Equal(8, MathLib.CeilPowerOfTwo(5));
            // The tolerance of two decimal places allows an approximate inverse square root.
            Assert.Equal(0.5f, MathLib.InvSqrt(4f), 2);
        }

        [Fact]
        public void SpheresAreTestedAgainstTheMainCameraFrustum()
        {
            EngineLoop.Reset();
            var go = new GameObject("cam");
            go.tag = "MainCamera";
            // The camera sits at the origin with no rotation and looks along +Z, so (0,0,10) is in
            // front of it and (0,0,-10) is behind it.
            go.AddComponent<Camera>();

            Assert.True(MathLib.TestSphereWithCameraFustrum(new Vector3(0, 0, 10), 1f));
            Assert.False(MathLib.TestSphereWithCameraFustrum(new Vector3(0, 0, -10), 1f));
            Assert.False(MathLib.TestSphereWithCameraFustrum(new Vector3(500, 0, 10), 1f));

            Object.DestroyImmediate(go);
            // Once the tagged camera is gone, the sphere test is false even for a point in view.
            Assert.False(MathLib.TestSphereWithCameraFustrum(new Vector3(0, 0, 10), 1f));
        }
    }
}
