/*
 * Copies the target's world position, rotation and local scale onto this object every frame, doing
 * nothing while the target is unset or destroyed.
 */
using UnityEngine;

public class TransformFollower : MonoBehaviour {
    public Transform m_target;

    Transform m_this;

    public void Awake()
    {
        m_this = transform;
    }

    public void Update()
    {
        if (m_target)
        {
            m_this.position = m_target.position;
            m_this.rotation = m_target.rotation;
            m_this.localScale = m_target.localScale;
        }
    }
}
