using System;
using UnityEngine;

namespace SolriTra
{
    public static class BuildConfig
    {
        public static readonly String Name = Base + LuaTag + Platform;
        public const bool UseNativeLua =
#if QUARILOR_USE_NATIVELUA
            true;
#else
            false;
#endif

#if QUARILOR_DEBUG_BUILD
        const bool Debug = true;
        const string Base = "Debug";
#else // QUARILOR_DEBUG_BUILD
        const bool Debug = false;
        const string Base = "Release";
#endif // QUARILOR_DEBUG_BUILD

#if QUARILOR_USE_NATIVELUA
        const string LuaTag = " With LuaJit ";
#else // QUARILOR_USE_NATIVELUA
        const string LuaTag = "";
#endif // QUARILOR_USE_NATIVELUA

#if QUARILOR_SUPPORT_BETABUILD
        const bool BetaBuild = true;
#else // QUARILOR_SUPPORT_BETABUILD
	    const bool BetaBuild = false;
#endif // QUARILOR_SUPPORT_BETABUILD

#if UNITY_ANDROID
        const string Platform = "[Android] ";
#else // UNITY_ANDROID
	    const string Platform = "";
#endif // UNITY_ANDROID

        public const bool DebugBuild = Debug || BetaBuild;
        public const bool ReleaseBuild = !DebugBuild;
    }
}
