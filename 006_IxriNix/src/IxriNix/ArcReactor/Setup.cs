/*
 * Starts the toolkit and answers editor-only questions about the project folders. Initialize sets
 * up asset bundle loading, a failure logger and shader warmup. It then installs two factory hooks:
 * one attaches a material cache component chosen by type name, the other builds a material state
 * machine for each skin. Glue and bundle preloading start last. The path helpers treat the
 * process's current directory as the Unity project and its parent as the project root, and the
 * Is…Project checks classify the project from those folder names.
 */
#pragma warning disable 0618

using System;
using System.IO;
using UnityEngine;
using SolriTra;
using IxriNix.Gfx;
using IxriNix.ArcReactor.Gfx.MatFX;
using PelroTo;

namespace IxriNix.ArcReactor
{
    using Common;

    /// <summary>
    /// 对 QUARILOR Toolkit 提供的功能的集成。
    /// </summary>
    public static class Setup
    {
        /// <summary>
        /// 显示 QUARILOR Toolkit 版本信息。
        /// </summary>
        public static bool ShowVersion()
        {
            // The assembly-qualified name holds the assembly name and version, so it serves as the
            // version string.
            LogFile.Instance.Log("ArcReactor version: {0}", typeof(Setup).AssemblyQualifiedName);
            return true;
        }
        /// <summary>
        /// 获取 QUARILOR Toolkit 版本信息。
        /// </summary>
        public static string GetVersion()
        {
            return typeof(Setup).AssemblyQualifiedName;
        }
        /// <summary>
        /// 初始化 QUARILOR Toolkit 。
        /// </summary>
        public static void Initialize()
        {
            AssetBundleManager.InitAPI();
            AssetLoaderEx.SetupHooks();
            AssetBundleCache.ABLoader.onLoadAssetBundleFailed = (bundlePath, fromMemory) =>
            {
                LogFile.Instance.LogError("Load AssetBundle from {0}: \"{1}\" failed!",
                    fromMemory ? "memory" : "file", bundlePath);
                // On a failed bundle load it logs where the bundle came from, dumps the loader
                // state, then logs memory after GetTotalMemory(true) forces a collection.
                AssetLoaderEx.Dump();
                LogFile.Instance.Log("GC TotalMemory: {0}", StringUtils.FormatMemorySize(GC.GetTotalMemory(true)));
            };
            Gfx.MatFX.ShaderFactory.Warmup();
            // 示例见 BaseMaterialsCache 和 MFX_Normal ，在此处增加对新 Material FX 的支持。
            {
                // The lambda captures this cache, so it is shared by every hook call. It is
                // created on the first resolved type. Names that fail to resolve are not cached
                // and are searched again on each call.
                System.Collections.Generic.Dictionary<string, Type> typeCache = null;
                BaseMaterialsCache.ImpCtorHook = (go, typeName, userData) =>
                {
                    BaseMaterialsCache ret = null;
                    typeName = typeName ?? string.Empty;
                    if (!string.IsNullOrEmpty(typeName))
                    {
                        Type rType = null;
                        if (typeCache == null || !typeCache.TryGetValue(typeName, out rType))
                        {
                            rType = Common.Utils.FindType(typeName);
                            if (rType != null)
                            {
                                typeCache = typeCache ?? new System.Collections.Generic.Dictionary<string,Type>();
                                typeCache[typeName] = rType;
                            }
                        }
                        // Only BaseMaterialsCache or a subclass is attached; any other resolved
                        // type gives null.
                        if (rType != null && (rType == typeof(BaseMaterialsCache) || rType.IsSubclassOf(typeof(BaseMaterialsCache))))
                        {
                            ret = UnityUtils.RequireComponent(go, rType) as BaseMaterialsCache;
                        }
                    }
                    else
                    {
                        // A null or empty type name attaches the default MaterialsCache.
                        ret = UnityUtils.RequireComponent<MaterialsCache>(go);
                    }
                    if (null != ret && !ret.enabled)
                    {
                        // A component that already existed but was disabled is switched back on
                        // before being returned.
                        ret.enabled = true;
                    }
                    return ret;
                };
                EntitySkin.ImpCtorHook = skin =>
                {
                    // The state list is pooled and released by the using block, and the FSM is
                    // sized to the nine states added.
                    using (var stateList = GlobalBuffer<Common.FSMState<uint>>.Get())
                    {
                        // Write Your Custom Material FX Factory Here.
                        stateList.Add(new MFX_Simple());
                        stateList.Add(new MFX_Normal());
                        stateList.Add(new MFX_FadeIn());
                        stateList.Add(new MFX_FadeOut());
                        stateList.Add(new MFX_Dissolve());
                        stateList.Add(new MFX_Petrifaction());
                        stateList.Add(new MFX_PetrifactionOut());
                        stateList.Add(new MFX_GrayModel());
                        stateList.Add(new MFX_GrayModelOut());
                        var matFSM = new MaterialFSM(skin, stateList.Count);
                        matFSM.AddStates(stateList);
                        matFSM.SetDefaultStateId(0);
                        matFSM.Init(null);
                        // When GPU skinning is enabled, every new skin FSM uses technique T1.
                        if (Glue.GPUSkinningVSEnabled)
                        {
                            matFSM.SetTechnique(IxriNix.Gfx.MatFX.Technique.T1);
                        }
                        return matFSM;
                    }
                };
            }
            // 初始化附加的 Unity 功能集成，与 PelroTo 无关。
            Glue.Initialize();
            // Runs last, after every hook above is installed.
            AssetBundlePreLoad.Initialize();
        }

