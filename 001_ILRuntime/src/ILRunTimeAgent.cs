/*
 * Owns the single ILRuntime AppDomain that hosts the scripts and builds it on the first
 * LoadAssembly call. That call loads the DLL bytes, with optional PDB bytes for symbols. It then
 * registers cross-binding adapters and value-type binders, generated delegate bindings, the
 * GameObject and Transform redirections and the generated CLR bindings, and finally prewarms
 * "StartupState". Later calls find the domain already built, skip all of this, ignore their bytes
 * and only run the completion callback. The AppDomain property is null until the first load.
 */
using ILRuntime.Runtime.Enviorment;
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

public class ILRunTimeAgent
{
    private static AppDomain m_AppDomain;
    public static AppDomain AppDomain
    {
        get {
            return m_AppDomain;
        }
    }
    private static bool isInitAdaptor = false;

    static ILRunTimeAgent()
    {
        
    }

    private static bool isloadedAssembly = false;

    /// <summary>
    /// Coroutine form of loading into the existing domain. It passes no symbol reader provider,
    /// sets isloadedAssembly and ends on its first step. m_AppDomain must already exist, because it
    /// is not created here.
    /// </summary>
    private static IEnumerator _LoadAssembly(byte[] pbDLLData, byte[] pbPDBData)
    {
        MemoryStream fs = new MemoryStream(pbDLLData);
        MemoryStream p = null;
        if (pbPDBData != null)
        {
            p = new MemoryStream(pbPDBData);
        }

        m_AppDomain.LoadAssembly(fs, p, null);
        isloadedAssembly = true;
        yield break;
    }

    public static void LoadAssembly(byte[] dllData, byte[] pdbData, Action completed = null)
    {
        if (m_AppDomain == null)
        {
            m_AppDomain = new AppDomain();

            // dllData may be null; the domain is then created and fully bound, but no assembly is
            // loaded.
            if (dllData != null)
            {
                MemoryStream fs = new MemoryStream(dllData);

                MemoryStream p = null;

                if (pdbData != null)
                {
                    p = new MemoryStream(pdbData);
                }

                // PdbReaderProvider lets the PDB stream be read for symbols when one is given;
                // without PDB bytes, p stays null.
                m_AppDomain.LoadAssembly(fs, p, new ILRuntime.Mono.Cecil.Pdb.PdbReaderProvider());
            }
            BindingAdaptor(m_AppDomain);

            // 注册委托
            ILRuntime.Runtime.Generated.DelegatesBind.Initialize(m_AppDomain);
            GameObjectRedirection.Init(m_AppDomain);
            TransformRedirection.Init(m_AppDomain);
            // 注册Mono至Ilrun
            ILRuntime.Runtime.Generated.CLRBindings.Initialize(m_AppDomain);

            Debug.Log("ILRunTime LoadAssembly Init");
            // Prewarming comes last, after every adapter, binder, redirection and binding has been
            // registered.
            m_AppDomain.Prewarm("StartupState", false);
        }

        // completed runs synchronously on every call, whether or not the domain was created this
        // time.
        if (completed != null)
        {
            completed();
        }
    }

    /// <summary>
    /// 注册Ilrun Host环境内适配器。
    /// </summary>
    /// <param name="domain">需要被设置的Domain</param>
    public static void BindingAdaptor(AppDomain domain)
    {
        // Registers every cross-binding adapter the scripts rely on to derive from or implement
        // host types, MonoBehaviourAdapter among them, which GameObjectRedirection depends on.
        domain.RegisterCrossBindingAdaptor(new CoroutineAdapter());
        domain.RegisterCrossBindingAdaptor(new ILRuntimeCrossScript.MonoBehaviourAdapter());
        domain.RegisterCrossBindingAdaptor(new ILRuntimeCrossScript.PlayableBehaviourAdapter());
        domain.RegisterCrossBindingAdaptor(new ILRuntimeCrossScript.ActionCmdControllerAdapter());
        domain.RegisterCrossBindingAdaptor(new ILRuntimeCrossScript.BaseSceneAdapter());
        domain.RegisterCrossBindingAdaptor(new ILRuntimeCrossScript.EntityAdapter());
        domain.RegisterCrossBindingAdaptor(new ILRuntimeCrossScript.EntityFStateAdapter());
        domain.RegisterCrossBindingAdaptor(new ILRuntimeCrossScript.EntityInitInfoAdapter());
        domain.RegisterCrossBindingAdaptor(new ILRuntimeCrossScript.IEnumerator_1_SingleAdapter());
        domain.RegisterCrossBindingAdaptor(new ILRuntimeCrossScript.EntityPFSMStateAdapter());
        domain.RegisterCrossBindingAdaptor(new ILRuntimeCrossScript.EntitySkinAdapter());
        domain.RegisterCrossBindingAdaptor(new ILRuntimeCrossScript.IGameSceneAdapter());
        domain.RegisterCrossBindingAdaptor(new ILRuntimeCrossScript.IGameSceneManagerAdapter());
        domain.RegisterCrossBindingAdaptor(new ILRuntimeCrossScript.IGameStateAdapter());
        domain.RegisterCrossBindingAdaptor(new ILRuntimeCrossScript.NodeTerminalAdapter());
        domain.RegisterCrossBindingAdaptor(new ILRuntimeCrossScript.ResourceCacheAdapter());
        domain.RegisterCrossBindingAdaptor(new ILRuntimeCrossScript.TransitionStateAdapter());
        domain.RegisterCrossBindingAdaptor(new ILRuntimeCrossScript.USEventBaseAdapter());
        domain.RegisterCrossBindingAdaptor(new ILRuntimeCrossScript.BinSerializerAdapter());
        domain.RegisterCrossBindingAdaptor(new ILRuntimeCrossScript.IComparable_1_ObjectAdapter());
        domain.RegisterCrossBindingAdaptor(new ILRuntimeCrossScript.IGcGenerationStrategyAdapter());
        domain.RegisterCrossBindingAdaptor(new ILRuntimeCrossScript.IEqualityComparer_1_Int32Adapter());
        domain.RegisterCrossBindingAdaptor(new ILRuntimeCrossScript.IEqualityComparer_1_StringAdapter());

        // In addition to the adapters, these three Unity structs get value-type binders.
        domain.RegisterValueTypeBinder(typeof(UnityEngine.Vector3), new Vector3Binder());
        domain.RegisterValueTypeBinder(typeof(UnityEngine.Vector2), new Vector2Binder());
        domain.RegisterValueTypeBinder(typeof(UnityEngine.Quaternion), new QuaternionBinder());
    }

    /// <summary>
    /// 同步加载程序集文件
    /// </summary>
    /// <returns></returns>
    private static byte[] SyncLoadAssemblyFile(string pszFilePath)
    {
        byte[] buffer = null;

        // Returns null when the file does not exist. Otherwise the whole file is read into one
        // buffer sized from the stream's length.
        if (false == File.Exists(pszFilePath))
        {
            return null;
        }

        using (var stream = new FileStream(pszFilePath, FileMode.Open, FileAccess.Read))
        {
            long num = stream.Length;
            buffer = new byte[num];
            stream.Read(buffer, 0, (int)num);
        }

        return buffer;
    }
}
