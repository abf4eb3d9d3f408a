// Stand-in for the engine's display and device settings: Screen (a 1280x720 window),
// ScreenOrientation, SleepTimeout, SystemInfo (read from this
// machine), QualitySettings, RenderSettings and LightmapSettings. Values set are kept; nothing is shown.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5,
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public sealed class Screen
    {
        static int s_width = 1280, s_height = 720;
        static ScreenOrientation s_orientation = ScreenOrientation.LandscapeLeft;

        /// <summary>
        /// Width and height stay fixed at 1280x720 here, unlike Unity, where they report the
        /// current window or display size.
        /// </summary>
        public static int width { get { return s_width; } }
        public static int height { get { return s_height; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;

        public static ScreenOrientation orientation
        {
            get { return s_orientation; }
            // AutoRotation keeps the current physical orientation
            set { if (value != ScreenOrientation.AutoRotation && value != ScreenOrientation.Unknown) s_orientation = value; }
        }
    }

    public sealed class SystemInfo
    {
        static string s_deviceId;

        // a stable id for this machine: a hash of its machine id (or its host name)
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_deviceId == null)
                {
                    string seed = null;
                    try { if (File.Exists("/etc/machine-id")) seed = File.ReadAllText("/etc/machine-id").Trim(); } catch (Exception) { }
                    if (string.IsNullOrEmpty(seed)) seed = Environment.MachineName;
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(seed));
                    StringBuilder sb = new StringBuilder();
                    foreach (byte b in hash) sb.Append(b.ToString("x2"));
                    s_deviceId = sb.ToString();
                }
                return s_deviceId;
            }
        }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static bool supportsImageEffects { get { return true; } }
        /// <summary>
        /// The size limit is a fixed 8192 here, whereas Unity reads it from the graphics device.
        /// </summary>
        public static int maxTextureSize { get { return 8192; } }
        /// <summary>
        /// Any format is reported as supported here, unlike Unity, which asks the graphics device.
        /// </summary>
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
    }

    public sealed class QualitySettings
    {
        public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
        public static int asyncUploadTimeSlice { get; set; } = 2;
        public static int asyncUploadBufferSize { get; set; } = 4;
    }

    public sealed class RenderSettings
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; } = 0f;
        public static float fogEndDistance { get; set; } = 300f;
        public static UnityEngine.Rendering.AmbientMode ambientMode { get; set; } = UnityEngine.Rendering.AmbientMode.Skybox;
        public static Color ambientSkyColor { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
        public static Color ambientEquatorColor { get; set; } = new Color(0.114f, 0.125f, 0.133f, 1f);
        public static Color ambientGroundColor { get; set; } = new Color(0.047f, 0.043f, 0.035f, 1f);
        public static Color ambientLight { get { return ambientSkyColor; } set { ambientSkyColor = value; } }
        public static float ambientIntensity { get; set; } = 1f;
        public static UnityEngine.Rendering.SphericalHarmonicsL2 ambientProbe { get; set; }
        public static Cubemap customReflection { get; set; }
        public static UnityEngine.Rendering.DefaultReflectionMode defaultReflectionMode { get; set; }
        public static int defaultReflectionResolution { get; set; } = 128;
        public static float reflectionIntensity { get; set; } = 1f;
        public static int reflectionBounces { get; set; } = 1;
        public static float haloStrength { get; set; } = 0.5f;
        public static float flareStrength { get; set; } = 1f;
        public static float flareFadeSpeed { get; set; } = 3f;
        public static Material skybox { get; set; }
        public static Light sun { get; set; }
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
        public Texture2D lightmapDir { get; set; }
        public Texture2D shadowMask { get; set; }
    }

    public sealed class LightmapSettings
    {
        static LightmapData[] s_lightmaps = new LightmapData[0];

        public static LightmapData[] lightmaps
        {
            get { return (LightmapData[])s_lightmaps.Clone(); }
            set { s_lightmaps = value == null ? new LightmapData[0] : (LightmapData[])value.Clone(); }
        }
    }
}
