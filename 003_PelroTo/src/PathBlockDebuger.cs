/*
 * Forwards Unity's scene gizmo drawing for its object to the PelroTo.Navigator registered through
 * SetOwner; until an owner is set, nothing is drawn.
 */
using UnityEngine;

[RequireComponent(typeof(PathGridComponent))]
public class PathBlockDebuger : MonoBehaviour
{

    const float DragTriggerTime_Threshold = 0.5f;//拖动检测计时器阈值
    const float DragDistance_Threshold = 0.01f;//拖动距离阈值
    const float DragDirection_Threshold = 0.001f;//拖动方向阈值
    const float RaycastDistance = 200;//射线碰撞检测长度
    const float SentMsgTime_Threshold = 0.5f; //发送时间间隔

    const float PickRaycastDistance = 60;//拖动放置射线碰撞检测长度
    const float PickRayRadius = 0.4f;//拖动放置碎片的Ray的半径

    [HideInInspector]
    public bool m_showBlockInfo = true; //显示衔接区 flags
    private PelroTo.Navigator m_owner;

    public float m_maxRadius = 80;

    /// <summary>
    /// A later call replaces the owner, and passing null stops the forwarding.
    /// </summary>
    public void SetOwner(PelroTo.Navigator owner)
    {
        m_owner = owner;
    }
    void OnDrawGizmos()
    {
        if(m_owner != null)
            m_owner.OnDrawGizmos();
    }
}
