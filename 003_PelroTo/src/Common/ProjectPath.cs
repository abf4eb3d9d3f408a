/*
 * Resolves the folders and files the game reads at runtime, plus a few editor-only facts about the
 * project checkout. Every asset path hangs off GetAssetRoot. It points at streamingAssetsPath
 * until a LocalVersion.xml tag appears under persistentDataPath/StreamingAssets, and from then on
 * at that persistent copy. Each cached path stores the assetRootVersion (0 or 1) it was built with
 * and is rebuilt when that value changes. Callers therefore read the properties directly and pick
 * up the switch without any reset call.
 */
using System;
using System.IO;
using UnityEngine;
using Globle;
using Ionic.Zlib;

namespace Common
{
    public static class ProjectPath {
        public const string ROOT_NAME = "FileRoot";
        public const string LUA_ROOT_NAME = "LuaRoot";

        /// <summary>
        /// The static constructor overwrites this WindowsEditor value with
        /// GlobleRunState.ApplicationPlatform, because field initializers run before the static
        /// constructor body.
        /// </summary>
        public static readonly RuntimePlatform platform = RuntimePlatform.WindowsEditor;
        public static readonly string persistentDataPath = Application.persistentDataPath;
        public static readonly string streamingAssetsPath = Application.streamingAssetsPath;
        public static readonly string dataPath = Application.dataPath;

        const string BuildProject_NameTag = "_build";
        const string SourceCodeProject_NameTag = "src_";

        /// <summary>
        /// Static initializers run in textual order, so these paths rely on persistentDataPath
        /// being declared above them. If they were moved higher, concatenating onto null would
        /// yield just "/StreamingAssets".
        /// </summary>
        static string persistentDataPath_StreamingAssets = persistentDataPath + "/StreamingAssets";
        static string assetsTransferredTagFilePath = persistentDataPath_StreamingAssets + "/LocalVersion.xml";
        static string logFileRootPath = persistentDataPath + "/Log";

        static string dbLocaleTag = string.Empty;
        /// <summary>
        /// Latch for the transfer tag: 0 until the tag file is seen, then 1 for the rest of the
        /// process; nothing here resets it.
        /// </summary>
        static int _hasAssetsTransferred = 0;
        static string __ROOT = null;
        /// <summary>
        /// Each __X_Version field holds the assetRootVersion its cached path was built under; the
        /// -1 start value forces a build on first read.
        /// </summary>
        static int __ROOT_Version = -1;
        static string __LUAFILE_LUA_ROOT = null;
        static int __LUAFILE_LUA_ROOT_Version = -1;
        static string __soundListFilePath = null;
        static int __soundListFilePath_Version = -1;
        static string __localVersionPath = null;
        static int __localVersionPath_Version = -1;
        static string __globalConfigPath = null;
        static int __globalConfigPath_Version = -1;
        static string __LUA_DATABASE_ROOT = null;
        static int __LUA_DATABASE_ROOT_Version = -1;
        static string __LUA_DATABASE_LocaleTag = string.Empty;

        static bool downloaderBot = false;

        static ProjectPath() {
            platform = GlobleRunState.ApplicationPlatform;
        }