        /// <summary>
        /// 获取项目根目录下的绝对路径。（不以“/”结尾）
        /// </summary>
        public static string GetProjectRootPath()
        {
            if (Application.isEditor)
            {
                // In the editor the root is the parent of the current directory. For example,
                // "C:\work\game\client" gives "C:/work/game". If that path does not exist, the
                // unresolved string ending in "/.." is returned.
                var rootPath = Environment.CurrentDirectory.Replace('\\', '/') + "/..";
                if (Directory.Exists(rootPath))
                {
                    rootPath = Path.GetFullPath(rootPath);
                    return rootPath.Replace('\\', '/');
                }
                return rootPath;
            }
            else
            {
                // Outside the editor this logs an error and returns an empty string.
                LogFile.Instance.LogError("GetProjectRootPath is only supported in editor mode!");
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取项目根目录中unity工程目录下的绝对路径。（不以“/”结尾）
        /// </summary>
        public static string GetProjectUnityRootPath()
        {
            if (Application.isEditor)
            {
                // The Unity project path is the current directory itself, with slashes normalized.
                var rootPath = Environment.CurrentDirectory.Replace('\\', '/');
                if (Directory.Exists(rootPath))
                {
                    rootPath = Path.GetFullPath(rootPath);
                    return rootPath.Replace('\\', '/');
                }
                return rootPath;
            }
            else
            {
                LogFile.Instance.LogError("GetProjectUnityRootPath is only supported in editor mode!");
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取项目根目录名称。
        /// </summary>
        public static string GetProjectRootName()
        {
            if (Application.isEditor)
            {
                var rootPath = GetProjectRootPath().TrimEnd('/');
                // Takes the last path segment, so "C:/work/game" yields "game". TrimEnd handles a
                // trailing slash.
                return rootPath.Substring(rootPath.LastIndexOf('/') + 1);
            }
            else
            {
                LogFile.Instance.LogError("GetProjectRootName is only supported in editor mode!");
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取项目根目录中unity工程名称。
        /// </summary>
        public static string GetProjectUnityRootName()
        {
            if (Application.isEditor)
            {
                var rootPath = GetProjectUnityRootPath().TrimEnd('/');
                return rootPath.Substring(rootPath.LastIndexOf('/') + 1);
            }
            else
            {
                LogFile.Instance.LogError("GetProjectUnityRootName is only supported in editor mode!");
                return string.Empty;
            }
        }
        
        private const string BuildProject_NameTag = "_build";
        
        private const string SourceCodeProject_NameTag = "src_";
        
        /// <summary>
        /// 判断是否为构建项目
        /// </summary>
        public static bool IsBuildProject()
        {
            // For example, a Unity folder named "client_build" marks a build project.
            return Application.isEditor && GetProjectUnityRootName().EndsWith(BuildProject_NameTag);
        }

        /// <summary>
        /// 判断是否为源项目
        /// </summary>
        public static bool IsSourceCodeProject()
        {
            // Here the root folder's name, not the Unity folder's, is tested, for a "src_" prefix.
            return Application.isEditor && GetProjectRootName().StartsWith(SourceCodeProject_NameTag);
        }
        
        /// <summary>
        /// 判断是否为资源项目
        /// </summary>
        public static bool IsMainProject()
        {
            // Outside the editor every run counts as the main project. In the editor it is main
            // only when neither folder tag matches.
            return !Application.isEditor || (!IsBuildProject() && !IsSourceCodeProject());
        }
    }
}
