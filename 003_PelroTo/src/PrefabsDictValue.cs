/*
 * Pairs a loaded asset with its prefab transform and keeps a lock counter. valid is true only
 * while both are set and the asset's obj is the prefab's own GameObject. Lock and Unlock each step
 * the count by one and return the new value, and locked is true while the count is above zero.
 */
using UnityEngine;
using SolriTra;

public class PrefabsDictValue
{
    internal AssetObject _asset;
    internal Transform _prefab;
    internal int _lockCount;

    public bool valid
    {
        get { return _prefab != null && _asset != null && _asset.obj == _prefab.gameObject; }
    }

    public bool locked
    {
        get { return _lockCount > 0; }
    }

    public int lockCount
    {
        get { return _lockCount; }
    }

    public AssetObject asset
    {
        get { return _asset; }
    }

    public Transform prefab
    {
        get { return _prefab; }
    }

    public int Lock()
    {
        _lockCount++;
        return _lockCount;
    }

    public int Unlock()
    {
        _lockCount--;
        return _lockCount;
    }
}
