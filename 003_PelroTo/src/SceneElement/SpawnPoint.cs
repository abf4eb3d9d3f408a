/*
 * Marks a spawn location. Its id is forced to 0 on Awake, in the editor it makes sure an
 * ObjectSerializer sits on the same object, and it draws a magenta sphere gizmo while debug
 * drawing is on.
 */
using UnityEngine;

namespace SceneElement
{
    /// <summary>
    /// 生成点
    /// </summary>
    [ExecuteInEditMode]
    public class SpawnPoint : SceneObject
    {
        /// <summary>
        /// 初始化.
        /// </summary>
        public void Awake()
        {
            this.m_id = 0;
        }

        public void OnEnable()
        {
            // Runs only in edit mode and adds a serializer only if none is present, so re-enabling
            // does not create duplicates.
            if (!UnityEngine.Application.isPlaying)
            {

                if (base.gameObject.GetComponent<ObjectSerializer>() == null)
                {
                    base.gameObject.AddComponent<ObjectSerializer>();
                }
            }
        }

        public void OnDrawGizmos()
        {
            if (!m_debugDraw)
            {
                return;
            }

            Gizmos.color = UnityEngine.Color.magenta;
            Gizmos.DrawSphere(transform.position, 0.2f);
        }
    }
}
