/// <summary>
/// The shared prefab pools that GameObjectPool creates on first use, named after the members.
/// </summary>
public enum PoolName
{
    Scene,
    UI,
    VFX,
}
