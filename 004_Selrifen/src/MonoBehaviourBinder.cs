/*
 * Awake passes this component to the hook GetInitHook returns, if there is one. Calls to
 * AttachBinderRoot compile away unless UNITY_EDITOR is defined.
 */
using System.Diagnostics;
using UnityEngine;

using CalraBex;
using SystemEX;

[ExecuteInEditMode]
public class MonoBehaviourBinder : BaseMonoBehaviourBinder
{
    void Awake()
    {
        var act = this.GetInitHook();
        if (act != null) act(this);
    }

    [Conditional("UNITY_EDITOR")]
    public static void AttachBinderRoot(Transform prefab, bool atRoot)
    {
    }
}
