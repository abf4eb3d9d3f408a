// The PoolManager plug-in's SpawnPool and SpawnPoolsDict, in the project's variant (written for
// their callers): a named pool of prefab pools that spawns instances from SolriTra.AssetObject
// prefabs and takes them back, with the project's immortal counts, asset usage scopes, variants and
// generations. Built with the project because it works on AssetObject and PrefabsDictValue.
using System.Collections.Generic;
using UnityEngine;
using SolriTra;

public class SpawnPool : MonoBehaviour
{
    public string poolName = string.Empty;

    /// <summary>
    /// Pooled prefabs by name (the asset's name, i.e. its path); callers look up and drop entries.
    /// </summary>
    public readonly Dictionary<string, PrefabsDictValue> prefabs = new Dictionary<string, PrefabsDictValue>();

    readonly Dictionary<string, PrefabPool> m_prefabPools = new Dictionary<string, PrefabPool>();
    // every instance still out, with the prefab pool it came from
    readonly Dictionary<Transform, PrefabPool> m_spawnedOwners = new Dictionary<Transform, PrefabPool>();
    readonly Common.Collections.Generic.HashSet<int>[] m_scopeSets = new Common.Collections.Generic.HashSet<int>[32];
    int m_generation;

    /// <summary>
    /// Despawned instances are kept under this transform.
    /// </summary>
    public Transform group
    {
        get { return transform; }
    }

    /// <summary>
    /// An instance of the asset's prefab, sent OnSpawned. The prefab pool is made on first use and
    /// handed back in prefabPool (left as it is when the pool already existed).
    /// </summary>
    public Transform Spawn(AssetObject asset, ref PrefabPool prefabPool, int assetUsageScopeMask, string poolVariant)
    {
        if (asset == null || !asset.isGameObject)
            return null;

        PrefabPool pp;
        PrefabsDictValue value;
        if (!m_prefabPools.TryGetValue(asset.name, out pp) || pp.removed
            || !prefabs.TryGetValue(asset.name, out value) || value != pp.dictValue || !value.valid)
        {
            pp = PrefabPool.New().Init(asset, this, assetUsageScopeMask, false, poolVariant);
            if (!CreatePrefabPool(pp))
                return null;
            prefabPool = pp;
        }
        else if ((pp.assetUsageScopeMask | assetUsageScopeMask) != pp.assetUsageScopeMask)
        {
            pp.assetUsageScopeMask |= assetUsageScopeMask;
            UpdateScopeSets(pp, true);
        }

        pp.generation = m_generation;
        Transform inst = pp.SpawnInstance();
        if (inst != null)
        {
            m_spawnedOwners[inst] = pp;
            inst.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
        }
        return inst;
    }

    /// <summary>
    /// Adds the prefab pool under its asset's name; an earlier pool of that name is dropped.
    /// Returns false when its prefab is missing.
    /// </summary>
    public bool CreatePrefabPool(PrefabPool prefabPool)
    {
        if (prefabPool == null || prefabPool.prefab == null)
        {
            LogFile.Instance.LogError("SpawnPool {0}: prefab pool without a prefab", poolName);
            return false;
        }
        string key = prefabPool.name;
        PrefabPool old;
        if (m_prefabPools.TryGetValue(key, out old) && old != prefabPool)
            RemovePrefabPool(old);

        var value = new PrefabsDictValue();
        value._asset = prefabPool.asset;
        value._prefab = prefabPool.prefab;
        prefabPool.dictValue = value;
        prefabPool.generation = m_generation;
        prefabs[key] = value;
        m_prefabPools[key] = prefabPool;
        UpdateScopeSets(prefabPool, true);
        return true;
    }

    /// <summary>
    /// The prefab pool of that name, kept from removal until UnlockPrefabPoolsRef.
    /// </summary>
    public PrefabPool GetPrefabPool(string prefabName)
    {
        PrefabPool pp;
        if (prefabName == null || !m_prefabPools.TryGetValue(prefabName, out pp) || pp.removed)
            return null;
        pp.refLocked = true;
        return pp;
    }

    public void UnlockPrefabPoolsRef()
    {
        foreach (var pp in m_prefabPools.Values)
            pp.refLocked = false;
    }

    /// <summary>
    /// True for an instance that this pool spawned and that is still out.
    /// </summary>
    public bool CanDespwan(Transform instance)
    {
        return instance != null && m_spawnedOwners.ContainsKey(instance);
    }

    /// <summary>
    /// Sends OnDespawned, deactivates the instance and keeps it under group for the next Spawn.
    /// </summary>
    public void Despawn(Transform instance)
    {
        PrefabPool pp;
        if ((object)instance == null || !m_spawnedOwners.TryGetValue(instance, out pp))
        {
            LogFile.Instance.LogWarning("SpawnPool {0}: {1} was not spawned from this pool", poolName, instance);
            return;
        }
        m_spawnedOwners.Remove(instance);
        if (instance == null)
            pp.spawned.Remove(instance); // destroyed while out
        else
        {
            instance.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
            pp.DespawnInstance(instance);
        }
    }

    /// <summary>
    /// Starts a new generation: a normal Sweep empties the pools not used since.
    /// </summary>
    public void ResetGeneration()
    {
        m_generation++;
    }

