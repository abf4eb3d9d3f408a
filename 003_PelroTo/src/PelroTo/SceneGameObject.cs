/*
 * Pairs a GameObject with a name, both set by the constructor.
 */
using UnityEngine;

namespace PelroTo
{
    public class SceneGameObject
    {
        public GameObject m_sceneObjects;
        public string m_sceneObjectName;

        public SceneGameObject(string name, GameObject go)
        {
            m_sceneObjectName = name;
            m_sceneObjects = go;
        }
    }
}
