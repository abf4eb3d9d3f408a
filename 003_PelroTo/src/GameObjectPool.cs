/*
 * Looks up pools by name in the static PoolManager.Pools dictionary, and on a miss logs it,
 * creates the pool, and parents it under this singleton's transform at local position zero. The
 * PoolName overload passes the enum's ToString text, so an enum member and the matching string
 * reach the same pool. On initialize, the singleton moves to (10000, 10000, 10000), which also
 * shifts every pool parented under it.
 */
using UnityEngine;
using IxriNix.Base;

public class GameObjectPool : MonoSingleton<GameObjectPool>
{
    private const string Name = "[GameObjectPool]";

    public SpawnPool GetPool(string name)
    {
        SpawnPool spawnPoolCompo;
        if (!PoolManager.Pools.TryGetValue(name.ToString(), out spawnPoolCompo))
        {
            LogFile.Instance.Log("PoolManager does not contain a pool named " + name);
            spawnPoolCompo = PoolManager.Pools.Create(name.ToString());
            spawnPoolCompo.transform.parent = transform;
            spawnPoolCompo.transform.localPosition = Vector3.zero;
        }

        return spawnPoolCompo;
    }

    public SpawnPool GetPool(PoolName name)
    {
        return GetPool(name.ToString());
    }

    /// <summary>
    /// Unlike GetPool, both private TryGetPool overloads only look up a pool and never create or
    /// log one.
    /// </summary>
    private bool TryGetPool(PoolName name, out SpawnPool value)
    {
        return PoolManager.Pools.TryGetValue(name.ToString(), out value);
    }

    private bool TryGetPool(string name, out SpawnPool value)
    {
        return PoolManager.Pools.TryGetValue(name.ToString(), out value);
    }

    protected override void OnInitialize()
    {
        transform.position = new Vector3(10000, 10000, 10000);//initialize it off camera
    }
    protected override void OnUninitialize()
    {
    }
}


public static class PoolManager
{
    public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
}
public static class PoolManagerUtils
{
    internal static void SetActive(GameObject obj, bool state)
    {
        obj.SetActive(state);
    }

    internal static bool activeInHierarchy(GameObject obj)
    {
        return obj.activeInHierarchy;
    }

}
