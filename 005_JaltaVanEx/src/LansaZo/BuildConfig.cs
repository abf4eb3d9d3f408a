/*
 * Compile-time constants for the build: release flag on, debug and native Lua flags off.
 */
namespace LansaZo
{
    public static class BuildConfig
    {
        public const bool DebugBuild = false;
        public const bool ReleaseBuild = true;
        public const string Name = @"Release";
        public const bool UseNativeLua = false;
    }
}
