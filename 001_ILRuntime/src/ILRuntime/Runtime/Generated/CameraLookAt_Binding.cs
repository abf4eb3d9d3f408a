/*
 * Registers redirections for CameraLookAt.StartLookAt and ResetCamera, matched by their exact
 * parameter lists, so interpreted calls reach StartLookAt_0 and ResetCamera_1.
 */
using System;
using System.Reflection;
using ILRuntime.Runtime.Enviorment;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Generated
{
    internal unsafe partial class CameraLookAt_Binding
    {
        public static void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            Type type = typeof(CameraLookAt);
            Type[] args;
            MethodBase method;

            // The six types must follow StartLookAt's signature in order: controller, target, then
            // four floats.
            args = new Type[] { typeof(PelroTo.CameraController), typeof(UnityEngine.Transform), typeof(float), typeof(float), typeof(float), typeof(float) };
            method = type.GetMethod("StartLookAt", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, StartLookAt_0);

            // ResetCamera is matched on (Transform, float, bool).
            args = new Type[] { typeof(UnityEngine.Transform), typeof(float), typeof(bool) };
            method = type.GetMethod("ResetCamera", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ResetCamera_1);
        }
    }
}
