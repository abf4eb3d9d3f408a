/*
 * Loads UI prefabs and other assets, preferring the current asset variant when the asset exists in
 * it, and manages a shared UI spawn pool for pooled instances. Each loader follows the same
 * pattern: open a VariantGuard scope for the variant, check ExistsWithVariant, and load inside the
 * scope on success. Otherwise it loads again outside the scope. Pooled transforms go back through
 * Unload or Release, and the remaining methods forward pool upkeep to AssetLoader.
 */
using System;
using UnityEngine;
using IxriNix.Base;
using SolriTra;

namespace PelroTo
{
    public static class UILoader
    {
        /// <summary>
        /// Taken in the static constructor and fetched again by the pool getter while still null.
        /// ClearPool, ClearExcludeVariant and ClearPoolWithAssetUsageScopeMask read this field
        /// directly, without that retry.
        /// </summary>
        private static SpawnPool m_pool;
        static UILoader()
        {
            m_pool = MonoSingleton<GameObjectPool>.sharedInstance.GetPool(PoolName.UI);
        }

        public static SpawnPool pool
        {
            get
            {
                if (null == m_pool)
                {
                    m_pool = MonoSingleton<GameObjectPool>.sharedInstance.GetPool(PoolName.UI);
                }
                return m_pool;
            }
        }

        /// <summary>
        /// Returns a new instance made with Instantiate, not the loaded asset, or null when nothing
        /// was loaded.
        /// </summary>
        [Obsolete("Please use LoadPrefabAsset instead.")]
        public static GameObject LoadPrefab(string filePath)
        {
            GameObject prefab = null;
            bool loaded = false;
            string variant = GlobalStatus.curAssetVariant;
            if (!string.IsNullOrEmpty(variant))
            {
                using (var guard = new AssetLoader.VariantGuard(variant))
                {
                    bool contain = true;
                    // The variant path is used only when the call returns true and also leaves
                    // contain true.
                    if (AssetLoader.ExistsWithVariant(filePath, typeof(GameObject), ref contain) && contain)
                    {
                        prefab = AssetLoader.LoadPrefab(filePath);
                        loaded = true;
                    }
                }
            }
            // The second load runs outside the guard scope, after it has been disposed.
            if (!loaded)
            {
                prefab = AssetLoader.LoadPrefab(filePath);
            }
            if (null != prefab)
            {
                prefab = UnityEngine.Object.Instantiate(prefab) as GameObject;
            }
            return prefab;
        }

        public static AssetObject LoadPrefabAsset(string filePath, string assetVariant = null)
        {
            // An explicit assetVariant overrides the global one; null or empty falls back to
            // GlobalStatus.curAssetVariant.
            string variant = string.IsNullOrEmpty(assetVariant) ? GlobalStatus.curAssetVariant : assetVariant;
            if (!string.IsNullOrEmpty(variant))
            {
                using (var guard = new AssetLoader.VariantGuard(variant))
                {
                    bool contain = true;
                    if (AssetLoader.ExistsWithVariant(filePath, typeof(GameObject), ref contain) && contain)
                    {
                        return AssetLoader.LoadPrefabAsset(filePath);
                    }
                }
            }

            return AssetLoader.LoadPrefabAsset(filePath);
        }

        public static T Load<T>(string filePath)
            where T : UnityEngine.Object
        {
            string variant = GlobalStatus.curAssetVariant;
            if (!string.IsNullOrEmpty(variant))
            {
                using (var guard = new AssetLoader.VariantGuard(variant))
                {
                    bool contain = true;
                    if (AssetLoader.ExistsWithVariant(filePath, typeof(T), ref contain) && contain)
                    {
                        return AssetLoader.Load<T>(filePath);
                    }
                }
            }
            return AssetLoader.Load<T>(filePath);
        }

        /// <summary>
        /// Spawns the instance from the shared UI pool instead of loading a fresh object.
        /// </summary>
        public static Transform LoadPrefabFromPool(string filePath, int assetUsageScopeMask = 0)
        {
            string variant = GlobalStatus.curAssetVariant;
            if (!string.IsNullOrEmpty(variant))
            {
                using (var guard = new AssetLoader.VariantGuard(variant))
                {
                    bool contain = true;
                    if (AssetLoader.ExistsWithVariant(filePath, typeof(GameObject), ref contain) && contain)
                    {
                        return AssetLoader.LoadPrefabFromPool(filePath, pool, AssetLoadFlag.None, assetUsageScopeMask);
                    }
                }
            }
            return AssetLoader.LoadPrefabFromPool(filePath, pool, AssetLoadFlag.None, assetUsageScopeMask);
        }

        /// <summary>
        /// Trans is passed by value here, so the caller's variable is not cleared, unlike with
        /// Unload.
        /// </summary>
        public static void Release(Transform trans)
        {
            UILoader.Unload(ref trans);
        }

        /// <summary>
        /// Despawns only when the pool accepts the transform, moving it under pool.group first if
        /// needed. The caller's reference is set to null in every non-null case, even when nothing
        /// was despawned.
        /// </summary>
        public static void Unload(ref Transform trans)
        {
            if (null != trans)
            {
                if (null != pool && pool.CanDespwan(trans))
                {
                    if (trans.parent != pool.group)
                    {
                        trans.parent = pool.group;
                    }
                    pool.Despawn(trans);
                }
                trans = null;
            }
        }

        public static void Sweep(bool force = false, bool includeImmortals = false)
        {
            AssetLoader.SweepPool(pool, force, includeImmortals);
        }

        public static void ClearPoolWithAssetUsageScopeMask(int assetUsageScopeMask, bool includeImmortals = false)
        {
            AssetLoader.ClearPoolWithAssetUsageScopeMask(m_pool, assetUsageScopeMask, includeImmortals);
        }

        public static void ClearPool(bool forceClearAll)
        {
            AssetLoader.ClearPool(m_pool, forceClearAll);
        }

        public static void ClearExcludeVariant(string variant)
        {
            AssetLoader.ClearExcludeVariant(m_pool, variant);
        }

        public static void ResetPoolGeneration()
        {
            AssetLoader.ResetPoolGeneration(pool);
        }

        public static void TrimUnusedPrefabPools()
        {
            // Passes null to TrimUnusedPools and logs how many pools it reports.
            int count = pool.TrimUnusedPools(null);
            LogFile.Instance.Log("GameAssetsLoader.TrimUnusedPrefabPools: {0}", count);
        }
    }
}