        /// <summary>
        /// The file is only probed while GlobleRunState reports the application as playing. In edit
        /// mode this stays false unless an earlier play-time probe already latched it.
        /// </summary>
        static public bool hasAssetsTransferred {
            get {
                if(0 != _hasAssetsTransferred) {
                    return true;
                }
                if(GlobleRunState.ApplicationisPlaying) {
                    if(File.Exists(assetsTransferredTagFilePath)) {
                        _hasAssetsTransferred = 1;
                        return true;
                    }
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Same probe as hasAssetsTransferred, but returned as 0 or 1 so the caches can compare it
        /// as a version number.
        /// </summary>
        static int assetRootVersion {
            get {
                if(0 != _hasAssetsTransferred) {
                    return 1;
                }
                if(GlobleRunState.ApplicationisPlaying) {
                    if(File.Exists(assetsTransferredTagFilePath)) {
                        _hasAssetsTransferred = 1;
                    }
                }
                return _hasAssetsTransferred;
            }
        }

        static public string dbLocale {
            get {
                return dbLocaleTag;
            }

            // Changing the locale resets the database root's version stamp. The getter also
            // compares its stored locale tag, so the next read rebuilds the path.
            set {
                if(dbLocaleTag != value) {
                    dbLocaleTag = value;

                    __LUA_DATABASE_ROOT_Version = -1;
                }
            }
        }

        static public string ROOT {
            get {
                if(null == __ROOT || __ROOT_Version != assetRootVersion) {
                    __ROOT = GetAssetRoot() + "/" + ROOT_NAME;
                    __ROOT_Version = assetRootVersion;
                }
                return __ROOT;
            }
        }

        static public string LOG_ROOT {
            get {
                return logFileRootPath;
            }
        }

        static public string LUAFILE_LUA_ROOT {
            get {
                if(null == __LUAFILE_LUA_ROOT || __LUAFILE_LUA_ROOT_Version != assetRootVersion) {
                    __LUAFILE_LUA_ROOT = GetAssetRoot() + "/" + LUA_ROOT_NAME;
                    __LUAFILE_LUA_ROOT_Version = assetRootVersion;
                }
                return __LUAFILE_LUA_ROOT;
            }
        }

        static public string LUA_DATABASE_ROOT {
            get {
                // Example: with dbLocale "en" and no transfer yet, this yields streamingAssetsPath
                // + "/Database/en". A null or empty tag drops the locale segment.
                if(null == __LUA_DATABASE_ROOT || __LUA_DATABASE_ROOT_Version != assetRootVersion || __LUA_DATABASE_LocaleTag != dbLocaleTag) {
                    if(string.IsNullOrEmpty(dbLocaleTag)) {
                        __LUA_DATABASE_ROOT = GetAssetRoot() + "/Database";
                    }
                    else {
                        __LUA_DATABASE_ROOT = GetAssetRoot() + "/Database" + "/" + dbLocaleTag;
                    }
                    __LUA_DATABASE_LocaleTag = dbLocaleTag;
                }
                return __LUA_DATABASE_ROOT;
            }
        }

        static public string soundListFilePath {
            get {
                if(null == __soundListFilePath || __soundListFilePath_Version != assetRootVersion) {
                    __soundListFilePath = string.Format("{0}/{1}/{2}", GetAssetRoot(), "Sound", "Sound.xml");
                    __soundListFilePath_Version = assetRootVersion;
                }
                return __soundListFilePath;
            }
        }

        static public string localVersionPath {
            get {
                if(null == __localVersionPath || __localVersionPath_Version != assetRootVersion) {
                    __localVersionPath = GetAssetRoot() + "/" + "LocalVersion.xml";
                    __localVersionPath_Version = assetRootVersion;
                }
                return __localVersionPath;
            }
        }

        static public string globalConfigPath {
            get {
                if(null == __globalConfigPath || __globalConfigPath_Version != assetRootVersion) {
                    __globalConfigPath = GetAssetRoot() + "/" + "Config";
                    __globalConfigPath_Version = assetRootVersion;
                }
                return __globalConfigPath;
            }
        }

        static public string writablePath {
            get {
                return persistentDataPath;
            }
        }

        static public string writableStreamingAssets {
            get {
                return persistentDataPath_StreamingAssets;
            }
        }

        /// <summary>
        /// Write-only switch that makes GetAssetRoot use the persistent copy even without the
        /// transfer tag. It does not feed assetRootVersion, so ROOT, LUAFILE_LUA_ROOT,
        /// soundListFilePath, localVersionPath and globalConfigPath keep any root they already
        /// cached.
        /// </summary>
        static public bool DownloaderBot
        {
            set { downloaderBot = value; }
        }

        static public string GetAssetRoot() {
            if(hasAssetsTransferred || downloaderBot)
                return persistentDataPath_StreamingAssets;
            return streamingAssetsPath;
        }

        // ------------------------------ editor info ------------------------------
        static public string GetProjectRootPath() {
            // Takes the parent of the editor's current directory. Path.GetFullPath collapses the
            // trailing "/.." only when that folder exists, and backslashes become forward slashes:
            // C:\Work\Game gives C:/Work.
            if(Application.isEditor) {
                string ret = Environment.CurrentDirectory.Replace('\\', '/') + "/..";
                if(Directory.Exists(ret)) {
                    ret = Path.GetFullPath(ret);
                    return ret.Replace('\\', '/');
                }
                return ret;
            }
            LogFile.Instance.LogError("GetProjectRootPath is only supported in editor mode!");
            return string.Empty;
        }

        static public string GetProjectUnityRootPath() {
            if(Application.isEditor) {
                string ret = Environment.CurrentDirectory.Replace('\\', '/');
                if(Directory.Exists(ret)) {
                    ret = Path.GetFullPath(ret);
                    return ret.Replace('\\', '/');
                }
                return ret;
            }
            LogFile.Instance.LogError("GetProjectUnityRootPath is only supported in editor mode!");
            return string.Empty;
        }

        /// <summary>
        /// Returns the last segment after trimming any trailing slash, so C:/Work/src_Game gives
        /// src_Game. Outside the editor it logs an error and returns an empty string.
        /// </summary>
        static public string GetProjectRootName() {
            if(Application.isEditor) {
                string rootPath = GetProjectRootPath().TrimEnd('/');
                return rootPath.Substring(rootPath.LastIndexOf('/') + 1);
            }
            LogFile.Instance.LogError("GetProjectRootName is only supported in editor mode!");
            return string.Empty;
        }

        static public string GetProjectUnityRootName() {
            if(Application.isEditor) {
                string rootPath = GetProjectUnityRootPath().TrimEnd('/');
                return rootPath.Substring(rootPath.LastIndexOf('/') + 1);
            }
            LogFile.Instance.LogError("GetProjectUnityRootName is only supported in editor mode!");
            return string.Empty;
        }

        /// <summary>
        /// A checkout counts as a build project when its Unity folder name ends with "_build". It
        /// counts as a source-code project when its root folder name starts with "src_".
        /// </summary>
        static public bool IsBuildProject() {
            return Application.isEditor && GetProjectUnityRootName().EndsWith(BuildProject_NameTag);
        }

        static public bool IsSourceCodeProject() {
            return Application.isEditor && GetProjectRootName().StartsWith(SourceCodeProject_NameTag);
        }

        /// <summary>
        /// Outside the editor this is always true. In the editor it is true only when neither the
        /// build nor the source-code naming rule matches.
        /// </summary>
        static public bool IsMainProject() {
            return !Application.isEditor || (!(IsBuildProject() || IsSourceCodeProject()));
        }
    }
}
