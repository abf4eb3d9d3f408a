/*
 * A binder root whose GetBinders returns the serialized m_binders array itself, not a copy.
 */
using UnityEngine;

using CalraBex;

public class MonoBehaviourBinderRootData : MonoBehaviourBinderRoot
{
    public BaseMonoBehaviourBinder[] m_binders;
    public override BaseMonoBehaviourBinder[] GetBinders()
    {
        return m_binders;
    }
}
