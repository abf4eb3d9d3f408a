/*
 * Camera component that forwards Unity's OnPreCull, OnPreRender and OnPostRender messages to
 * handlers added through the matching events. Because of ExecuteInEditMode this happens in edit
 * mode as well as play mode. Handlers live in private delegate fields, so OnFinish can drop every
 * subscriber at once when the base class calls it. Each forwarder does nothing when no handler is
 * attached, and an exception from a handler is not caught here.
 */
using UnityEngine;
using System;
using IxriNix.Base;

namespace IxriNix.Gfx
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    public class CameraCallbackProxy : CachedMonoBehaviour
    {
        public string m_usageID = string.Empty;

        Camera m_camera = null;

        Action m_OnPreCull;
        Action m_OnPreRender;
        Action m_OnPostRender;

        public event Action onPreCull
        {
            add { m_OnPreCull += value; }
            remove { m_OnPreCull -= value; }
        }

        public event Action onPreRender
        {
            add { m_OnPreRender += value; }
            remove { m_OnPreRender -= value; }
        }

        public event Action onPostRender
        {
            add { m_OnPostRender += value; }
            remove { m_OnPostRender -= value; }
        }

        /// <summary>
        /// Looks the Camera up lazily, and again whenever the cached reference compares null, as a
        /// destroyed component does.
        /// </summary>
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

        protected override void OnFinish()
        {
            m_OnPreCull = null;
            m_OnPreRender = null;
            m_OnPostRender = null;
        }

        public void OnPreCull()
        {
            if (m_OnPreCull != null)
            {
                m_OnPreCull();
            }
        }

        public void OnPreRender()
        {
            if (m_OnPreRender != null)
                m_OnPreRender();
        }

        public void OnPostRender()
        {
            if (m_OnPostRender != null)
                m_OnPostRender();
        }
    }
}
