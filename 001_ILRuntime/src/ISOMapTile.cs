/*
 * Shows a tile mesh only once its texture, loaded asynchronously from m_path, has arrived. Awake
 * hides the renderer and builds the load callback. OnEnable disposes any earlier load handle and
 * starts a new Texture2D load. The callback passes the texture to the renderer's shared material
 * and shows the renderer. OnDisable disposes the handle and hides the renderer again.
 */
using System;
using SolriTra;
using UnityEngine;

public class ISOMapTile : MonoBehaviour 
{
    /// <summary>
    /// Not serialized, so it must be set from code before the component is enabled; a change takes
    /// effect only on the next OnEnable.
    /// </summary>
    [NonSerialized]
    public string m_path = string.Empty;

    [NonSerialized]
    public MeshFilter m_filter;
    [NonSerialized]
    public MeshRenderer m_renderer;

    private Material m_material;
    private Texture2D m_texture;

    private IAssetHandle m_assetHandle;

    private Action<uint, AssetObject> m_callback;

    private void Awake()
    {
        m_renderer = GetComponent<MeshRenderer>();
        if (null != m_renderer)
        {
            m_renderer.enabled = false;

            m_filter = GetComponent<MeshFilter>();
            m_material = m_renderer.sharedMaterial;

            // Without a material no callback is built, so OnEnable never starts a load.
            if (null != m_material)
            {
                m_callback = (id, asset) =>
                {
                    if (null != asset && null != asset.obj)
                    {
                        var tex = asset.obj as Texture2D;
                        if (null != tex)
                        {
                            m_texture = tex;
                            if (null != m_material)
                            {
                                m_material.SetMainTexture(m_texture);
                            }

                            if (null != m_renderer)
                            {
                                m_renderer.enabled = true;
                            }
                        }
                    }
                };
            }
        }
    }

    private void _Unload()
    {
        if(m_assetHandle != null)
        {
            m_assetHandle.Dispose();
            m_assetHandle = null;
        }
    }

    private void OnEnable()
    {
        _Unload();

        // Awake runs before OnEnable, so the callback is already built here when a renderer and
        // material exist.
        if(m_callback != null && !string.IsNullOrEmpty(m_path))
        { 
            m_assetHandle = Singleton<AssetManager>.sharedInstance.LoadAsync(m_path, m_callback, typeof(Texture2D));
        }
    }

    private void OnDisable()
    {
        _Unload();

        if (null != m_renderer)
        {
            m_renderer.enabled = false;
        }
    }
}
