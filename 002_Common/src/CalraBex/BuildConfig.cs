/*
 * Compile-time constants that mark this as a release build rather than a debug build.
 */
namespace CalraBex
{
    public static class BuildConfig
    {
        public const bool DebugBuild = false;
        public const bool ReleaseBuild = true;
        public const string Name = "Release";
    }
}
