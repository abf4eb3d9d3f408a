using UnityEngine;

/// <summary>
/// The object at the top of a prefab that hands out the binders placed below it.
/// </summary>
public abstract class MonoBehaviourBinderRoot : MonoBehaviour
{
    public abstract BaseMonoBehaviourBinder[] GetBinders();
}
