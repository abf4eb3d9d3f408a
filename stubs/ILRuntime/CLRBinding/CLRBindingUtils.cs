// Stand-in for ILRuntime.Runtime.CLRBinding.CLRBindingUtils: keeps the binding actions that
// generated code registers and runs them on a domain.
using System;
using System.Collections.Generic;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.CLRBinding
{
    public static class CLRBindingUtils
    {
        /// <summary>The registered actions, in order.</summary>
        public static List<Action<AppDomain>> BindingActions { get; } = new List<Action<AppDomain>>();

        public static void RegisterBindingAction(Action<AppDomain> action)
        {
            BindingActions.Add(action);
        }

        /// <summary>Runs every registered action on domain.</summary>
        public static void Initialize(AppDomain domain)
        {
            foreach (var action in BindingActions.ToArray())
                action(domain);
        }
    }
}
