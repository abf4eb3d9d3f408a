/*
 * Caches a few Unity application facts in static fields and exposes them through read-only
 * properties. Until InitState runs, the properties return the field defaults, such as Android for
 * the platform and true for isPlaying. The data path is the exception: it is read from Application
 * when the type is first initialized.
 */
using UnityEngine;

namespace Globle {
    public class GlobleRunState  {
        static private bool applicationIsEditor = false;
        static private bool unityEngineIsDebugBuild = false;
        static private bool applicationisPlaying = true;
        static private RuntimePlatform applicationPlatform = RuntimePlatform.Android;
        static private string applicationDataPath = Application.dataPath;

        static public bool ApplicationIsEditor
        {
            get
            {
                return applicationIsEditor;
            }
        }

        static public bool UnityEngineIsDebugBuild
        {
            get
            {
                return unityEngineIsDebugBuild;
            }
        }

        static public bool ApplicationisPlaying
        {
            get
            {
                return applicationisPlaying;
            }
        }

        static public RuntimePlatform ApplicationPlatform
        {
            get
            {
                return applicationPlatform;
            }
        }

        static public string ApplicationDataPath
        {
            get
            {
                return applicationDataPath;
            }
        }

        /// <summary>
        /// Refreshes every cached value from Application and Debug; call it before relying on the
        /// properties.
        /// </summary>
        static public void InitState ()
        {
            applicationIsEditor = Application.isEditor;
            unityEngineIsDebugBuild = Debug.isDebugBuild;
            applicationisPlaying = Application.isPlaying;
            applicationPlatform = Application.platform;
            applicationDataPath = Application.dataPath;
        }
    }
//END
}
