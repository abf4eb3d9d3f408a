/*
 * Parses a JSON manifest into two lookups: from asset path to bundle, and from bundle id to bundle
 * info. Load clears both dictionaries, then reads the header, the assets section and the bundles
 * section in that order. It creates each BundleInfo on the first mention of its id, so asset
 * entries, bundle entries and dependency lists all share one instance per id. Find and FindById
 * answer queries afterwards and return null for unknown keys. Any exception during parsing is
 * logged, Load returns false, and whatever entries were added before the failure stay in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Launcher
{
    public class AssetBundleManifest
    {
        /// <summary>
        /// Bit flags read from each bundle's flags field. Values combine, so 5 means Uncompressed
        /// and Immortal.
        /// </summary>
        public enum Flags
        {
            None = 0,
            Uncompressed = 1 << 0,
            Explicit = 1 << 1,
            Immortal = 1 << 2,
            AlwaysDirty = 1 << 3,
            DefaultBundle = 1 << 4,
        }

        public const bool RemoveDefaultBundle = false;
        public const string HeaderTag = "header";
        public const string AssetListTag = "assets";
        public const string BundleListTag = "bundles";
        public const string DependenciesTag = "deps";
        public const string FlagsTag = "flags";

        /// <summary>
        /// Always 0, whatever the loaded header says.
        /// </summary>
        public int versionNum { get { return 0; } }
        public string target { get { return m_target; } }
        public string version { get { return m_version; } }


        /// <summary>
        /// Builds a new array from the asset lookup keys on each call.
        /// </summary>
        public string[] allAssets { get { return m_asset2bundleLut.Keys.ToArray(); } }

        public class BundleInfo
        {
            internal string id = string.Empty;

            /// <summary>
            /// Null when the bundle has no deps array in the manifest.
            /// </summary>
            internal List<BundleInfo> deps;
            /// <summary>
            /// Stays None for bundles that are only referenced by assets or dependencies, or whose
            /// properties entry is not an object.
            /// </summary>
            internal Flags flags;

            internal bool isDefault { get { return (flags & Flags.DefaultBundle) != 0; } }
            internal bool uncompressed { get { return (flags & Flags.Uncompressed) != 0; } }
        }

        public BundleInfo Find(string assetPath)
        {
            BundleInfo info = null;
            m_asset2bundleLut.TryGetValue(assetPath, out info);
            return info;
        }
        public BundleInfo FindById(string id)
        {
            BundleInfo info = null;
            m_bundles.TryGetValue(id, out info);
            return info;
        }

        string m_target = string.Empty;
        string m_version = string.Empty;
        string m_time = string.Empty;
        Dictionary<string, BundleInfo> m_bundles = new Dictionary<string, BundleInfo>();
        /// <summary>
        /// Maps each asset path to the bundle that holds it; several assets may share one
        /// BundleInfo.
        /// </summary>
        Dictionary<string, BundleInfo> m_asset2bundleLut = new Dictionary<string, BundleInfo>();
        public bool Load(string source)
        {
            try
            {
                // Cleared first so that a reload does not mix old and new entries.
                m_bundles.Clear();
                m_asset2bundleLut.Clear();
                var root = JSONObject.Create(source);
                //header
                {
                    var jsHeader = root.GetField(AssetBundleManifest.HeaderTag);
                    if (jsHeader != null && jsHeader.IsObject)
                    {
                        // Missing header fields fall back to defaults: an empty target, version
                        // 0.0.0 and an empty time.
                        jsHeader.GetField(out m_target, "target", string.Empty);
                        jsHeader.GetField(out m_version, "version", "0.0.0");
                        jsHeader.GetField(out m_time, "time", "");
                    }
                }
                // Returns the existing BundleInfo for an id, or creates and registers a new one. A
                // bundle named by an asset before its own entry, or named only as a dependency, is
                // therefore the same object that the bundles section later fills in. Ids are
                // interned so the many repeated id strings share storage.
                Func<string, BundleInfo> bundleRef = (string id) =>
                    {
                        BundleInfo info = null;
                        if (!m_bundles.TryGetValue(id, out info))
                        {
                            id = string.Intern(id);
                            info = new BundleInfo();
                            info.id = id;
                            m_bundles.Add(id, info);
                        }
                        return info;
                    };

                //assets => bundle
                {
                    var assets = root.GetField(AssetListTag);
                    if (assets != null && assets.IsObject)
                    {
                        var keys = assets.keys;
                        var vals = assets.list;
                        // keys and list are parallel, so keys[i] names the asset whose bundle id
                        // is vals[i]. Values that are not strings are skipped.
                        for (int i = 0; i < vals.Count; ++i)
                        {
                            var val = vals[i];
                            if (val.IsString)
                            {
                                var bundle = bundleRef(val.str);
                                // Add throws on a duplicate asset path, which ends the load
                                // through the catch below with false.
                                m_asset2bundleLut.Add(keys[i], bundle);
                            }
                        }
                    }
                }

                {
                    var bundles = root.GetField(BundleListTag);
                    if (bundles != null && bundles.IsObject)
                    {
                        var keys = bundles.keys;
                        var vals = bundles.list;
                        var bundleLen = keys.Count;
                        for (int i = 0; i < bundleLen; ++i)
                        {
                            string bundleKey = keys[i];
                            var bundle = bundleRef(bundleKey);
                            //bundle properties
                            JSONObject prop = vals[i];
                            if (prop != null && prop.IsObject)
                            {
                                // Defaults to 0 (None) when the flags field is absent.
                                int flags = 0;
                                prop.GetField(out flags, AssetBundleManifest.FlagsTag, 0);
                                bundle.flags = (Flags)flags;

                                JSONObject deps = prop.GetField(AssetBundleManifest.DependenciesTag);
                                if (deps != null && deps.IsArray)
                                {
                                    // Each dependency id goes through bundleRef, so a dependency
                                    // not yet listed gets a placeholder that its own entry fills
                                    // in later.
                                    bundle.deps = new List<BundleInfo>(deps.Count);
                                    for (int j = 0; j < deps.Count; ++j)
                                    {
                                        string depType = deps[j].str;
                                        var depend = bundleRef(depType);
                                        //append the dependency
                                        bundle.deps.Add(depend);
                                    }
                                }
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // Parsing errors are logged and not rethrown; callers see only the false result.
                LogFile.Instance.LogException(e);
            }

            return false;
        }
    }

}
