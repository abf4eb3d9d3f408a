/*
 * Static hook table through which launcher code calls features set up elsewhere. Other code
 * assigns the public delegate fields, and each wrapper forwards to its delegate when one is set.
 * Unset hooks do nothing, and wrappers with a result then return null.
 */
using CalraBex;
using Raldania;
using Raldania.Start;
using System;
using UnityEngine;

namespace Launcher
{
    public static class Glue
    {
        public static System.Action<string, bool> _PostSound;
        public static Action _ClearBundleCachedFiles;
        public static Action<object> _DestoryMaterial;
        public static Action<Transform, Transform, System.Action<Transform>> _GetInstanceComponent;
        public static System.Func<bool, string, System.Action<Material>, object> _LoadImageMaterial;
        public static System.Func<int, string, string, UIAtlas> _LoadAltas;

        /// <summary>
        /// Logs once, when the class is first used.
        /// </summary>
        static Glue()
        {
            LogFile.Instance.Log("Launcher.Glue");
        }

        /// <summary>
        /// vital is passed through unchanged; without a hook the call is dropped.
        /// </summary>
        public static void PostSound(string name, bool vital = false)
        {
            if (_PostSound != null)
                _PostSound(name, vital);
        }

        public static object LoadImageMaterial(bool isAsync, string assetPath, System.Action<Material> finishAction)
        {
            if (_LoadImageMaterial != null)
                return _LoadImageMaterial(isAsync, assetPath, finishAction);
            return null;
        }

        public static UIAtlas LoadAltas(int type,string Altasname, string CurAltasnam)
        {
            if (_LoadAltas != null)
                return _LoadAltas(type, Altasname, CurAltasnam);
            return null;
        }

        /// <summary>
        /// Runs the hook, which reports its result through the callback. The wrapper itself returns
        /// null whether or not a hook is set.
        /// </summary>
        public static Transform GetInstanceComponent(Transform root, Transform trans, System.Action<Transform> action)
        {
            if (_GetInstanceComponent != null)
            {
                _GetInstanceComponent(root, trans, action);
            }
            return null;
        }

        public static void DestoryMaterial(object handle)
        {
            if (_DestoryMaterial != null)
                _DestoryMaterial(handle);
        }

        public static void ClearBundleCachedFiles()
        {
            if (_ClearBundleCachedFiles != null)
            {
                _ClearBundleCachedFiles();
            }
        }
    }
}
