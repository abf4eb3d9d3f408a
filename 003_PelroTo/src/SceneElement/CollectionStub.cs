using UnityEngine;

namespace SceneElement
{
    /// <summary>
    /// 采集物编辑数据: a gatherable object placed in the scene. Saved as a plain scene object record
    /// (position, rotation, name, id), which CollectionData reads back.
    /// </summary>
    [ExecuteInEditMode]
    public class CollectionStub : SceneObject
    {
        public void OnDrawGizmos()
        {
            if (!m_debugDraw || Application.isPlaying)
                return;
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(transform.position, 0.3f);
        }
    }
}
