/*
 * Runs registered callbacks during Update through a singleton whose DefaultExecutionOrder of -100
 * puts it ahead of scripts at the default order 0. OnInitialize publishes the Register/Unregister
 * pair to Common.UnityUtils and starts disabled. The first registration enables the component, and
 * it disables itself when unregistering leaves the group empty or when the group's Update returns
 * 0.
 */
using System;
using UnityEngine;

using CalraBex;
using SystemEX;

[ExecuteInEditMode]
[DefaultExecutionOrder(-100)]
public class PreUpdateProxy : MonoSingleton<PreUpdateProxy>
{
    private Launcher.UpdateCallbackGroup m_group = new Launcher.UpdateCallbackGroup();

    /// <summary>
    /// The order matters: index 0 registers and index 1 unregisters.
    /// </summary>
    private static System.Func<System.Action, int, bool>[] _RegFunc = {Register, Unregister};
    public static System.Func<System.Action, int, bool>[] GetRegs()
    {
        return _RegFunc;
    }

    public static bool Register(System.Action func, int orderId = int.MaxValue)
    {
        var instance = sharedInstance;
        if (instance != null && instance.m_group != null)
        {
            instance.m_group.Register(func, orderId);
            // A count of 1 means this was the first callback, so Update resumes.
            if (instance.m_group.Count == 1)
                instance.enabled = true;

            return true;
        }

        return false;
    }

    public static bool Unregister(System.Action func, int orderId = int.MaxValue)
    {
        var instance = sharedInstance;
        if (instance != null && instance.m_group != null)
        {
            var ret = instance.m_group.Unregister(func, orderId);
            if (instance.m_group.Count == 0)
                instance.enabled = false;

            return ret;
        }

        return false;
    }

    void Update()
    {
        if (m_group.Update() == 0)
        {
            enabled = false;
        }
    }

    protected override void OnInitialize()
    {
        LogFile.Instance.Log("PreUpdateProxy.OnInitialize");
        Common.UnityUtils.SetGlobalPreUpdateRegister(GetRegs());
        enabled = false;
    }
    protected override void OnUninitialize()
    {
        LogFile.Instance.Log("PreUpdateProxy.OnUninitialize");
        // With m_group null, Register and Unregister return false from then on.
        m_group = null;
        Common.UnityUtils.SetGlobalPreUpdateRegister(null);
    }
}
