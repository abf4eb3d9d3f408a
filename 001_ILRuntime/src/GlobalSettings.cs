/*
 * Holds global camera parameters as one static struct value with fixed defaults, plus the
 * enableISOTiledMap flag, which Setup sets to false.
 */
using UnityEngine;

public static class GlobalSettings
{
    /// <summary>
    /// Camera here names the nested struct, not UnityEngine.Camera, because nested types are found
    /// first inside this class.
    /// </summary>
    public static Camera camera = new Camera
    {
        orthoNearClipPlane = 0.0f,
        orthoFarClipPlane = 100.0f,
        orthographicSize = 8.0f,
        nearClipPlane = 0.1f,
        farClipPlane = 1000.0f,
        fov = 60.0f,
        isoOrbitDistance = 50.0f,
    };

    public static bool enableISOTiledMap = false;

    #region Engine pipline

    public static void Setup()
    {
        enableISOTiledMap = false;
    }

    #endregion

    #region Structs

    public struct Camera
    {
        public float orthoNearClipPlane;
        public float orthoFarClipPlane;
        public float orthographicSize;

        public float nearClipPlane;
        public float farClipPlane;
        public float fov;
        public float isoOrbitDistance;
    }

    #endregion
}
