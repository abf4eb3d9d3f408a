// The PoolManager plug-in's PrefabPool, in the project's variant (written for its callers): the
// instances of one prefab kept by a SpawnPool. It is built with the project because it works on
// SolriTra.AssetObject and on PrefabsDictValue's internal fields.
using System.Collections.Generic;
using UnityEngine;
using SolriTra;

public class PrefabPool
{
    static int s_nextId = 1;

    readonly int m_id = s_nextId++;
    AssetObject m_asset;
    Transform m_prefab;
    SpawnPool m_spawnPool;
    int m_assetUsageScopeMask;
    bool m_preloaded;
    string m_variant = string.Empty;
    int m_immortalCount;
    int m_spawnCount;
    internal int generation;
    internal bool refLocked;
    internal bool removed;
    internal PrefabsDictValue dictValue;
    internal readonly List<Transform> spawned = new List<Transform>();
    internal readonly List<Transform> despawned = new List<Transform>();

    public static PrefabPool New()
    {
        return new PrefabPool();
    }

    /// <summary>
    /// preloaded marks a pool made only to warm the prefab: a normal Sweep keeps it until it has
    /// spawned once.
    /// </summary>
    public PrefabPool Init(AssetObject asset, SpawnPool spawnPool, int assetUsageScopeMask, bool preloaded, string variant)
    {
        m_asset = asset;
        m_prefab = (asset != null && asset.obj is GameObject) ? ((GameObject)asset.obj).transform : null;
        m_spawnPool = spawnPool;
        m_assetUsageScopeMask = assetUsageScopeMask;
        m_preloaded = preloaded;
        m_variant = variant ?? string.Empty;
        return this;
    }

    public int id { get { return m_id; } }
    public string name { get { return m_asset != null ? m_asset.name : string.Empty; } }
    public AssetObject asset { get { return m_asset; } }
    public Transform prefab { get { return m_prefab; } }
    public SpawnPool spawnPool { get { return m_spawnPool; } }
    public string variant { get { return m_variant; } }
    public bool preloaded { get { return m_preloaded; } }
    public int assetUsageScopeMask { get { return m_assetUsageScopeMask; } internal set { m_assetUsageScopeMask = value; } }
    public int spawnedCount { get { return spawned.Count; } }
    public int despawnedCount { get { return despawned.Count; } }
    public int totalCount { get { return spawned.Count + despawned.Count; } }

    public bool immortal { get { return m_immortalCount > 0; } }
    public int immortalCount { get { return m_immortalCount; } }

    /// <summary>
    /// While the count is above zero the pool survives Sweep, Clear and Trim (unless they include
    /// immortals).
    /// </summary>
    public int IncreaseImmortalCount()
    {
        return ++m_immortalCount;
    }

    public int DecreaseImmortalCount()
    {
        if (m_immortalCount > 0)
            m_immortalCount--;
        return m_immortalCount;
    }

    internal bool locked
    {
        get { return refLocked || (dictValue != null && dictValue.locked); }
    }

    /// <summary>
    /// A despawned instance made active again, or a new copy of the prefab, under the pool's group.
    /// </summary>
    internal Transform SpawnInstance()
    {
        Transform inst = null;
        while (despawned.Count > 0 && inst == null)
        {
            inst = despawned[despawned.Count - 1];
            despawned.RemoveAt(despawned.Count - 1);
        }
        if (inst == null)
        {
            if (m_prefab == null)
                return null;
            GameObject go = Object.Instantiate(m_prefab.gameObject, m_spawnPool.group) as GameObject;
            if (go == null)
                return null;
            inst = go.transform;
            inst.name = m_prefab.name + (++m_spawnCount).ToString("#000");
        }
        else if (inst.parent != m_spawnPool.group)
        {
            inst.parent = m_spawnPool.group;
        }
        spawned.Add(inst);
        PoolManagerUtils.SetActive(inst.gameObject, true);
        return inst;
    }

    internal void DespawnInstance(Transform inst)
    {
        spawned.Remove(inst);
        if (removed)
        {
            // its pool is gone: nothing keeps it any more
            Object.Destroy(inst.gameObject);
            return;
        }
        PoolManagerUtils.SetActive(inst.gameObject, false);
        if (inst.parent != m_spawnPool.group)
            inst.parent = m_spawnPool.group;
        despawned.Add(inst);
    }

    internal void DestroyDespawned()
    {
        for (int i = 0; i < despawned.Count; i++)
        {
            if (despawned[i] != null)
                Object.Destroy(despawned[i].gameObject);
        }
        despawned.Clear();
    }

    /// <summary>
    /// Drops the cached instances and releases the asset; instances still out are destroyed when
    /// they are despawned.
    /// </summary>
    internal void SelfDestruct()
    {
        removed = true;
        DestroyDespawned();
        if (m_asset != null)
            m_asset.UnloadAsset();
    }
}
