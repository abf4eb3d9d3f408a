using UnityEngine;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class LightmapSavedData : MonoBehaviour
{
    public	List<RendererInfo>	m_RendererInfo ;
    public List<Texture2D>		m_lightmapColors;
    public List<Texture2D>		m_lightmapDirs;
    public List<Texture2D>		m_shadowMasks;

    [HideInInspector]
    [SerializeField]
    bool valid;

    [Serializable]
    public struct RendererInfo
    {
        public Renderer     renderer;
        public int          lightmapIndex;
        public Vector4      lightmapOffsetScale;
    }

    void Awake()
    {
        Load();
    }
    void OnEnable()
    {
        Load();
    }
    void OnDestroy()
    {
        m_RendererInfo = null;
        m_lightmapColors = null;
        m_lightmapDirs = null;
        m_shadowMasks = null;
    }

    public void Save()
    {
#if UNITY_EDITOR
        Debug.LogWarning("save editor material data!");
#else
        Debug.LogError("SaveLightmap only for editor script!");
#endif
    }

    public void Load()
    {
        if (m_RendererInfo != null)
        {
            for (int i = 0; i < m_RendererInfo.Count; i++)
            {
                RendererInfo rendererInfo = m_RendererInfo[i];
                if (rendererInfo.renderer != null && !rendererInfo.renderer.isPartOfStaticBatch)
                {
                    rendererInfo.renderer.lightmapIndex = rendererInfo.lightmapIndex;
                    rendererInfo.renderer.lightmapScaleOffset = rendererInfo.lightmapOffsetScale;
                }
            }
        }
        

        if (valid && m_lightmapColors != null)
        {
            LightmapData[] lightmaps = new LightmapData[m_lightmapColors.Count];
            for (int j = 0 ; j < lightmaps.Length ; ++j)
            {
                lightmaps[j] = new LightmapData();
                lightmaps[j].lightmapColor = m_lightmapColors[j];
                lightmaps[j].lightmapDir = m_lightmapDirs[j];
                lightmaps[j].shadowMask = m_shadowMasks[j];
            }

            LightmapSettings.lightmaps = lightmaps;
        }
    }
}