    /// <summary>
    /// Destroys the cached instances of the pools unused in this generation (all pools with force)
    /// and drops those pools that then hold nothing; a preloaded pool that never spawned survives a
    /// normal sweep.
    /// </summary>
    public void Sweep(bool force, bool includeImmortals = false)
    {
        foreach (var pp in new List<PrefabPool>(m_prefabPools.Values))
        {
            if (pp.locked || (pp.immortal && !includeImmortals))
                continue;
            if (!force && pp.generation >= m_generation)
                continue;
            PurgeDestroyed(pp);
            pp.DestroyDespawned();
            if (pp.spawnedCount == 0 && (force || !pp.preloaded))
                RemovePrefabPool(pp);
        }
    }

    /// <summary>
    /// Drops every prefab pool (immortal ones only with includeImmortals).
    /// </summary>
    public void Clear(bool includeImmortals = false)
    {
        foreach (var pp in new List<PrefabPool>(m_prefabPools.Values))
        {
            if (pp.locked || (pp.immortal && !includeImmortals))
                continue;
            RemovePrefabPool(pp);
        }
    }

    /// <summary>
    /// Takes the scopes of the mask from every prefab pool and drops the pools left with none.
    /// </summary>
    public void ClearWithAssetUsageScopeMask(int assetUsageScopeMask, bool includeImmortals = false)
    {
        foreach (var pp in new List<PrefabPool>(m_prefabPools.Values))
        {
            if ((pp.assetUsageScopeMask & assetUsageScopeMask) == 0)
                continue;
            UpdateScopeSets(pp, false);
            pp.assetUsageScopeMask &= ~assetUsageScopeMask;
            UpdateScopeSets(pp, true);
            if (pp.assetUsageScopeMask == 0 && !pp.locked && (!pp.immortal || includeImmortals))
                RemovePrefabPool(pp);
        }
    }

    /// <summary>
    /// Drops the (mortal) prefab pools made for another variant.
    /// </summary>
    public void ClearExcludeVariant(string variant)
    {
        variant = variant ?? string.Empty;
        foreach (var pp in new List<PrefabPool>(m_prefabPools.Values))
        {
            if (pp.variant != variant && !pp.locked && !pp.immortal)
                RemovePrefabPool(pp);
        }
    }

    /// <summary>
    /// Drops the (mortal) prefab pools that have no instance out; returns how many, and adds their
    /// names to trimmedNames when given.
    /// </summary>
    public int TrimUnusedPools(List<string> trimmedNames = null)
    {
        int count = 0;
        foreach (var pp in new List<PrefabPool>(m_prefabPools.Values))
        {
            PurgeDestroyed(pp);
            if (pp.spawnedCount > 0 || pp.locked || pp.immortal)
                continue;
            if (trimmedNames != null)
                trimmedNames.Add(pp.name);
            RemovePrefabPool(pp);
            count++;
        }
        return count;
    }

    /// <summary>
    /// How many prefab pools hold assets used in the scope (scope n is mask bit 1 &lt;&lt; n).
    /// </summary>
    public int GetAssetUsageScopeCount(int assetUsageScope)
    {
        return GetAssetUsageScopeSet(assetUsageScope).Count;
    }

    /// <summary>
    /// The ids of the prefab pools whose assets are used in the scope.
    /// </summary>
    public Common.Collections.Generic.HashSet<int> GetAssetUsageScopeSet(int assetUsageScope)
    {
        int scope = assetUsageScope & 31;
        if (m_scopeSets[scope] == null)
            m_scopeSets[scope] = new Common.Collections.Generic.HashSet<int>();
        return m_scopeSets[scope];
    }

    void UpdateScopeSets(PrefabPool pp, bool add)
    {
        for (int scope = 0; scope < 32; scope++)
        {
            if ((pp.assetUsageScopeMask & (1 << scope)) == 0)
                continue;
            var set = GetAssetUsageScopeSet(scope);
            if (add)
                set.Add(pp.id);
            else
                set.Remove(pp.id);
        }
    }

    // forgets the instances that were destroyed while out
    void PurgeDestroyed(PrefabPool pp)
    {
        for (int i = pp.spawned.Count - 1; i >= 0; i--)
        {
            if (pp.spawned[i] == null)
            {
                m_spawnedOwners.Remove(pp.spawned[i]);
                pp.spawned.RemoveAt(i);
            }
        }
    }

    void RemovePrefabPool(PrefabPool pp)
    {
        string key = pp.name;
        PrefabPool cur;
        if (m_prefabPools.TryGetValue(key, out cur) && cur == pp)
            m_prefabPools.Remove(key);
        PrefabsDictValue value;
        if (prefabs.TryGetValue(key, out value) && value == pp.dictValue)
            prefabs.Remove(key);
        UpdateScopeSets(pp, false);
        pp.SelfDestruct();
    }

    void OnDestroy()
    {
        foreach (var pp in new List<PrefabPool>(m_prefabPools.Values))
            RemovePrefabPool(pp);
        SpawnPool registered;
        if (PoolManager.Pools.TryGetValue(poolName, out registered) && registered == this)
            PoolManager.Pools.Remove(poolName);
    }
}

/// <summary>
/// The pools by name (PoolManager.Pools).
/// </summary>
public class SpawnPoolsDict : Dictionary<string, SpawnPool>
{
    /// <summary>
    /// A new pool on a new object named poolName + "Pool".
    /// </summary>
    public SpawnPool Create(string poolName)
    {
        var go = new GameObject(poolName + "Pool");
        var pool = go.AddComponent<SpawnPool>();
        pool.poolName = poolName;
        this[poolName] = pool;
        return pool;
    }
}
