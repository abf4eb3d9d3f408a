/*
 * Camera component that passes OnRenderImage to handlers added through onRenderImage, giving each
 * one the proxy plus the source and destination textures. The hook runs only when one is attached
 * and the camera is enabled; otherwise this component writes nothing to destination. Exceptions
 * from the hook are logged so they do not escape the render callback, and OnFinish clears all
 * handlers.
 */
using UnityEngine;
using System;
using IxriNix.Base;

namespace IxriNix.Gfx
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    public class CameraRenderImageProxy : CachedMonoBehaviour
    {
        public delegate void OnRenderImageHook(CameraRenderImageProxy owner, RenderTexture source, RenderTexture destination);

        Camera m_camera = null;

        public Camera camera
        {
            get
            {
                if (m_camera == null)
                {
                    m_camera = GetComponent<Camera>();
                }
                return m_camera;
            }
        }

        OnRenderImageHook m_hook;

        public event OnRenderImageHook onRenderImage
        {
            add
            {
                m_hook += value;
            }
            remove
            {
                m_hook -= value;
            }
        }

        protected override void OnFinish()
        {
            m_hook = null;
        }

        /// <summary>
        /// With several subscribers the multicast hook runs them in order, and one that throws
        /// stops the rest for that frame.
        /// </summary>
        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (m_hook != null)
            {
                var camera = this.camera;
                if (camera != null && camera.enabled)
                {
                    try
                    {
                        m_hook(this, source, destination);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }

}
