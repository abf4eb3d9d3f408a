/*
 * Runs registered callbacks every frame through an UpdateCallbackGroup, and disables itself while
 * nothing is registered so that Unity skips its Update. OnInitialize publishes the
 * Register/Unregister pair through SetGlobalUpdateRegister, and OnUninitialize clears it.
 */
using CalraBex;
using Launcher;
using System;
using UnityEngine;
using static Common.UnityUtils;

[ExecuteInEditMode]
public class UpdateProxy : MonoSingleton<UpdateProxy>
{
    private UpdateCallbackGroup m_group = new UpdateCallbackGroup();

    private static Func<Action, int, bool>[] _RegFunc;

    static UpdateProxy()
    {
        // The order is fixed: index 0 is Register and index 1 is Unregister.
        _RegFunc = new Func<Action, int, bool>[] { Register, Unregister };
    }

    public static Func<Action, int, bool>[] GetRegs()
    {
        return _RegFunc;
    }

    public static bool Register(Action func, int orderId = int.MaxValue)
    {
        var inst = sharedInstance;

        if (inst != null && inst.m_group != null)
        {
            inst.m_group.Register(func, orderId);

            // The first registration turns the proxy on, because it stays disabled while empty.
            if (inst.m_group.Count == 1) inst.enabled = true;

            return true;
        }

        return false;
    }

    public static bool Unregister(Action func, int orderId = int.MaxValue)
    {
        var inst = sharedInstance;

        if (inst != null && inst.m_group != null)
        {
            bool b = inst.m_group.Unregister(func, orderId);

            if (inst.m_group.Count == 0) inst.enabled = false;

            return b;
        }

        return false;
    }

    private void Update()
    {
        // When the group's Update returns 0, the proxy switches itself off until the next
        // Register.
        if (m_group.Update() == 0)
        {
            enabled = false;
        }
    }

    protected override void OnInitialize()
    {
        LogFile.Instance.Log("UpdateProxy.OnInitialize");
        SetGlobalUpdateRegister(GetRegs());
        enabled = false;
    }

    protected override void OnUninitialize()
    {
        LogFile.Instance.Log("UpdateProxy.OnUninitialize");
        // After this, Register and Unregister return false, because m_group is null.
        m_group = null;
        SetGlobalUpdateRegister(null);
    }
}
