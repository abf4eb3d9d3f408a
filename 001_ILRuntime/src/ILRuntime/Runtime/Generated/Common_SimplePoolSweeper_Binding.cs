/*
 * Registers a redirection so that interpreted calls to Common.SimplePoolSweeper.Tick(float) run
 * the Tick_0 handler instead of going through reflection.
 */
using System;
using System.Reflection;
using ILRuntime.Runtime.Enviorment;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Generated {
    internal partial class Common_SimplePoolSweeper_Binding {
        public static unsafe void Register(AppDomain app) {
            BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(Common.SimplePoolSweeper);

            // The float parameter type has to match Tick's signature for GetMethod to find it.
            args = new Type[] { typeof(float) };
            method = type.GetMethod("Tick", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, Tick_0);
        }
    }
}
