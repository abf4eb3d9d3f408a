// Stand-in for the engine's display and device settings: Screen (a 1280x720 window, settable
// through SetResolution), Resolution, ScreenOrientation, SleepTimeout, SystemInfo (read from this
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

    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public sealed class Screen
    {
        static int s_width = 1280, s_height = 720;
        static bool s_fullScreen;
        static ScreenOrientation s_orientation = ScreenOrientation.LandscapeLeft;

        public static int width { get { return s_width; } }
        public static int height { get { return s_height; } }
        public static float dpi { get; set; } = 96f;
        public static bool fullScreen { get { return s_fullScreen; } set { s_fullScreen = value; } }
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.Windowed;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static bool showCursor { get; set; } = true;
        public static Rect safeArea { get { return new Rect(0f, 0f, s_width, s_height); } }

        public static ScreenOrientation orientation
        {
            get { return s_orientation; }
            // AutoRotation keeps the current physical orientation
            set { if (value != ScreenOrientation.AutoRotation && value != ScreenOrientation.Unknown) s_orientation = value; }
        }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = s_width, height = s_height, refreshRate = 60 }; }
        }
        public static Resolution[] resolutions { get { return new[] { currentResolution }; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_width = width; s_height = height; s_fullScreen = fullscreen;
        }
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            SetResolution(width, height, fullscreen);
        }
        public static void SetResolution(int width, int height, FullScreenMode mode)
        {
            SetResolution(width, height, mode != FullScreenMode.Windowed);
            fullScreenMode = mode;
        }
    }

    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
    public enum OperatingSystemFamily { Other = 0, MacOSX = 1, Windows = 2, Linux = 3 }

    public sealed class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";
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
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return "PC"; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string operatingSystem { get { return Environment.OSVersion.VersionString; } }
        public static OperatingSystemFamily operatingSystemFamily
        {
            get
            {
                if (OperatingSystem.IsWindows()) return OperatingSystemFamily.Windows;
                if (OperatingSystem.IsLinux()) return OperatingSystemFamily.Linux;
                if (OperatingSystem.IsMacOS()) return OperatingSystemFamily.MacOSX;
                return OperatingSystemFamily.Other;
            }
        }
        public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static int processorFrequency { get { return 0; } }
        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }
        public static int graphicsMemorySize { get { return 1024; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVendor { get { return "None"; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static string graphicsDeviceVersion { get { return "NULL 1.0"; } }
        public static UnityEngine.Rendering.GraphicsDeviceType graphicsDeviceType { get { return UnityEngine.Rendering.GraphicsDeviceType.Null; } }
        public static int graphicsShaderLevel { get { return 50; } }
        public static bool graphicsMultiThreaded { get { return false; } }
        public static bool supportsImageEffects { get { return true; } }
        public static bool supportsRenderTextures { get { return true; } }
        public static bool supportsShadows { get { return true; } }
        public static bool supportsInstancing { get { return true; } }
        public static bool supportsComputeShaders { get { return false; } }
        public static bool supportsGyroscope { get { return false; } }
        public static bool supportsAccelerometer { get { return false; } }
        public static bool supportsVibration { get { return false; } }
        public static bool supportsLocationService { get { return false; } }
        public static int supportedRenderTargetCount { get { return 8; } }
        public static int maxTextureSize { get { return 8192; } }
        public static int maxCubemapSize { get { return 8192; } }
        public static float batteryLevel { get { return -1f; } }
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
        public static bool SupportsTextureFormat(TextureFormat format) { return true; }
    }

    public sealed class QualitySettings
    {
        static readonly string[] s_names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static int s_level = 3;

        public static string[] names { get { return (string[])s_names.Clone(); } }
        public static int GetQualityLevel() { return s_level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            s_level = Mathf.Clamp(index, 0, s_names.Length - 1);
        }
        public static void IncreaseLevel() { SetQualityLevel(s_level + 1); }
        public static void DecreaseLevel() { SetQualityLevel(s_level - 1); }

        public static int pixelLightCount { get; set; } = 4;
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.Medium;
        public static float shadowDistance { get; set; } = 40f;
        public static int shadowCascades { get; set; } = 1;
        public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
        public static int masterTextureLimit { get; set; }
        public static int antiAliasing { get; set; }
        public static int vSyncCount { get; set; } = 1;
        public static float lodBias { get; set; } = 1f;
        public static int maximumLODLevel { get; set; }
        public static bool softParticles { get; set; }
        public static bool realtimeReflectionProbes { get; set; }
        public static bool billboardsFaceCameraPosition { get; set; }
        public static int particleRaycastBudget { get; set; } = 256;
        public static int asyncUploadTimeSlice { get; set; } = 2;
        public static int asyncUploadBufferSize { get; set; } = 4;
        public static SkinQuality skinWeights { get; set; } = SkinQuality.Bone4;
        public static SkinQuality blendWeights { get { return skinWeights; } set { skinWeights = value; } }
        public static ColorSpace activeColorSpace { get { return ColorSpace.Gamma; } }
        public static ColorSpace desiredColorSpace { get { return ColorSpace.Gamma; } }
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
        public Texture2D lightmapLight { get { return lightmapColor; } set { lightmapColor = value; } }
        public Texture2D lightmapFar { get { return lightmapColor; } set { lightmapColor = value; } }
        public Texture2D lightmapNear { get { return lightmapDir; } set { lightmapDir = value; } }
    }

    public sealed class LightmapSettings
    {
        static LightmapData[] s_lightmaps = new LightmapData[0];

        public static LightmapData[] lightmaps
        {
            get { return (LightmapData[])s_lightmaps.Clone(); }
            set { s_lightmaps = value == null ? new LightmapData[0] : (LightmapData[])value.Clone(); }
        }
        public static LightmapsMode lightmapsMode { get; set; } = LightmapsMode.NonDirectional;
    }
}
