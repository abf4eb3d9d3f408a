/*
 * Scene-level graphics controller bound to a BaseScene by Initialize and unbound by Uninitialize,
 * which also turns the blood and gray-screen effects off at binding. camera reads through the
 * stored scene, so it needs Initialize first and fails on a null reference after Uninitialize.
 */
namespace PelroTo
{
    using UnityEngine;

    public class SceneGfxController
    {
        public enum ObjectOutlineColor
        {
            Warring,
            Allied,
            Neutral,
            Max
        }

        /// <summary>
        /// The entries follow the order of ObjectOutlineColor, one for each value before Max.
        /// </summary>
        private static readonly Color[] ObjectOutlineColorValue = new Color[]
        {
            Color.red,
            Color.green,
            Color.yellow
        };

        private BaseScene m_scene;

        public Camera camera
        {
            get { return m_scene.camera; }
        }

        public void Initialize(BaseScene scene)
        {
            m_scene = scene;
            this.EnableBloodEffect(false);
            this.EnableGrayScreen(false);
        }

        public void Uninitialize()
        {
            m_scene = null;
        }
  
        public void EnableBloodEffect(bool enable)
        {
            return;          
        }

        public void EnableGrayScreen(bool enable = true)
        {
            return;        
        }

        public bool OutlineObject(GameObject go, bool enable = true, ObjectOutlineColor color = ObjectOutlineColor.Warring)
        {
            return true;
        }
    }
}
