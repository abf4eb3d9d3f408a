namespace IxriNix.ArcReactor
{
    /// <summary>
    /// 提供包含编译选项标识的类型。
    /// </summary>
    public static class BuildConfig
    {
        /// <summary>
        /// 指示是否是调试构建。
        /// </summary>
        public const bool DebugBuild =
#if DEBUG_BUILD
            true;
#else
            false;
#endif

        /// <summary>
        /// 指示是否是发行版本构建。
        /// </summary>
        public const bool ReleaseBuild =
#if RELEASE_BUILD
            true;
#else
            false;
#endif

        /// <summary>
        /// 当前构建名称。
        /// </summary>
        public const string Name =
#if DEBUG_BUILD
            "Debug";
#elif RELEASE_BUILD
            "Release";
#else
            "Unknown";
#endif

        /// <summary>
        /// 指示是否使用原生的 Lua 库。
        /// </summary>
        public const bool UseNativeLua =
#if UNITY_IOS || UNITY_EDITOR
            true;
#else
            false;
#endif
    }
}
