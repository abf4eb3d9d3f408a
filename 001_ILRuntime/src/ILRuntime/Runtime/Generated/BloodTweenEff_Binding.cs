/*
 * Maps BloodTweenEff's SetCurValue setter and SetCurValueEffect(float, bool) to ILRuntime
 * redirection handlers, so interpreted calls to them reach those handlers.
 */
using System;
using System.Reflection;
using ILRuntime.Runtime.Enviorment;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Generated
{
    internal unsafe partial class BloodTweenEff_Binding
    {
        public static void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            Type type = typeof(BloodTweenEff);
            Type[] args;
            MethodBase method;

            args = new Type[] { typeof(float) };
            // A property setter is found by its compiled accessor name, set_SetCurValue, taking
            // one float.
            method = type.GetMethod("set_SetCurValue", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, set_SetCurValue_0);

            args = new Type[] { typeof(float), typeof(bool) };
            // The bool parameter counts in the match even though it has a default value.
            method = type.GetMethod("SetCurValueEffect", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetCurValueEffect_1);
        }
    }
}
