/*
 * Base for placeable scene objects. It binds once to a BaseScene, remembering that scene's id, and
 * offers hooks for subclasses to react to binding and destruction. It writes and reads the
 * transform, a 32-character name and an id in a fixed binary order, which subclasses extend by
 * calling the base method first.
 */
using System;
using Common;
using UnityEngine;
using PelroTo;

namespace SceneElement
{
    [Serializable]
    public abstract class SceneObject : MonoBehaviour
    {
        public bool m_debugDraw = true;

        //所属的场景
        protected BaseScene m_scene;
        public BaseScene scene
        {
            get
            {
                return m_scene;
            }
        }

        //安装模型名
        public string m_name = string.Empty;
        public int m_id = -1;
        protected int m_sceneId = -1;

        public bool IsInOwnerScene()
        {
            // False before Initlaize, after OnDestroy, and whenever the bound scene's id no longer
            // equals the id recorded at binding.
            return m_scene != null && m_scene.id == m_sceneId;
        }

        public void Initlaize(BaseScene _scene)
        {
            // Only the first call binds. Later calls, even with another scene, do nothing and do
            // not rerun OnInitilaize.
            if (m_scene == null)
            {
                m_scene = _scene;

                m_sceneId = _scene.id;
                OnInitilaize();
            }
        }

        public void OnDestroy()
        {
            // The hook runs while m_scene is still set, so subclasses can still reach the scene
            // during teardown.
            OnUninitialize();

            m_scene = null;
        }

        protected virtual void OnUninitialize() { }

        protected virtual void OnInitilaize() { }

        //装载在编辑环境
        public bool LoadPrefab_Editor(string path)
        {
            return false;
        }

        //调整位置
        public void AdjustPosOnTerrain(UnityEngine.MonoBehaviour aObject)
        {
            float y;

            // Snaps y to the terrain height plus a small lift. When no height is found, the
            // position is left unchanged.
            if (BaseScene.GetHeightOnTerrain(aObject.transform.position.x, aObject.transform.position.z, out y))
            {
                y += 0.01f; // 添加一个容差，起到衔接作用

                aObject.transform.position = new Vector3(aObject.transform.position.x, y, aObject.transform.position.z);
            }
        }

        public virtual void Serialize(System.IO.BinaryWriter w)
        {
            BinSerializer.Write_Vector3(w, transform.position);

            Vector3 axis;
            float angle;
            transform.rotation.ToAngleAxis(out angle, out axis);
            // Rotation is stored as an axis and an angle, with the axis kept pointing upward. A
            // downward axis is flipped and the angle replaced by 360 minus it, which gives the
            // same rotation; for example, axis (0,-1,0) at 90 becomes axis (0,1,0) at 270. The
            // normalized rotation is also written back to the transform.
            if (axis.y < 0)
            {
                axis *= -1;
                angle = 360 - angle;
                transform.rotation = Quaternion.AngleAxis(angle, axis);
            }

            BinSerializer.Write_Vector3(w, axis);
            BinSerializer.Write_Single(w, angle);
            BinSerializer.Write_StringFixSize(w, m_name, 32);
            BinSerializer.Write_Int32(w, m_id);
        }

        /// <summary>
        /// Reads fields in the order Serialize writes them; subclasses read their own fields after
        /// calling this.
        /// </summary>
        public virtual void Deserialize(System.IO.BinaryReader r)
        {
            transform.position = BinSerializer.Read_Vector3(r);

            var axis = BinSerializer.Read_Vector3(r);
            var angle = BinSerializer.Read_Single(r);
            transform.rotation = Quaternion.AngleAxis(angle, axis);

            m_name = BinSerializer.Read_StringFixSize(r, 32);
            m_id = BinSerializer.Read_Int32(r);
        }
    }
}
