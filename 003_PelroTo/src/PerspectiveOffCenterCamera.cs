/*
 * Replaces the attached camera's projection with an off-center perspective frustum every
 * LateUpdate, also in edit mode. PerspectiveOffCenter builds the OpenGL-style matrix from the
 * left/right/top/bottom extents on the near plane and the camera's clip planes.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class PerspectiveOffCenterCamera : MonoBehaviour
{
    public float left = -0.2f;
    public float right = 0.2f;
    public float top = 0.2f;
    public float bottom = -0.2f;

    public void LateUpdate()
    {
        Camera c = GetComponent<Camera>();
        Matrix4x4 m = PerspectiveOffCenter(left, right, bottom, top, c.nearClipPlane, c.farClipPlane);
        c.projectionMatrix = m;
    }

    private static Matrix4x4 PerspectiveOffCenter(float left, float right, float bottom, float top, float near, float far)
    {
        // Equal left and right (or top and bottom) divide by zero. With the default ±0.2 extents
        // and near = 0.3, x = 0.6 / 0.4 = 1.5 and a = 0.
        float x = 2.0f * near / (right - left);
        float y = 2.0f * near / (top - bottom);
        float a = (right + left) / (right - left);
        float b = (top + bottom) / (top - bottom);
        float c = -(far + near) / (far - near);
        float d = -(2.0f * far * near) / (far - near);
        float e = -1.0f;

        return new Matrix4x4()
        {
            [0, 0] = x,
            [0, 1] = 0.0f,
            [0, 2] = a,
            [0, 3] = 0.0f,

            [1, 0] = 0.0f,
            [1, 1] = y,
            [1, 2] = b,
            [1, 3] = 0.0f,

            [2, 0] = 0.0f,
            [2, 1] = 0.0f,
            [2, 2] = c,
            [2, 3] = d,

            [3, 0] = 0.0f,
            [3, 1] = 0.0f,
            [3, 2] = e,
            [3, 3] = 0.0f,
        };
    }
}
