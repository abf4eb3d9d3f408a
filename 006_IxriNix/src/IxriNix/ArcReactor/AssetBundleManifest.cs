/*
 * Loads a JSON bundle manifest and answers lookups from asset path to bundle and from bundle id to
 * bundle. Load reads the header, then the asset map, then the bundle entries with flags, type,
 * optional debug fields and dependency lists. It builds one shared BundleInfo per id, so asset
 * entries and dependency lists point at the same objects. An optional pass then drops bundles
 * flagged DefaultBundle from the id table and from dependency lists. Both dictionaries are filled
 * only by Load and emptied by Clear, which also runs whenever loading fails.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace IxriNix.ArcReactor
{
    using SolriTra;
    using IxriNix.ArcReactor.Internal;

    /// <summary>
    /// manifest of a packed res group.
    /// </summary>
    public class AssetBundleManifest
    {
        public const bool RemoveDefaultBundle = false;

        /// <summary>
        /// Key names of the manifest's top-level sections and of the per-bundle fields that Load
        /// reads.
        /// </summary>
        public const string HeaderTag = "header";
        public const string AssetListTag = "assets";
        public const string BundleListTag = "bundles";
        public const string DependenciesTag = "deps";
        public const string FlagsTag = "flags";
        public const string AssetTypeTag = "etype";

        private string m_filePath = string.Empty;   // full path of json file.
        private string m_target = string.Empty;     // runtime platform.
        private string m_version = string.Empty;    // version of this manifest.
        private string m_time = string.Empty;       // pack time.

        /// <summary>
        /// Bundle table keyed by bundle id. The asset table maps each asset path to a BundleInfo
        /// shared with the bundle table. Both use NTStringComparer.sharedInstance for keys.
        /// </summary>
        private Dictionary<string, BundleInfo> m_bundles = new Dictionary<string, BundleInfo>(NTStringComparer.sharedInstance);
        private Dictionary<string, BundleInfo> m_asset2bundleLut = new Dictionary<string, BundleInfo>(NTStringComparer.sharedInstance);

        public static bool DebugMode = false;

        public int versionNum {
            get {
                return 0;
            }
        }
        public string target {
            get {
                return m_target;
            }
        }
        public string version {
            get {
                return m_version;
            }
        }

        /// <summary>
        /// Builds a new array of the asset paths, so a caller can keep it while the manifest is
        /// reloaded or cleared.
        /// </summary>
        public string[] allAssets {
            get {
                return m_asset2bundleLut.Keys.ToArray();
            }
        }
        public bool Exists(string assetPath) {
            return Find(assetPath) != null;
        }

        public void Clear() {
            m_filePath = string.Empty;
            m_target = string.Empty;
            m_version = string.Empty;
            m_time = string.Empty;

            m_bundles.Clear();
            m_asset2bundleLut.Clear();
        }

        /// <summary>
        /// Returns null for an unknown path; a null path makes the dictionary throw
        /// ArgumentNullException. Bundles removed by the default-bundle pass in Load are still
        /// returned here for assets mapped to them, while FindById no longer finds them.
        /// </summary>
        public BundleInfo Find(string assetPath) {
            BundleInfo result = null;
            m_asset2bundleLut.TryGetValue(assetPath, out result);
            return result;
        }

        public BundleInfo FindById(string id)
        {
            BundleInfo result = null;
            m_bundles.TryGetValue(id, out result);
            return result;
        }

        /// <summary>
        /// Bit flags cast straight from each bundle's integer flags field, so bits outside these
        /// names are kept as they are.
        /// </summary>
        public enum Flags
        {
            None = 0,
            Uncompressed = 1 << 0,
            Explicit = 1 << 1,

            Immortal = 1 << 2,
            AlwaysDirty = 1 << 3,
            DefaultBundle = 1 << 4,
            BigBundle = 1 << 5,
            Encrypted = 1 << 6,
            LoadFromMemory = 1 << 7,

            Sparse = 1 << 8,
            Leaf = 1 << 9,
        }
        /// <summary>
        /// Per-bundle record shared by every asset entry and dependency list naming the same id. A
        /// bundle seen only as an asset target or a dependency keeps Flags.None and
        /// AssetType.Unknown.
        /// </summary>
        public class BundleInfo
        {
            internal string id = string.Empty;  // abname, asset bundle name.
            /// <summary>
            /// These four read through debugInfo and give 0 or empty strings unless Load ran with
            /// debugInfo set.
            /// </summary>
            internal uint crc {
                get {
                    return debugInfo != null ? debugInfo.crc : 0;
                }
            }
            internal string path {
                get {
                    return debugInfo != null ? debugInfo.path : string.Empty;
                }
            }
            internal string md5 {
                get {
                    return debugInfo != null ? debugInfo.md5 : string.Empty;
                }
            }
            internal string type {
                get {
                    return debugInfo != null ? debugInfo.type : string.Empty;
                }
            }

            // depend bundles.
            internal List<BundleInfo> deps;

            /// <summary>
            /// The deps list above is null when no deps array was read, or when the default-bundle
            /// pass removed every entry from it.
            /// </summary>
            internal Flags flags = Flags.None;
            internal AssetType assetType = AssetType.Unknown;

            internal class DebugInfo
            {
                internal uint crc = 0;
                internal string path = string.Empty;
                internal string md5 = string.Empty;
                internal string type = string.Empty;
            }
            internal DebugInfo debugInfo = null;

            internal bool isDefault {
                get {
                    return (flags & Flags.DefaultBundle) != 0;
                }
            }
            internal bool uncompressed {
                get {
                    return (flags & Flags.Uncompressed) != 0;
                }
            }
            internal bool loadFromMemory {
                get {
                    return (flags & Flags.LoadFromMemory) != 0;
                }
            }
            internal bool immortal {
                get {
                    return (flags & Flags.Immortal) != 0;
                }
            }
            internal bool encrypted {
                get {
                    return (flags & Flags.Encrypted) != 0;
                }
            }
            /// <summary>
            /// True only for bundles flagged Leaf whose asset type is neither FONT nor FONT_BIN.
            /// </summary>
            internal bool canStrongRef {
                get {
                    return (flags & Flags.Leaf) != 0 && assetType != AssetType.FONT && assetType != AssetType.FONT_BIN;
                }
            }
        }

        /// <summary>
        /// Returns false after clearing everything when the file is missing or when parsing throws.
        /// A duplicate asset path, for example, makes the asset table's Add throw. Only the two
        /// dictionaries are reset before parsing, so the header fields keep their earlier values
        /// when the new file has no header object.
        /// </summary>
        public bool Load(string fullpath, bool removeDefaultBundleDependencies = false, bool debugInfo = false) {
            if( !System.IO.File.Exists(fullpath) ) {
                Clear();
                return false;
            }

            try
            {
                m_bundles.Clear();
                m_asset2bundleLut.Clear();

                // parse json.
                var rootJson = JSONObject.Create(System.IO.File.ReadAllText(fullpath));
                // header.
                JSONObject headJson = rootJson.GetField(AssetBundleManifest.HeaderTag);
                if(headJson != null && headJson.IsObject) {
                    headJson.GetField(ref m_target, "target", string.Empty);
                    headJson.GetField(ref m_version, "version", "0.0.0");
                    headJson.GetField(ref m_time, "time", "");
                }

                // helper funcion.
                Func<string, BundleInfo> bb = (id) => {
                    // bb returns the existing BundleInfo for an id, or creates, interns and
                    // registers one. An id named first by an asset or a dependency therefore gets
                    // a placeholder that a later bundles entry fills in.
                    BundleInfo bundle = null;
                    if(!m_bundles.TryGetValue(id, out bundle)) {
                        id = string.Intern(id);
                        bundle = new BundleInfo();
                        bundle.id = id;
                        m_bundles.Add(id, bundle);
                    }
                    return bundle;
                };

                // assets.
                JSONObject assetsJson = rootJson.GetField(AssetListTag);
                if(assetsJson != null && assetsJson.IsObject) {
                    var keys = assetsJson.keys;
                    var jsonList = assetsJson.list;
                    // keys and list are read as parallel arrays: keys[i] is the asset path and
                    // list[i] its bundle id. Non-string values are skipped.
                    for (int i = 0; i < jsonList.Count; i++) {
                        JSONObject item = jsonList[i];
                        if(item.IsString) {
                            BundleInfo bundle = bb(item.str);
                            m_asset2bundleLut.Add(keys[i], bundle);
                        }
                    }
                }

                // bundles.
                JSONObject bundlesJson = rootJson.GetField(BundleListTag);
                if (bundlesJson != null && bundlesJson.IsObject) {
                    var keys = bundlesJson.keys;
                    var jsonList = bundlesJson.list;
                    // Every key under bundles gets a BundleInfo even when its value is not an
                    // object; in that case its flags, type and deps stay unset.
                    for (int i = 0; i < jsonList.Count; i++) {
                        string id = keys[i];
                        JSONObject item = jsonList[i];
                        BundleInfo bundle = bb(id);

                        JSONObject bundleJson = item;
                        if(bundleJson != null && bundleJson.IsObject) {
                            int flags = 0;
                            int assetType = (int)AssetType.Unknown;
                            bundleJson.GetField(ref flags, FlagsTag, 0);
                            bundleJson.GetField(ref assetType, AssetTypeTag, (int)AssetType.Unknown);
                            // The integers are cast without range checks, so an unknown type
                            // number becomes an unnamed AssetType value.
                            bundle.flags = (Flags)flags;
                            bundle.assetType = (AssetType)assetType;

                            // debug info.
                            if(debugInfo) {
                                bundle.debugInfo = new BundleInfo.DebugInfo();
                                bundleJson.GetField(ref bundle.debugInfo.crc, "crc", 0);
                                bundleJson.GetField(ref bundle.debugInfo.path, "path", string.Empty);
                                bundleJson.GetField(ref bundle.debugInfo.md5, "md5", string.Empty);
                                bundleJson.GetField(ref bundle.debugInfo.type, "type", string.Empty);
                            }
                            
                            // dependencies.
                            JSONObject depsJson = bundleJson.GetField(DependenciesTag);
                            if(depsJson != null && depsJson.IsArray) {
                                // Each dependency id resolves through bb, so a dependency listed
                                // before its own bundles entry, or never listed, still gets a
                                // shared record; repeated ids stay repeated.
                                bundle.deps = new List<BundleInfo>(depsJson.Count);
                                for (int depIndex = 0; depIndex < depsJson.Count; depIndex++) {
                                    string depId = depsJson[depIndex].str;
                                    BundleInfo depBundle = bb(depId);
                                    bundle.deps.Add(depBundle);
                                }
                            }
                        }
                    }
                }

                // disable default.
                if (removeDefaultBundleDependencies) {
                    // mark.
                    List<string> removedBundles = new List<string>();
                    // Only default bundles that some asset maps to are marked here, each id once.
                    // Default bundles reached only through dependencies stay in the id table, but
                    // they are still cut from the dependency lists below.
                    foreach(var item in m_asset2bundleLut.Values.ToArray()) { // to array dupe.
                        if(item.isDefault && !removedBundles.Contains(item.id)) {
                            removedBundles.Add(item.id);
                        }
                    }

                    // sweep.
                    for(int i = 0; i < removedBundles.Count; ++i) {
                        m_bundles.Remove(removedBundles[i]);
                    }

                    foreach(var item in m_bundles.Values.ToArray()) { // to array dupe.
                        var deps = item.deps;
                        if (deps != null && deps.Count > 0) {
                            int count = deps.Count;
                            int i = 0;
                            // Swap-remove: a default entry is overwritten by the last live one and
                            // the live count shrinks, so order is not kept. Example: for [A, D1,
                            // B, D2] with D1 and D2 default, D1 takes D2's slot, then D2 takes
                            // B's. That leaves count 2 and [A, B, B, D2], whose tail of 2 is
                            // removed to give [A, B].
                            while(i < count) {
                                if(deps[i].isDefault) {
                                    int lastIndex = count - 1;
                                    if(i != lastIndex) {
                                        deps[i] = deps[lastIndex];
                                    }
                                    --count;
                                }
                                else {
                                    ++i;
                                }
                            }

                            // When every dependency was default, the list is dropped to null
                            // instead of being trimmed.
                            int delete = deps.Count - count;
                            if(delete > 0 && count > 0) {
                                deps.RemoveRange(count, delete);
                            }
                            else if(count == 0) {
                                item.deps = null;
                            }
                        }
                    }
                }

                // The path is stored only on success; failures go through Clear, which empties it.
                m_filePath = fullpath;
                return true;
            }
            catch (System.Exception e) {
                LogFile.Instance.LogException(e);
            }

            Clear();
            return false;
        }
    }
}
