/*
 * A static front for an asset-loading manager whose behaviour is supplied at runtime by assigning
 * the public Func_* delegate fields, which all start as null. Each public method calls its
 * delegate when one is set and otherwise returns a fixed fallback such as false, 0, 0f or null, so
 * callers can use the API before any implementation is installed. Frame-rate and loading-time
 * reporting instead fall back to a lazily created FPSCounter, which Update ticks and which
 * BeginLoading and EndLoading drive. SetBundlePreLoadNotifyCallback is the one member that uses no
 * delegate field: it goes through Utils.RflxStaticCall with a named type and method.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace SolriTra
{
    /// <summary>
    /// 资源加载管理器
    /// </summary>
    public static class ABMApi
    {
        // 同步加载接口
        public delegate bool FP_BeginLoading();
        /// <summary>
        /// Assigned from outside; while this is null, BeginLoading falls back to the FPSCounter.
        /// </summary>
        public static FP_BeginLoading Func_BeginLoading = null;
        
        public delegate bool FP_CancelLoading(uint id);
        /// <summary>
        /// Cancel, progress and async load share uint ids; without delegates LoadAsync returns 0,
        /// progress is 0f and cancel reports false.
        /// </summary>
        public static FP_CancelLoading Func_CancelLoading = null;
        
        public delegate long FP_ClearBundleCachedFiles();
        public static FP_ClearBundleCachedFiles Func_ClearBundleCachedFiles = null;
        
        public delegate bool FP_Create();
        /// <summary>
        /// The Create wrapper is void, so the bool this delegate returns is discarded.
        /// </summary>
        public static FP_Create Func_Create = null;
        
        public delegate void FP_Destroy();
        public static FP_Destroy Func_Destroy = null;
        
        public delegate void FP_EnableSweep(bool enable);
        /// <summary>
        /// Paired with Func_IsSweepEnabled behind the sweepEnabled property; setting the property
        /// while this is null does nothing.
        /// </summary>
        public static FP_EnableSweep Func_EnableSweep = null;
        
        public delegate bool FP_EndLoading();
        public static FP_EndLoading Func_EndLoading = null;
        
        public delegate bool FP_Exists(string assetPath);
        public static FP_Exists Func_Exists = null;
        
        public delegate uint FP_GenFakeAsyncId();
        /// <summary>
        /// Without this delegate, GenFakeAsyncId returns the same constant on every call.
        /// </summary>
        public static FP_GenFakeAsyncId Func_GenFakeAsyncId = null;
        
        public delegate List<string> FP_GetAllBundleIdList(List<string> bundleList);
        public static FP_GetAllBundleIdList Func_GetAllBundleIdList = null;
        
        public delegate float FP_GetAvgFPS();
        public static FP_GetAvgFPS Func_GetAvgFPS = null;
        
        public delegate float FP_GetFPS();
        public static FP_GetFPS Func_GetFPS = null;
        
        public delegate float FP_GetLoadingProgress(uint id);
        public static FP_GetLoadingProgress Func_GetLoadingProgress = null;
        
        public delegate long FP_GetLoadingTimeMSPerFrame();
        /// <summary>
        /// Read by loadingTimeMSPerFrame, which uses the FPSCounter value while this is null.
        /// </summary>
        public static FP_GetLoadingTimeMSPerFrame Func_GetLoadingTimeMSPerFrame = null;
        
        public delegate bool FP_HasLoaded();
        public static FP_HasLoaded Func_HasLoaded = null;
        
        public delegate bool FP_IsSweepEnabled();
        public static FP_IsSweepEnabled Func_IsSweepEnabled = null;
        
        public delegate bool FP_IsValid();
        public static FP_IsValid Func_IsValid = null;

        public delegate AssetObject FP_Load(string assetPath, Type type, AssetLoadFlag flags);
        public static FP_Load Func_Load = null;

        public delegate uint FP_LoadAsync(string assetPath, Action<AssetObject> asyncCallback, Type type, AssetLoadFlag flags, ThreadPriority priority);
        public static FP_LoadAsync Func_LoadAsync = null;

        public delegate bool FP_LoadManifest(string fullPath, bool removeDefaultBundleDependencies);
        public static FP_LoadManifest Func_LoadManifest = null;
        
        public delegate void FP_OnEditorGUI(Rect position);
        public static FP_OnEditorGUI Func_OnEditorGUI = null;
        
        public delegate bool FP_RefBundle(string id, string[] depIds);
        /// <summary>
        /// AssetObject's constructor calls RefBundle once when it has a bundle ref, and its
        /// UnloadAsset calls UnrefBundle once before clearing that ref, so both reach these two
        /// delegates in pairs.
        /// </summary>
        public static FP_RefBundle Func_RefBundle = null;
        
        public delegate bool FP_RegisterAssetMonitor(string path, Action<string> notifyCallback);
        public static FP_RegisterAssetMonitor Func_RegisterAssetMonitor = null;

        public delegate void FP_SetDebugMode(bool debug);
        public static FP_SetDebugMode Func_SetDebugMode = null;
        
        public delegate int FP_Sweep(bool force);
        public static FP_Sweep Func_Sweep = null;
        
        public delegate bool FP_UnrefBundle(string id, string[] depIds);
        public static FP_UnrefBundle Func_UnrefBundle = null;
        
        public delegate void FP_Update();
        /// <summary>
        /// When this is set, Update calls only this delegate and no longer ticks the FPSCounter.
        /// </summary>
        public static FP_Update Func_Update = null;

        //
        // 属性
        //
        
        /// <summary>
        /// 标识当前资源管理器是否有效
        /// </summary>
        public static bool valid { get { return Func_IsValid != null && Func_IsValid(); } }

        /// <summary>
        /// 标识当前资源管理器是否已经加载过资源
        /// </summary>
        public static bool loaded { get { return Func_HasLoaded != null && Func_HasLoaded(); } }

        /// <summary>
        /// 当前是否开启了扫描
        /// </summary>
        public static bool sweepEnabled
        {
            // Reads false while no query delegate is installed, even after a value was written
            // through the setter.
            get { return Func_IsSweepEnabled != null && Func_IsSweepEnabled(); }
            set { if (Func_EnableSweep != null) Func_EnableSweep(value); }
        }
        
        private static FPSCounter __fpsCounter = null;

        private static FPSCounter _fpsCounter {
            // Created on first access and reused afterwards, so every timing fallback reads the
            // same counter.
            get { if (__fpsCounter == null) { __fpsCounter = new FPSCounter(); } return __fpsCounter; }
        }

        /// <summary>
        /// 当前帧资产加载耗时
        /// </summary>
        public static long loadingTimeMSPerFrame { get { return Func_GetLoadingTimeMSPerFrame != null ? Func_GetLoadingTimeMSPerFrame() : _fpsCounter.loadingTimeMSPerFrame; } }

        /// <summary>
        /// 当前帧率
        /// </summary>
        public static float fps { get { return Func_GetFPS != null ? Func_GetFPS() : _fpsCounter.fps; } }

        /// <summary>
        /// 平均帧率
        /// </summary>
        public static float avgFps { get { return Func_GetAvgFPS != null ? Func_GetAvgFPS() : _fpsCounter.avgFps; } }
        
        //
        // Public APIs
        //
        
        /// <summary>
        /// 设置是否开启DEBUG模式
        /// </summary>
        /// <param name="debug"></param>
		public static void SetDebugMode(bool debug)
		{
		    // Silently ignored when no implementation is installed.
		    if (Func_SetDebugMode != null)
		    {
		        Func_SetDebugMode(debug);
		    }
		}

		/// <summary>
		/// 为开始进行资产加载作准备
		/// </summary>
		/// <returns></returns>
		public static bool BeginLoading()
		{
		    if (Func_BeginLoading != null)
		    {
		        return Func_BeginLoading();
            }
		    // Falls back to the counter, created here on demand, and returns its BeginLoading
		    // result.
		    return _fpsCounter != null && _fpsCounter.BeginLoading();
		}

		/// <summary>
		/// 结束资产加载
		/// </summary>
		/// <returns></returns>
		public static bool EndLoading()
		{
		    if (Func_EndLoading != null)
		    {
		        return Func_EndLoading();
		    }
		    // Mirrors BeginLoading: without a delegate, the counter's EndLoading result is
		    // returned.
		    return _fpsCounter != null && _fpsCounter.EndLoading();
        }

		/// <summary>
		/// 加载资源文件列表
		/// </summary>
		/// <param name="fullPath"></param>
		/// <param name="removeDefaultBundleDependencies"></param>
		/// <returns></returns>
		public static bool LoadManifest(string fullPath = null, bool removeDefaultBundleDependencies = false)
		{
		    if (Func_LoadManifest != null)
		    {
		        // Both arguments pass through unchanged, including a null fullPath from the
		        // default parameter; without a delegate the manifest counts as not loaded.
		        return Func_LoadManifest(fullPath, removeDefaultBundleDependencies);
		    }
		    return false;
		}
        
        /// <summary>
        /// 获取所有Bundle ID的列表
        /// </summary>
        /// <returns></returns>
		public static List<string> GetAllBundleIdList(List<string> bundleList)
		{
		    if (Func_GetAllBundleIdList != null)
		    {
                // The caller's list goes to the implementation and its result is returned as is;
                // with nothing installed the result is null, which callers must handle.
                return Func_GetAllBundleIdList(bundleList);
		    }
		    return null;
        }

		/// <summary>
		/// 为给定资源加载路径注册资源监视监听者
		/// </summary>
		/// <param name="path"></param>
		/// <param name="notifyCallback"></param>
		/// <returns></returns>
		public static bool RegisterAssetMonitor(string path, Action<string> notifyCallback)
		{
		    if (Func_RegisterAssetMonitor != null)
		    {
		        return Func_RegisterAssetMonitor(path, notifyCallback);
		    }
		    return false;
        }

        /// <summary>
        /// 异步加载资源
        /// </summary>
        /// <param name="assetPath"></param>
        /// <param name="asyncCallback"></param>
        /// <param name="type"></param>
        /// <param name="flags"></param>
        /// <param name="priority"></param>
        /// <returns></returns>
		public static uint LoadAsync(string assetPath, Action<AssetObject> asyncCallback, Type type = null, AssetLoadFlag flags = AssetLoadFlag.None, ThreadPriority priority = ThreadPriority.Normal)
		{
            if(Func_LoadAsync != null)
            {
                // When omitted, type is null, flags is None and priority is Normal; with no loader
                // the id is 0 and asyncCallback is never invoked.
                return Func_LoadAsync(assetPath, asyncCallback, type, flags, priority);
            }
		    return 0;
        }

        /// <summary>
        /// 加载资源
        /// </summary>
        /// <param name="assetPath"></param>
        /// <param name="type"></param>
        /// <param name="flags"></param>
        /// <returns></returns>
		public static AssetObject Load(string assetPath, Type type = null, AssetLoadFlag flags = AssetLoadFlag.None)
        {
            if(Func_Load != null)
            {
                return Func_Load(assetPath, type, flags);
            }
		    return null;
        }

		/// <summary>
		/// 检查某资源是否存在
		/// </summary>
		/// <param name="assetPath"></param>
		/// <returns></returns>
		public static bool Exists(string assetPath)
		{
		    if (Func_Exists != null)
		    {
		        return Func_Exists(assetPath);
		    }
		    return false;
		}

		/// <summary>
		/// 获取资源加载进度，
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static float GetLoadingProgress(uint id)
		{
		    if (Func_GetLoadingProgress != null)
		    {
		        return Func_GetLoadingProgress(id);
		    }
		    return 0f;
		}

		/// <summary>
		/// 取消指定Id的异步加载
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static bool CancelLoading(uint id)
		{
		    if (Func_CancelLoading != null)
		    {
		        return Func_CancelLoading(id);
		    }
		    return false;
		}
        
		public static void Create()
        {
            if(Func_Create != null)
            {
                Func_Create();
            }
        }

		public static void Destroy()
        {
            if(Func_Destroy != null)
            {
                Func_Destroy();
            }
        }

		public static void Update()
        {
            if(Func_Update != null)
            {
                // Returning here keeps the FPSCounter from also being ticked while a manager
                // handles updates.
                Func_Update();
                return;
            }
            _fpsCounter.Update();
        }

		/// <summary>
		/// 分配伪异步加载ID
		/// </summary>
		/// <returns></returns>
		public static uint GenFakeAsyncId()
		{
		    if (Func_GenFakeAsyncId != null)
		    {
		        return Func_GenFakeAsyncId();
		    }
		    // A fixed constant returned on every call when no generator is installed; it differs
		    // from the 0 that LoadAsync returns without a loader.
		    return 0x80000000;
		}

		public static void OnEditorGUI(Rect position)
		{
		    if (Func_OnEditorGUI != null)
		    {
		        Func_OnEditorGUI(position);
            }
		}

		/// <summary>
		/// 清空Bundle缓存
		/// </summary>
		/// <returns></returns>
        public static long ClearBundleCachedFiles()
		{
		    if (Func_ClearBundleCachedFiles != null)
		    {
		        return Func_ClearBundleCachedFiles();
		    }
		    return 0;
		}
        
		public static int Sweep(bool force)
        {
            if (Func_Sweep != null)
            {
                // force is passed through unchanged; without an implementation 0 is returned.
                return Func_Sweep(force);
            }
            return 0;
        }

		/// <summary>
		/// 添加AssetBundle引用
		/// </summary>
		/// <param name="id"></param>
		/// <param name="depIds"></param>
		/// <returns></returns>
		public static bool RefBundle(string id, string[] depIds)
		{
		    if (Func_RefBundle != null)
		    {
		        // id and depIds go to the implementation unchanged; without one, false is returned
		        // and no reference is recorded.
		        return Func_RefBundle(id, depIds);
		    }
		    return false;
		}

		/// <summary>
		/// 移除AssetBundle引用
		/// </summary>
		/// <param name="id"></param>
		/// <param name="depIds"></param>
		/// <returns></returns>
		public static bool UnrefBundle(string id, string[] depIds)
		{
		    if (Func_UnrefBundle != null)
		    {
		        return Func_UnrefBundle(id, depIds);
		    }
		    return false;
		}
        
        /// <summary>
        /// 设置Bundle资源预加载Hook
        /// </summary>
        /// <param name="callback"></param>
		public static Func<string, bool, string> SetBundlePreLoadNotifyCallback(Func<string, bool, string> callback)
		{
            // The type name, method name, a one-element argument array holding callback, and the
            // final string go to Utils.RflxStaticCall as given. The result is converted with as,
            // so a null or differently typed return becomes null.
            return Utils.RflxStaticCall("IxriNix.ArcReactor.AssetBundleCache", "SetBundlePreLoadNotifyCallback", new object[] { callback }, "GalreRen") as Func<string, bool, string>;
        }
    }
}
