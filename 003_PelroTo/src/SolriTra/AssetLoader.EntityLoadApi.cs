/*
 * Resolves asset paths and loads Unity assets, first through the bundle layer behind ABMApi and
 * then from Resources, and spawns prefab instances through SpawnPool. Every load starts in
 * _FixAssetPathWithType, which turns the caller's path into a full path with extension, a path
 * without extension and a System.Type, inferring whichever is missing from the other. The bundle
 * branch prefixes Assets/Resources/ and inserts the current variant from the shared variant stack,
 * while the Resources branch strips that prefix and drops the extension. The pool helpers check
 * the SpawnPool's prefab dictionary before loading anything, and several public hook fields, when
 * set, replace the built-in path of their matching method.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;
using Common;
using SolriTra.Internal;
using IxriNix.Base;
using Level = SolriTra.AssetLoader.Level;
using Type = System.Type;

namespace SolriTra
{
    public static partial class AssetLoader
    {
        /// <summary>
        /// Returns the index of the dot that starts the extension within the first len characters,
        /// or -1 when none is found before a / or \ or before the scan window ends. A trailing
        /// "asset" (any case) is special: when those five letters directly precede a dot, scanning
        /// goes on so a second dot can widen the result. Example: "Art/rock.mesh.asset" returns 8,
        /// the start of ".mesh.asset", while "Art/rock.png" returns the index of ".png".
        /// </summary>
        private static int _IndexOfExt(string fullPathName, int len = -1)
        {
            if (len < 0)
            {
                len = fullPathName.Length;
            }

            int end = len - 1;
            // The window reaches back MaxExtLength characters from the last one and is clamped to
            // index 1, so a dot at index 0, as in a bare ".png", is never taken as an extension.
            int ext_check_start = System.Math.Max(1, end - MaxExtLength);

            // parse assetname ext
            int asset_suffix_find_count = 0;
            // asset_suffix_find_count counts how many letters of "asset" have matched from the
            // right end of the name; -1 means the match has failed and is never retried.
            string asset_suffix_string = "asset";
            int asset_suffix_string_length = asset_suffix_string.Length;

            int ext_start_pos = -1;
            for (int i = end; i >= ext_check_start; i--)
            {
                var c = fullPathName[i];
                if (c == '/' || c == '\\')
                {
                    break;
                }
                else if (c == '.')
                {
                    // Every dot reached is recorded; a dot further left only replaces it when the
                    // text after this dot was exactly "asset".
                    ext_start_pos = i;

                    // match ext-asset or nothing
                    if (asset_suffix_find_count == asset_suffix_string_length)
                    {
                        // Full "asset" match: matching is switched off and the scan continues, so
                        // ".mesh" joins to give ".mesh.asset"; the next dot to the left then ends
                        // the scan.
                        asset_suffix_find_count = -1;
                    }
                    else
                    {
                        // Any other extension ends the search at its own dot.
                        break;
                    }
                }
                else if (asset_suffix_find_count >= 0)
                {
                    // match ext-asset
                    if (asset_suffix_find_count < asset_suffix_string_length
                        && char.ToLower(c) == asset_suffix_string[asset_suffix_string_length - 1 - asset_suffix_find_count])
                    {
                        // The character matched the next letter of "asset" read backwards (t, e,
                        // s, s, a), compared after ToLower.
                        ++asset_suffix_find_count;
                    }
                    else
                    {
                        // A mismatch or a sixth letter ends asset matching, e.g. "b.xasset"
                        // matches t-e-s-s-a, fails at 'x', and the dot then yields ".xasset".
                        asset_suffix_find_count = -1;
                    }
                }
            }
            return ext_start_pos;
        }

        /// <summary>
        /// Lower-cases value in place by writing through a fixed pointer into the string's own
        /// characters, and stops at the first '\0', so nothing after a terminator changes. Because
        /// the instance itself is modified, every reference to that string sees the change; the
        /// callers here pass the scratch string from MakeTempNTString. Null and empty strings are
        /// returned untouched, and the result is always the same reference.
        /// </summary>
        private static unsafe string _NTString_ToLower(ref string value)
        {
            if (value != null)
            {
                int len = value.Length;
                if (len > 0)
                {
                    fixed (char* ptr = value)
                    {
                        char* s = ptr;

                        for (int i = 0; i < len; ++i, ++s)
                        {
                            char c = *s;
                            if (c == '\0')
                            {
                                break;
                            }
                            *s = char.ToLower(c);
                        }
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Working state for one load: the path with extension, the path without it, and the
        /// resolved type. Both builders are taken from the StringUtils pool and handed back in
        /// Dispose, so an instance is used inside a using block and must not be read after
        /// disposal; callers rewrite fullPath in place while probing.
        /// </summary>
        private struct LoadParams : System.IDisposable
        {
            internal StringBuilder fullPath;
            internal StringBuilder fullPathWithoutExt;
            internal System.Type type;

            /// <summary>
            /// Builds the key reported as fixedFilePath: the current fullPath, a colon and the
            /// short type name, e.g. "Prefabs/UI/Box.prefab:GameObject". Any prefix or variant
            /// already inserted into fullPath is part of the key.
            /// </summary>
            internal string GetFullAssetPath()
            {
                var builder = StringUtils.newStringBuilder;

                StringHack.StringBuilder_Append(builder, fullPath);
                builder.Append(':');
                builder.Append(type.Name);

                return builder.ToString();
            }

            public void Dispose()
            {
                StringUtils.FreeStringBuilder(fullPath);
                StringUtils.FreeStringBuilder(fullPathWithoutExt);
            }
        }

        /// <summary>
        /// Fills LoadParams from filePath and infers what the caller left out. With an extension,
        /// fullPath is the whole path and a null type comes from the lower-cased extension, e.g.
        /// "Sfx/Hit.OGG" gives AudioClip. Without one, a known type picks the extension appended to
        /// fullPath, and a null type means prefab, so "Prefabs/UI/Box" becomes
        /// "Prefabs/UI/Box.prefab" with GameObject. A type not listed below, such as Texture with
        /// no extension, leaves fullPath empty, which turns off the bundle lookups in the callers.
        /// </summary>
        private static LoadParams _FixAssetPathWithType(string filePath, Type type)
        {
            LoadParams ret = new LoadParams();

            ret.fullPath = StringUtils.AllocateStringBuilder();
            ret.fullPathWithoutExt = StringUtils.AllocateStringBuilder();

            // The length from GetNTStringLength bounds the extension search and every copy below.
            int fileLength = filePath.GetNTStringLength();
            var ext_start = _IndexOfExt(filePath, fileLength);
            if (ext_start != -1)
            {
                ret.fullPath.Append(filePath, 0, fileLength);
                ret.fullPathWithoutExt.Append(filePath, 0, ext_start);

                if (type == null)
                {
                    int ext_length = fileLength - ext_start;

                    using (var tempStr = StringHack.AllocNTString())
                    {
                        // The extension is lower-cased before the lookup because the table keys
                        // are lower case, e.g. ".PNG" is looked up as ".png".
                        string ext = tempStr.MakeTempNTString(filePath, ext_start, ext_length);

                        // 转换为小写，根据 ext 来确定资源类型，再换成对应的类型
                        type = GetTypeFromAssetType(ClassifyAssetByExt(_NTString_ToLower(ref ext)));
                    }
                }
            }
            else
            {
                ret.fullPathWithoutExt.Append(filePath, 0, fileLength);

                if (type != null)
                {
                    // NOTE: Avoid cost of .IsAssignableFrom
                    if (type == typeof(GameObject) || type.IsSubclassOf(typeof(Component)) || type == typeof(Component))
                    {
                        // GameObject, Component and every Component subclass map to the prefab
                        // extension.
                        ret.fullPath.Append(filePath, 0, fileLength).Append(PrefabExt);
                    }
                    else if (type == typeof(Animation))
                    {
                        // This is an exact type test, so subclasses and other animation types fall
                        // through and leave fullPath empty.
                        ret.fullPath.Append(filePath, 0, fileLength).Append(".anim");
                    }
                    else if (type == typeof(Shader))
                    {
                        ret.fullPath.Append(filePath, 0, fileLength).Append(".shader");
                    }
                    else if (type == typeof(Material))
                    {
                        ret.fullPath.Append(filePath, 0, fileLength).Append(".mat");
                    }
                    else if (type == typeof(Font))
                    {
                        ret.fullPath.Append(filePath, 0, fileLength).Append(".ttf");
                    }
                    else if (type == typeof(Level))
                    {
                        ret.fullPath.Append(filePath, 0, fileLength).Append(".unity");
                    }
                }
                else
                {
                    // No extension and no type: the path is treated as a prefab.
                    ret.fullPath.Append(filePath, 0, fileLength).Append(PrefabExt);
                    type = typeof(GameObject);
                }
            }

            ret.type = type ?? typeof(Object);
            return ret;
        }

        /// <summary>
        /// While PrefabPool_DisableStrongReferences is set, the LoadWeakly bit is cleared;
        /// otherwise the flags pass through unchanged. LoadPrefabFromPool and
        /// LoadPrefabFromPoolAsync call this before their hook checks, so hooks receive the
        /// adjusted flags.
        /// </summary>
        private static void _FixPooledAssetLoadFlags(ref AssetLoadFlag flags)
        {
            // XXX: 专门为弱引用的尴尬情况而设定的开关
            if (PrefabPool_DisableStrongReferences)
                flags &= ~(AssetLoadFlag.LoadWeakly);
        }

        /// <summary>
        /// Looks the extension up in _fileExtToAssetType, whose keys are stored lower case with a
        /// leading dot, which is why callers lower-case first; an extension missing from the table
        /// yields Generic.
        /// </summary>
        public static AssetType ClassifyAssetByExt(string ext)
        {
            int type;
            if (_fileExtToAssetType.TryGetValue(ext, out type))
                return (AssetType)type;
            else
                return AssetType.Generic;
        }

        /// <summary>
        /// Classifies a whole path by its extension and keeps two failures apart: no extension
        /// found gives Unknown, while an extension missing from the table gives Generic. Example:
        /// "Data/cfg.JSON" gives Text, "Data/cfg" gives Unknown and "Data/cfg.yaml" gives Generic.
        /// </summary>
        public static AssetType ClassifyAsset(string filePath)
        {
            int ext_start = _IndexOfExt(filePath);
            string ext;
            if (ext_start != -1)
            {
                int ext_length = filePath.GetNTStringLength() - ext_start;

                using (var tempStr = StringHack.AllocNTString())
                {
                    ext = tempStr.MakeTempNTString(filePath, ext_start, ext_length);

                    // 转换为小写，根据 ext 来确定资源类型
                    return ClassifyAssetByExt(_NTString_ToLower(ref ext));
                }
            }
            else
            {
                return AssetType.Unknown;
            }
        }

        //
        // AssetType -> System.Type
        //  将内部使用的类型枚举转换为 Unity 引擎的类型
        //
        public static Type GetTypeFromAssetType(AssetType type)
        {
            // Any AssetType not named here, for example AnimatorController, Script, Video or
            // Generic, yields UnityEngine.Object, so such assets are loaded with no narrower type
            // filter.
            switch (type)
            {
                case AssetType.Prefab: return typeof(GameObject);
                case AssetType.Texture: return typeof(Texture);
                case AssetType.Mesh: return typeof(Mesh);
                case AssetType.Material: return typeof(Material);
                case AssetType.Shader: return typeof(Shader);
                case AssetType.Font: return typeof(Font);
                case AssetType.AudioClip: return typeof(AudioClip);
                case AssetType.AnimationClip: return typeof(AnimationClip);
                case AssetType.Text: return typeof(TextAsset);
                case AssetType.Level: return typeof(Level);
                default: return typeof(Object);
            }
        }

        /*
         * Return true if the asset is something like a AudioClip, Text, Font, Mesh, etc
         */
        public static bool IsPrimitiveAsset(AssetType type)
        {
            // A plain membership test over the listed values; Prefab, Material, Level,
            // AnimatorController, Generic and Unknown all return false.
            return type == AssetType.AudioClip ||
                type == AssetType.AnimationClip ||
                type == AssetType.Bin ||
                type == AssetType.Text ||
                type == AssetType.Texture ||
                type == AssetType.Mesh ||
                type == AssetType.Font ||
                type == AssetType.Shader ||
                type == AssetType.Video ||
                type == AssetType.EXR ||
                type == AssetType.Script;
        }

        /*
         * Silent mode - don't log "load xxx failed"
         */
        public static bool IsSilentMode()
        {
            // Silent mode is a nesting counter: each AddSilentFlags is meant to be paired with one
            // RemoveSilentFlags, and logging stays quiet while any pair is open. The count is not
            // clamped, so an unmatched Remove takes it below zero, and a later Add then does not
            // silence logging.
            return SilentFlags > 0;
        }
        public static void AddSilentFlags()
        {
            ++SilentFlags;
        }
        public static void RemoveSilentFlags()
        {
            --SilentFlags;
        }
        public static void ClearSilentFlags()
        {
            // Sets the count back to zero whatever its nesting depth.
            SilentFlags = 0;
        }

        // Variant API
        /*
         *
         *                                  supports variant = yes/no
         * AssetLoader.LoadPrefab():               YES
         * AssetLoader.LoadPrefabAsset():          YES
         * AssetLoader.Load():                     YES
         * SpawnPool.LoadPrefabFromPool():         YES
         * SpawnPool.LoadPrefabFromPoolAsync():    YES
         *
         */
        public static void PushVariant(string variant)
        {
            // Null is ignored so it can never become the current variant, while an empty string is
            // pushed and masks any outer variant, because loads treat an empty current variant as
            // none. Unlike VariantGuard, these stack calls do not raise the variant-changed
            // callback.
            if (variant != null)
                _assetVariantStack.Push(variant);
        }
        public static string PopVariant()
        {
            // Returns null on an empty stack, whereas currentVariant reports an empty string.
            if (_assetVariantStack.Count > 0)
                return _assetVariantStack.Pop();
            return null;
        }
        public static string PeekVariant()
        {
            if (_assetVariantStack.Count > 0)
                return _assetVariantStack.Peek();
            return null;
        }

        //
        // LoadPrefab
        //
        [System.Obsolete("Please use LoadPrefabAsset instead.")]
        public static GameObject LoadPrefab(string filePath)
        {
            string oout;
            // Passing GameObject makes an extension-less path resolve to .prefab; a loaded object
            // that is not a GameObject comes back as null through the as cast.
            var ret = _Load(filePath, typeof(GameObject), out oout, AssetLoadFlag.None);
            if (ret == null)
            {
                return null;
            }
            return ret.obj as GameObject;
        }

        //
        // LoadPrefabAsset
        //  加载的目标必须是预设资产
        //
        public static AssetObject LoadPrefabAsset(string filePath)
        {
            string oout;
            // Returns the AssetObject wrapper rather than the GameObject, or null when nothing was
            // loaded.
            var ret = _Load(filePath, typeof(GameObject), out oout, AssetLoadFlag.None);
            return ret;
        }

        //
        // PoolInstantiate
        //
        private static Transform PoolInstantiate(string poolName, AssetObject assetObject, SpawnPool pool,
            AssetLoadOption option = AssetLoadOption.InstantiatePrefab,
            int assetUsageScopeMask = 0,
            string poolVariant = "")
        {
            // Only GameObject assets are handled; anything else, including a null assetObject,
            // yields null without a log. The wrapper is renamed to the pool key, and the option
            // decides the rest. Any option other than InstantiatePrefab only registers a new
            // PrefabPool when the key is missing and spawns nothing, while InstantiatePrefab
            // spawns an instance. Exceptions are logged and swallowed, so a null result can also
            // mean a failure inside Spawn or the hook.
            if (assetObject != null && assetObject.isGameObject)
            {
                Transform ret = null;
                try
                {
                    PrefabPool prefabPool = null;
                    PrefabsDictValue value;

                    assetObject.name = poolName;
                    // TryGetPrefab also removes and logs an invalid entry for this key, so value
                    // is null for both a missing and an invalid entry.
                    TryGetPrefab(poolName, pool, out value);

                    if (option != AssetLoadOption.InstantiatePrefab)
                    {
                        //
                        // 只异步化预设资产
                        // 下一次再实例化对象，如果资源已经加载则可申请到即时对象，否则将会等待直到资源加载完成
                        // 需要注意的是，AsyncLoadPrefabOnly 只会在池内只有一个对象的时候启用异步化（不仅仅是当前 SpawnPool，还有其他 SpawnPool）
                        // 如果对象池里面已经有一个对象，那么即使 AsyncLoadPrefabOnly 也会进行实例化操作（否则就失去了池的意义）
                        //
                        if (value == null)
                        {
                            prefabPool = PrefabPool.New();
                            prefabPool.Init(assetObject, pool, assetUsageScopeMask, true, poolVariant);
                            pool.CreatePrefabPool(prefabPool);
                        }
                    }
                    else
                    {
                        if (value != null)
                        {
                            // When a second AssetObject wraps the same engine object that is
                            // already pooled, the new wrapper is unloaded and the pooled one is
                            // used, so the pool keeps one wrapper per prefab.
                            if (assetObject.obj == value.asset.obj && assetObject != value.asset)
                            {
                                assetObject.UnloadAsset();
                                assetObject = value.asset;
                            }
                        }
                        ret = pool.Spawn(assetObject, ref prefabPool, assetUsageScopeMask, poolVariant);
                    }

                    // The settings hook runs only when this call ends with a PrefabPool, either
                    // one created above or one set by Spawn through its ref argument; reusing an
                    // existing entry without one skips it.
                    if (prefabPool != null && PrefabPoolSettingsInitHookFunc != null)
                        PrefabPoolSettingsInitHookFunc(poolName, prefabPool, pool);
                }
                catch (System.Exception ex)
                {
                    Debug.LogException(ex);
                }

                if (ret != null)
                {
                    // Reset runs after the try block on any spawned instance, so it still applies
                    // when the hook threw after spawning.
                    UnityUtils.Reset(ret);
                }
                return ret;
            }
            return null;
        }

        //
        // Sweep
        //
        public static void SweepPool(SpawnPool pool, bool force, bool includeImmortals = false)
        {
            // These pool helpers only forward to SpawnPool and do nothing for a null pool.
            if (pool != null)
                pool.Sweep(force, includeImmortals);
        }

        //
        // Pool clear with ASUF
        //
        public static void ClearPoolWithAssetUsageScopeMask(SpawnPool pool, int assetUsageScopeMask, bool includeImmortals = false)
        {
            if (pool != null)
                pool.ClearWithAssetUsageScopeMask(assetUsageScopeMask, includeImmortals);
        }

        //
        // Clear
        //
        public static void ClearPool(SpawnPool pool, bool includeImmortals = false)
        {
            if (pool != null)
                pool.Clear(includeImmortals);
        }

        /// <summary>
        /// Clear all prefabs in a pool that no match a variant.
        /// </summary>
        public static void ClearExcludeVariant(SpawnPool pool, string variant)
        {
            if (pool != null)
                pool.ClearExcludeVariant(variant);
        }

        //
        // Generation
        //
        public static void ResetPoolGeneration(SpawnPool pool)
        {
            if (pool != null)
                pool.ResetGeneration();
        }


        // 该资源是否存在对象池
        public static bool IsInPool(string filePath, SpawnPool pool)
        {
            PrefabsDictValue dummy;
            // Unlike TryGetPrefab, this check neither removes nor logs an invalid entry; pool must
            // be non-null because it is dereferenced without a check.
            return pool.prefabs.TryGetValue(filePath, out dummy) && dummy != null && dummy.valid;
        }

        // 尝试从一个一个池中获取一个预制物
        public static bool TryGetPrefab(string filePath, SpawnPool pool, out PrefabsDictValue prefab)
        {
            // An entry that is null or no longer valid is removed from the dictionary and logged,
            // and prefab is reset to null, so the out value is non-null exactly when true is
            // returned.
            if (pool.prefabs.TryGetValue(filePath, out prefab))
            {
                if (prefab != null && prefab.valid)
                {
                    return true;
                }
                else
                {
                    pool.prefabs.Remove(filePath);
                    LogFile.Instance.LogError("SpawnPool: Invalid prefab pool found: {0}", filePath);
                    prefab = null;
                }
            }
            return false;
        }

        /// <summary>
        /// Rewrites the given builder in place and returns that same builder.
        /// </summary>
        public static StringBuilder FixAssetFullPath(StringBuilder path, string variant = null)
        {
            return _FixAssetFullPath(path, variant);
        }

        //
        // _FixAssetFullPath
        //  determine file's full path by specify variant
        //
        private static StringBuilder _FixAssetFullPath(StringBuilder path, string variant = null)
        {
            // Turns path, in place, into an Assets-rooted path with the variant folder inserted;
            // inserting '/' and then the variant at the same index leaves the variant just before
            // the slash. With variant "hd", "UI/Box.prefab" becomes
            // "Assets/Resources/hd/UI/Box.prefab", "Assets/Resources/Default/a.png" becomes
            // "Assets/Resources/Default/hd/a.png", and "Assets/Art/a.png" becomes
            // "Assets/hd/Art/a.png". With no variant, only a path lacking "Assets/" changes. A
            // second call with the same variant inserts the folder again.
            if (!StringHack.StringBuilder_StartsWith(path, AssetsRoot))
            {
                // no Assets/ prefix; it means filePath is a path which is relate to Resources path
                path.Insert(0, ResourcesRoot);

                // insert variant path: Assets/Resources/[VARIANT]/%path%
                //   17 == ResourcesRoot.Length
                if (!string.IsNullOrEmpty(variant))
                {
                    path.Insert(17, '/');
                    path.Insert(17, variant);
                }
            }
            else if (!string.IsNullOrEmpty(variant))
            {
                // relative path of bundle files begin with Assets/Resources, ex: Assets/Resources/001.png
                if (StringHack.StringBuilder_StartsWith(path, DefaultResourcesRoot))
                {
                    // is from Assets/Resources/Default/
                    //    25 == DefaultResourcesRoot.Length
                    path.Insert(25, '/');
                    path.Insert(25, variant);
                }
                else if (StringHack.StringBuilder_StartsWith(path, ResourcesRoot))
                {
                    // is from Assets/Resources/   
                    //   17 == ResourcesRoot.Length
                    path.Insert(17, '/');
                    path.Insert(17, variant);
                }
                else
                {
                    // is from Assets/XXX, ex: Assets/001.png
                    //  7 == AssetsRoot.Length
                    path.Insert(7, '/');
                    path.Insert(7, variant);
                }
            }
            return path;
        }

        public static bool Exists(string filePath, System.Type type)
        {
            // determined starts false, so only the plain path is checked and the returned flag is
            // discarded.
            bool determined = false;
            return ExistsWithVariant(filePath, type, ref determined);
        }

        //
        // Exists
        //  我们需要尽量减少对 AssetBundle 系统的依赖
        //
        public static bool ExistsWithVariant(string filePath, System.Type type, ref bool withVariant)
        {
            // Checks bundles first and then, in the editor, files on disk, returning false when
            // neither has the asset. withVariant works both ways: true on entry asks to try
            // currentVariant first, and it is cleared when no variant is active or when a lookup
            // falls back to the plain path, so a true on return means the variant path was the one
            // in play.
            using (var loadParams = _FixAssetPathWithType(filePath, type))
            {
                //
                // now process variant logic
                //
                bool withVariantOldValue = withVariant;

                /*
                 * If we have a variant , then use this variant first
                 */
                string variant = withVariant ? currentVariant : string.Empty;

                /*
                 * 保存一个副本，以防进行 variant 但是失败的情况
                 * 不需要担心因为 pool 或者 swap variant 的问题而导致最终路径发生变化
                 */
                StringBuilder svar = null;

                /*
                 * 假设 with variant 为 true，但是当前 variant 为空字符串，那么直接进行普通的查询
                 */
                if (!string.IsNullOrEmpty(variant))
                {
                    // svar keeps the path as it was before any rewriting, so the plain-path retry
                    // can start again from it after fullPath has received the variant.
                    svar = StringUtils.AllocateStringBuilder();
                    svar.Append(loadParams.fullPath);
                }
                else
                {
                    withVariant = false;
                }

                try
                {
                    // 如果文件并非位于 Assets/Resources 目录下，那么就不允许使用 AB 的版本资产文件
                    if (ABMApi.loaded
                        && !StringHack.StartsWith(filePath, DefaultRoot)
                        && loadParams.fullPath.Length > 0)
                    {
                        // This block runs only when bundles are loaded, the path is not under
                        // "Default/" and fullPath is non-empty; see _FixAssetPathWithType for when
                        // fullPath stays empty.
                        _FixAssetFullPath(loadParams.fullPath, variant);

                        using (var tempStr = StringHack.AllocNTString())
                        {
                            if (ABMApi.Exists(tempStr.MakeTempNTString(loadParams.fullPath, 0, -1)))
                            {
                                return true;
                            }
                        }

                        if (withVariantOldValue && withVariant)
                        {
                            // 有 variant 的情况下，如果找不到对应的 variant 资源，那么改用不带 variant 的版本进行查询
                            withVariant = false;
                            // fullPath is rebuilt from the copy because another _FixAssetFullPath
                            // call cannot remove the variant; withVariant is already false, even
                            // if this retry also fails.
                            loadParams.fullPath.Length = 0;
                            loadParams.fullPath.Append(svar);
                            _FixAssetFullPath(loadParams.fullPath, null);

                            using (var tempStr = StringHack.AllocNTString())
                            {
                                if (ABMApi.Exists(tempStr.MakeTempNTString(loadParams.fullPath, 0, -1)))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    // The editor check probes the disk with NativeAPI.IsFile. fullPath still holds
                    // whatever the bundle block left in it, and a path that is already
                    // Assets-rooted only gains the variant folder here, not a second prefix.
                    if (Application.isEditor)
                    {
                        _FixAssetFullPath(loadParams.fullPath, variant);

                        using (var tempStr = StringHack.AllocNTString())
                        {
                            if (NativeAPI.IsFile(tempStr.MakeTempNTString(loadParams.fullPath, 0, -1)))
                            {
                                return true;
                            }
                        }

                        // The same plain-path retry as for bundles; it runs only if withVariant
                        // was not already cleared above.
                        if (withVariantOldValue && withVariant)
                        {
                            withVariant = false;
                            loadParams.fullPath.Length = 0;
                            loadParams.fullPath.Append(svar);
                            _FixAssetFullPath(loadParams.fullPath, null);

                            using (var tempStr = StringHack.AllocNTString())
                            {
                                if (NativeAPI.IsFile(tempStr.MakeTempNTString(loadParams.fullPath, 0, -1)))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // svar is allocated only when a variant was active and comes from the shared
                    // pool, so it is handed back here on every exit, including the early returns.
                    if (svar != null)
                    {
                        StringUtils.FreeStringBuilder(svar);
                    }
                }
            } // 释放fullPath和fullPathWithoutExt

            return false;
        }

        // Load asset
        public static AssetObject Load(string file, System.Type type, AssetLoadFlag flags = AssetLoadFlag.None)
        {
            string oout;
            return _Load(file, type, out oout, flags);
        }
        public static AssetObject Load(string file, System.Type type, out string fixedFilePath, AssetLoadFlag flags = AssetLoadFlag.None)
        {
            return _Load(file, type, out fixedFilePath, flags);
        }

        public static T Load<T>(string file, AssetLoadFlag flags = AssetLoadFlag.None) where T : UnityEngine.Object
        {
            // Returns null both when loading fails and when the loaded object is not a T.
            AssetObject obj = Load(file, typeof(T), flags);
            if (obj == null)
            {
                return null;
            }
            return obj.obj as T;
        }

        //
        // _Load
        //  路径样本：
        //      Prefabs/UI/Panels/CMessageBox
        //
        // type 可以为空，此时根据扩展名来确定资源类型
        //
        // fixedFilePath 存储的是完全补充过的路径（带後綴和类型名）
        //  当资产不存在的时候，会返回 null ，fixedFilePath 为空字符串，所以编程者应该自己检查是否为 null
        //
        private static AssetObject _Load(string filePath, System.Type type, out string fixedFilePath, AssetLoadFlag flags)
        {
            // A set LoadHookFunc replaces this whole method, including the failure logging below.
            if (AssetLoader.LoadHookFunc != null)
                return AssetLoader.LoadHookFunc(filePath, type, out fixedFilePath, flags);

            AssetObject object2 = null;
            fixedFilePath = string.Empty;

            try
            {
                // The variant is read once, before any lookup. The bundle branch inserts it only
                // for paths not already under "Assets/", and the Resources branch always puts it
                // in front; unlike ExistsWithVariant, a missing variant asset is not retried
                // without the variant.
                string variant = AssetLoader.currentVariant;

                using (var loadParams = _FixAssetPathWithType(filePath, type))
                {
                    // 如果文件并非位于 Assets/Resources 目录下，那么就不允许使用 AB 的版本资产文件
                    if (ABMApi.loaded
                        && !StringHack.StartsWith(filePath, DefaultRoot)
                        && loadParams.fullPath.Length > 0)
                    {
                        // Relative paths become "Assets/Resources/[variant/]path" and
                        // Assets-rooted paths are used as they are, e.g. "UI/Box" loaded as a
                        // GameObject with variant "hd" is looked up as
                        // "Assets/Resources/hd/UI/Box.prefab".
                        if (!StringHack.StringBuilder_StartsWith(loadParams.fullPath, AssetsRoot))
                        {
                            // 添加默认文件路径
                            // Assets/Resources/front
                            // ResourcesRoot.Length == 17
                            loadParams.fullPath.Insert(0, ResourcesRoot);

                            // 插入 Variant 路径
                            if (!string.IsNullOrEmpty(variant))
                            {
                                loadParams.fullPath.Insert(17, '/');
                                loadParams.fullPath.Insert(17, variant);
                            }
                        }

                        // we haven't "Assets/" prefix in file path
                        //       "Assets/Resources/**********"
                        bool fileExists = false;
                        using (var tempStr = StringHack.AllocNTString())
                        {
                            fileExists = ABMApi.Exists(tempStr.MakeTempNTString(loadParams.fullPath, 0, -1));
                        }

                        if (fileExists)
                        {
                            // A bundle hit that still loads null leaves object2 null, so the
                            // Resources fallback below is tried as well.
                            object2 = ABMApi.Load(loadParams.fullPath.ToString(), loadParams.type, AssetLoadFlag.None);
                            if (object2 != null)
                            {
                                fixedFilePath = loadParams.GetFullAssetPath();
                            }
                        }
                    }
                    if (object2 == null)
                    {
                        // Resources.Load takes a path relative to a Resources folder without
                        // extension, so the prefix is stripped from fullPathWithoutExt and the
                        // variant goes in front, e.g. "Assets/Resources/UI/Box" with "hd" is
                        // requested as "hd/UI/Box".
                        StringBuilder path = RelateToResourcesPath(loadParams.fullPathWithoutExt);

                        string path2;
                        if (!string.IsNullOrEmpty(variant))
                        {
                            path.Insert(0, '/');
                            path.Insert(0, variant);
                            path2 = path.ToString();
                        }
                        else
                        {
                            // Reusing filePath when the builder already equals it avoids
                            // allocating a new string.
                            if (StringHack.StringBuilder_Equals(path, filePath))
                                path2 = filePath;
                            else
                                path2 = path.ToString();
                        }

                        try
                        {
                            // BeginLoading and EndLoading bracket the Resources call, and the
                            // finally keeps them paired when Resources.Load throws.
                            ABMApi.BeginLoading();
                            Object object3 = Resources.Load(path2, loadParams.type);
                            if (object3 != null)
                            {
                                fixedFilePath = loadParams.GetFullAssetPath();
                                // The wrapper records the Resources-relative path, not the
                                // fixedFilePath key.
                                object2 = new AssetObject(object3, path2, null);
                            }
                        }
                        finally
                        {
                            ABMApi.EndLoading();
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged even in silent mode; the generic failure line below
                // follows unless silent mode is on.
                LogFile.Instance.LogError("Load {0} failed! Exception: {1}", filePath, ex.ToString());
            }

            if (object2 == null && !IsSilentMode())
            {
                LogFile.Instance.LogError("Load {0} failed!", filePath);
            }
            return object2;
        }

        /// <summary>
        /// Starts an asynchronous load and returns a request id. On a bundle hit, ABMApi's own id
        /// is returned at once and completion is left to ABMApi. Otherwise a Resources.LoadAsync
        /// request is started, an id from GenFakeAsyncId is returned, and the callback is delivered
        /// later on LateUpdate through DeferredActionQueue. fixedFilePath is set only when a
        /// request was actually started.
        /// </summary>
        public static uint LoadAsync(string filePath, System.Type type, System.Action<AssetObject> action,
                out string fixedFilePath, AssetLoadFlag flags = AssetLoadFlag.None, ThreadPriority priority = ThreadPriority.Normal)
        {
            if (AssetLoader.LoadAsyncHookFunc != null)
                return AssetLoader.LoadAsyncHookFunc(filePath, type, action, out fixedFilePath, flags, priority);

            System.UInt32 asyncId = 0;
            ResourceRequest resReq = null;

            fixedFilePath = string.Empty;

            string resAssetPath = string.Empty;
            string variant = AssetLoader.currentVariant;

            using (var loadParams = _FixAssetPathWithType(filePath, type))
            {
                bool fileExists = false;

                if (ABMApi.loaded
                    && !StringHack.StartsWith(filePath, DefaultRoot)
                    && loadParams.fullPath.Length > 0)
                {
                    if (!StringHack.StringBuilder_StartsWith(loadParams.fullPath, AssetsRoot))
                    {
                        // 添加默认文件路径
                        loadParams.fullPath.Insert(0, ResourcesRoot);

                        // 插入 Variant 路径
                        if (!string.IsNullOrEmpty(variant))
                        {
                            loadParams.fullPath.Insert(17, '/');
                            loadParams.fullPath.Insert(17, variant);
                        }
                    }

                    // 如果我们止在加载 Assets/Resources 目录下面的文件，那么这个分支就有意义
                    using (var tempStr = StringHack.AllocNTString())
                    {
                        fileExists = ABMApi.Exists(tempStr.MakeTempNTString(loadParams.fullPath, 0, -1));
                    }

                    if (fileExists)
                    {
                        // file exists in AssetsXXX
                        asyncId = ABMApi.LoadAsync(loadParams.fullPath.ToString(), action, loadParams.type, flags, priority);
                        // When bundles report the file but LoadAsync returns 0, fileExists stays
                        // true, so the Resources branch is skipped, resReq stays null and the
                        // callback later receives null.
                        if (asyncId != 0)
                        {
                            fixedFilePath = loadParams.GetFullAssetPath();
                            return asyncId;
                        }
                    }
                }

                // The Resources path is built as in _Load: prefix stripped, extension dropped,
                // variant in front.
                if (!fileExists)
                {
                    // path : VARIANT/PATH (without ext)
                    var path = RelateToResourcesPath(loadParams.fullPathWithoutExt);
                    if (!string.IsNullOrEmpty(variant))
                    {
                        path.Insert(0, '/');
                        path.Insert(0, variant);
                        resAssetPath = path.ToString();
                    }
                    else
                    {
                        // 构建一个高效版本
                        if (StringHack.StringBuilder_Equals(path, filePath))
                            resAssetPath = filePath;
                        else
                            resAssetPath = path.ToString();
                    }
                    try
                    {
                        ABMApi.BeginLoading();
                        resReq = Resources.LoadAsync(resAssetPath, loadParams.type);

                        if (resReq != null)
                        {
                            fixedFilePath = loadParams.GetFullAssetPath();
                        }
                        else
                        {
                            // A null request is only logged; the deferred callback below still
                            // runs, with a null asset.
                            LogFile.Instance.LogError("LoadAsync->Resources.Load failed: {0}", resAssetPath);
                        }
                    }
                    finally
                    {
                        ABMApi.EndLoading();
                    }
                }
            }

            // The fake id is returned whether or not the Resources request started.
            var ret = ABMApi.GenFakeAsyncId();

            // toss completion
            if (action != null)
            {
                // The posted task reports completion once the request is done or when there was no
                // request, and returns false while the request is still loading. A finished
                // request always produces a non-null AssetObject, even when its asset is null,
                // while a missing request produces null. The user callback is then posted again as
                // a smooth action on LateUpdate and invoked through PCall.
                DeferredActionQueue.PostTask(
                        (System.Action<AssetObject> _action, ResourceRequest _resReq, string _resPath) =>
                        {
                            // && binds tighter than ||, so this reads: request done, or no request
                            // at all.
                            if (_resReq != null && _resReq.isDone || _resReq == null)
                            {
                                var obj = (_resReq != null) ? new AssetObject(_resReq.asset, _resPath, null) : null;
                                DeferredActionQueue.PostSmoothAction<System.Action<AssetObject>, AssetObject>(
                                        (action_, obj_) =>
                                        {
                                            action_.PCall(obj_);
                                        },
                                        _action, obj, 0f, 0.2f,
                                        DeferredActionQueue.UpdateType.LateUpdate);
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        },
                        action, resReq, resAssetPath, -1.0f, 0f, DeferredActionQueue.UpdateType.LateUpdate);
            }

            return ret;
        }


        /// <summary>
        /// Strips a leading "Assets/Resources/" so the result can be passed to Resources.Load, e.g.
        /// "Assets/Resources/UI/Box" gives "UI/Box", while "Assets/Art/x" is returned unchanged.
        /// </summary>
        public static string RelateToResourcesPath(string path)
        {
            if (StringHack.StartsWith(path, ResourcesRoot))
                path = path.Substring(ResourcesRoot.Length);

            return path;
        }

        /// <summary>
        /// Removes the prefix from the same builder in place and returns it, so the caller's
        /// LoadParams buffer changes.
        /// </summary>
        private static StringBuilder RelateToResourcesPath(StringBuilder path)
        {
            if (StringHack.StringBuilder_StartsWith(path, ResourcesRoot))
            {
                path.Remove(0, ResourcesRoot.Length);
            }

            return path;
        }






        //
        // LoadPrefabFromPoolAsync
        //  需要注意的是，异步化只会在池内没有预制物的情况下才会启用
        //  如果池内有同名的预制物，那么无论 AsyncLoadPrefabOnly 选项如何设定都会直接从池内分配资源
        //  只有在池内没有预制物的情况下，AsyncLoadPrefabOnly 有可能被设定为 InstantiatePrefab
        //
        // 如果已经在对象池里，那么该函数将同步返回，ret 必不为空
        //  异步返回以 async 参数来区分，如果 async 为真，则通过 asyncCallback 函数返回数据
        //  不管同步还是异步，都必须检查返回结果是否为 null
        //
        // ret 为 null 的几种可能性
        //      加载的对象并不是预制物，而是其他对象，将会导致加载失败
        //      加载 AssetObject 失败了（error log）
        //      加载预制物对象失败了（error log）
        //      通过 AssetLoadOption 拒绝加载， AsyncLoadPrefabOnly 设定了之后，不会实例化对象
        //      assetObject 为空（error log）
        //      assetObject.object 为空，也就是对象被释放了（error log）
        //
        public static bool LoadPrefabFromPoolAsync(string filePath, System.Action<Transform> asyncCallback, SpawnPool pool,
                out System.UInt32 asyncGUID,
                AssetLoadOption option = AssetLoadOption.InstantiatePrefab,
                AssetLoadFlag flags = AssetLoadFlag.None,
                int assetUsageScopeMask = 0)
        {
            // Flags are adjusted before the hook check so a hook sees the same flags. The method
            // always returns true, and success is judged from the Transform passed to
            // asyncCallback, which may be null.
            _FixPooledAssetLoadFlags(ref flags);

            if (AssetLoader.LoadPrefabFromPoolAsyncHookFunc != null)
            {
                return AssetLoader.LoadPrefabFromPoolAsyncHookFunc(filePath, asyncCallback, pool, out asyncGUID, option, flags, assetUsageScopeMask);
            }

            asyncGUID = 0;

            PrefabsDictValue value = null;
            // A pooled prefab is spawned right away and only the callback is deferred; otherwise
            // the prefab is loaded through LoadAsync and spawned inside its callback.
            TryGetPrefab(filePath, pool, out value);

            if (value == null)
            {
                // _asyncFlag is false only while LoadAsync is running, and the finally sets it
                // true once LoadAsync returns or throws. A callback that fires during the
                // LoadAsync call sees false and upgrades AsyncLoadPrefabOnly to InstantiatePrefab,
                // so such a synchronous completion still spawns an instance.
                bool _asyncFlag = false;

                try
                {
                    // The variant is captured now, so the pool entry uses the variant that was
                    // active at request time even if the stack changes before completion.
                    var _poolVariant = currentVariant;
                    var _asyncCallback = asyncCallback;
                    var _option = option;
                    var _filePath = filePath;
                    var _pool = pool;
                    var _assetUsageScopeMask = assetUsageScopeMask;
                    string fixedFilePath;

                    asyncGUID = LoadAsync(filePath, typeof(GameObject),
                            _asset =>
                            {
                                Transform ret = null;

                                if (!_asyncFlag && _option == AssetLoadOption.AsyncLoadPrefabOnly)
                                {
                                    _option = AssetLoadOption.InstantiatePrefab;
                                }

                                if (_asset != null)
                                {
                                    ret = PoolInstantiate(_filePath, _asset,
                                            _pool,
                                            _option, _assetUsageScopeMask, _poolVariant);
                                }
                                else
                                {
                                    // A null asset is logged only when an instance was wanted;
                                    // under AsyncLoadPrefabOnly the failure stays silent.
                                    if (_option == AssetLoadOption.InstantiatePrefab && !AssetLoader.IsSilentMode())
                                        LogFile.Instance.LogError("Load prefab {0} failed! async = {1}", _filePath, _asyncFlag);
                                }

                                if (_asyncCallback != null)
                                {
                                    // The callback runs on success and on failure; under
                                    // AsyncLoadPrefabOnly it receives null because PoolInstantiate
                                    // spawns nothing for that option.
                                    _asyncCallback(ret);
                                }
                            },
                            out fixedFilePath,
                            flags, Application.backgroundLoadingPriority);
                }
                finally
                {
                    _asyncFlag = true;
                }
            }
            else
            {
                Transform ret = null;

                asyncGUID = ABMApi.GenFakeAsyncId();

                // 这个分支走不走 AsyncLoadPrefabOnly 都无所谓，效率都是一样高的
                if (asyncCallback != null)
                {
                    // Without a callback nothing is spawned in this branch. The option argument is
                    // not used here: InstantiatePrefab is always passed, and the instance is
                    // created now while only the callback is delayed to LateUpdate.
                    ret = AssetLoader.PoolInstantiate(filePath, value._asset, pool,
                            AssetLoadOption.InstantiatePrefab, assetUsageScopeMask, AssetLoader.currentVariant);

                    // delay execution
                    try
                    {
                        DeferredActionQueue.PostSmoothAction<System.Action<Transform>, Transform>(
                                (_asyncCallback, _ret) =>
                                {
                                    _asyncCallback(_ret);
                                },
                                asyncCallback, ret, 0f, 0.2f,
                                DeferredActionQueue.UpdateType.LateUpdate);
                    }
                    catch (System.Exception ex)
                    {
                        LogFile.Instance.LogException(ex);
                    }
                }
            }

            return true;
        }

        //
        // LoadPrefabFromPool
        //
        public static Transform LoadPrefabFromPool(string filePath, SpawnPool pool,
                AssetLoadFlag flags = AssetLoadFlag.None,
                int assetUsageScopeMask = 0)
        {
            // Flags are adjusted first but reach only the hook; the Load call below always uses
            // AssetLoadFlag.None.
            _FixPooledAssetLoadFlags(ref flags);

            if (AssetLoader.LoadPrefabFromPoolHookFunc != null)
            {
                return AssetLoader.LoadPrefabFromPoolHookFunc(filePath, pool, flags, assetUsageScopeMask);
            }

            // standard path: in-pool/prefab_pool
            AssetObject asset = null;

            // do a fast check for in-pool
            PrefabsDictValue value = null;
            AssetLoader.TryGetPrefab(filePath, pool, out value);

            if (value == null)
            {
                asset = AssetLoader.Load(filePath, typeof(GameObject), AssetLoadFlag.None);
                // A result that is not a GameObject is unloaded and dropped, so the method returns
                // null instead of spawning.
                if (asset != null && !asset.isGameObject)
                {
                    asset.UnloadAsset();
                    asset = null;
                }
            }
            else
            {
                asset = value._asset;
            }

            Transform ret = null;
            if (asset != null)
            {
                // Every successful call spawns through PoolInstantiate with InstantiatePrefab and
                // the current variant.
                ret = AssetLoader.PoolInstantiate(filePath, asset, pool,
                        AssetLoadOption.InstantiatePrefab, assetUsageScopeMask, AssetLoader.currentVariant);
            }

            return ret;
        }

        /// <summary>
        /// Makes a prefab available in the pool. The synchronous path, taken when async is false or
        /// the entry already exists, spawns through LoadPrefabFromPool and returns that instance
        /// without despawning it, and poolSetting gets filePath on success or an empty string on
        /// failure. The asynchronous path returns null, loads with AsyncLoadPrefabOnly, despawns
        /// any instance it gets back, and passes filePath to poolSetting even when loading failed.
        /// </summary>
        public static Transform PreloadPrefab(string filePath, SpawnPool pool, bool async = false,
                System.Action<SpawnPool, string> poolSetting = null,
                AssetLoadFlag flags = AssetLoadFlag.None,
                int assetUsageScopeMask = 0)
        {
            Transform loadedPrefab = null;

            _FixPooledAssetLoadFlags(ref flags);

            if (!async || AssetLoader.IsInPool(filePath, pool))
            {
                loadedPrefab = AssetLoader.LoadPrefabFromPool(filePath, pool, flags, assetUsageScopeMask);
                poolSetting.PCall(pool, loadedPrefab != null ? filePath : string.Empty);
            }
            else
            {
                System.UInt32 dummy;
                var _pool = pool;
                var _filePath = filePath;
                var _poolSetting = poolSetting;

                AssetLoader.LoadPrefabFromPoolAsync(filePath,
                        o =>
                        {
                            Transform ret = o;

                            // 由于我们这里采用唯一规则是异步化预制物的永久池，所以这里如果已经预加载过了预制物的话，那么马上释放这数据
                            if (ret != null)
                            {
                                // Without a hook, an instance arrives here only when the load
                                // completed during the LoadAsync call and the option was upgraded;
                                // it goes back to the pool at once.
                                _pool.Despawn(ret);
                                ret = null;
                            }

                            _poolSetting.PCall(_pool, _filePath);
                        },
                        pool, out dummy, AssetLoadOption.AsyncLoadPrefabOnly,
                        flags, assetUsageScopeMask);
            }
            return loadedPrefab;
        }


        /*
         * ABMapi proxy.
         */
        public static void TickAsyncLoading()
        {
            // Does nothing unless TickAsyncLoadingHookFunc is set; the empty finally adds no
            // behaviour.
            if (AssetLoader.TickAsyncLoadingHookFunc != null)
            {
                try
                {
                    AssetLoader.TickAsyncLoadingHookFunc();
                }
                finally
                {
                }
            }
        }

        /*
         * Cancels a load request
         */
        public static bool CancelAsyncLoading(ref uint asyncGUID)
        {
            // Without a hook nothing is cancelled and asyncGUID is left as it is; outside play
            // mode the MonoSingletonSaver edit-mode Update and LateUpdate run once before false is
            // returned.
            if (AssetLoader.CancelAsyncLoadingHookFunc != null)
                return AssetLoader.CancelAsyncLoadingHookFunc(ref asyncGUID);

            // For doing this on editor mode
            if (!UnityEngine.Application.isPlaying)
            {
                CalraBex.MonoSingletonSaver.UpdateInEditMode();
                CalraBex.MonoSingletonSaver.LateUpdateInEditMode();
            }

            /*
             * Always Return false
             */
            return false;
        }

        public delegate bool CancelAsyncLoadingHook(ref uint asyncGUID);
        public static CancelAsyncLoadingHook CancelAsyncLoadingHookFunc = null;

        /*
         * Stop all loads
         */
        public static void StopAllLoading()
        {
            // Does nothing without a hook.
            if (AssetLoader.StopAllLoadingHookFunc != null)
                AssetLoader.StopAllLoadingHookFunc();
        }

        public delegate void StopAllLoadingHook();
        public static StopAllLoadingHook StopAllLoadingHookFunc = null;

        public static bool IsLoading()
        {
            // Reports false without a hook, so callers see no loads pending unless one is
            // installed.
            if (AssetLoader.IsLoadingHookFunc != null)
                return AssetLoader.IsLoadingHookFunc();
            else
                return false;
        }

        public delegate bool IsLoadingHook();
        public static IsLoadingHook IsLoadingHookFunc = null;

        /*
         * Hooks
         */
        public delegate uint LoadAsyncHook(string filePath, System.Type type, System.Action<AssetObject> action,
                out string fixedFilePath, AssetLoadFlag flags, ThreadPriority priority);
        /// <summary>
        /// These hook fields default to null; once one is set, its Load, LoadAsync, pool or tick
        /// entry point hands the whole call to it and skips the built-in path.
        /// </summary>
        public static LoadAsyncHook LoadAsyncHookFunc = null;

        public delegate bool LoadPrefabFromPoolAsyncHook(string filePath, System.Action<Transform> asyncCallback, SpawnPool pool,
                out System.UInt32 asyncGUID,
                AssetLoadOption option, AssetLoadFlag flags,
                int assetUsageScopeMask);
        public static LoadPrefabFromPoolAsyncHook LoadPrefabFromPoolAsyncHookFunc = null;

        public delegate Transform LoadPrefabFromPoolHook(string filePath, SpawnPool pool, AssetLoadFlag flags, int assetUsageScopeMask);
        public static LoadPrefabFromPoolHook LoadPrefabFromPoolHookFunc = null;

        public delegate void TickAsyncLoadingHook();
        public static TickAsyncLoadingHook TickAsyncLoadingHookFunc = null;

        public delegate void PrefabPoolSettingsInitHook(string filePath, PrefabPool prefabPool, SpawnPool rootPool);
        /// <summary>
        /// Unlike the other hooks this one replaces nothing: PoolInstantiate calls it with the pool
        /// key, the PrefabPool and the owning SpawnPool after a PrefabPool was created or returned.
        /// </summary>
        public static PrefabPoolSettingsInitHook PrefabPoolSettingsInitHookFunc = null;

        public delegate AssetObject LoadHook(string filePath, System.Type type,
                out string fixedFilePath, AssetLoadFlag flags);
        public static LoadHook LoadHookFunc = null;


        /// <summary>
        /// Signature of the callback that VariantGuard raises with the previous and the new current
        /// variant.
        /// </summary>
        public delegate void OnAssetVariantChanged(string oldVariant, string newVariant);

        public delegate void DumpHook();
        public static DumpHook DumpFunc = null;
        /// <summary>
        /// Forwards to DumpFunc and does nothing while it is unset.
        /// </summary>
        public static void Dump()
        {
            if (AssetLoader.DumpFunc != null)
                AssetLoader.DumpFunc();
        }
    }
}
