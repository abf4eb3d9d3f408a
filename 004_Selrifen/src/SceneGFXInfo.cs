/*
 * A scene component that stores graphics parameters for other code: a list of typed object
 * references, fog offsets, a default fog position and a directional light direction. The
 * properties read and write the serialized fields directly with no checks, so the Range limits
 * apply only in the Inspector.
 */
using UnityEngine;
using System.Collections.Generic;

//场景中用来给gfx存储参数的脚本
public class SceneGFXInfo : MonoBehaviour 
{
    /// <summary>
    /// Object here is UnityEngine.Object, because System is not imported in this file.
    /// </summary>
    [System.Serializable]
    public class GFXInfo
    {
        [SerializeField]
        public GFXType type;
        [SerializeField]
        public Object obj;
    }

    public enum GFXType
    {
        Unknown = 0,
        Collider,
        T4MMaterial,
    }

    const string DLitName = "Directional light";

    [SerializeField]
    private List<GFXInfo> m_gfxInfoList;
    [SerializeField]
    [Range(0f, 15f)]
    private float m_fogOffsetY;
    [SerializeField]
    [Range(0f, 0.05f)]
    private float m_fogOffsetXZ = 0.02f;
    [SerializeField]
    private Vector3 m_defaultFogPos = Vector3.zero;
    [SerializeField]
    private Vector3 m_dLightDirection = Vector3.down;

    // Properties below
    public float fogOffsetY
    {
        get
        {
            return m_fogOffsetY;
        }
        set
        {
            m_fogOffsetY = value;
        }
    }
    public float fogOffsetXZ
    {
        get
        {
            return m_fogOffsetXZ;
        }
        set
        {
            m_fogOffsetXZ = value;
        }
    }
    public Vector3 defaultFogPos
    {
        get 
        {
            return m_defaultFogPos;
        }
        set
        {
            m_defaultFogPos = value;
        }
    }

    public Vector3 dLightDirection
    {
        get
        {
            return m_dLightDirection;
        }
        set
        {
            m_dLightDirection = value;
        }
    }

    /// <summary>
    /// Returns the list itself, so callers that change its contents change the stored data.
    /// </summary>
    public List<GFXInfo> gfxInfoList
    {
        get 
        {
            return m_gfxInfoList;
        }
    }
}
