/*
 * Pushes this object's world position, rotation and local scale onto the target every frame, the
 * reverse direction of TransformFollower.
 */
using UnityEngine;

// 高同步地，同句柄作轉換
public class TransformSync : MonoBehaviour
{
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
            m_target.position = m_this.position;
            m_target.rotation = m_this.rotation;
            m_target.localScale = m_this.localScale;
        }
    }
}
