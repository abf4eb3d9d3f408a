/*
 * Camera image effect that routes this camera's frame through a temporary RenderTexture shown by a
 * UITexture. Awake caches the camera and moves it early in render order. On each frame,
 * OnRenderImage creates the texture on first use, wires it in as camera target and UITexture main
 * texture where those are still empty, and requests the material once. It then blits through that
 * material when one is set, or copies the frame unchanged otherwise. OnDestroy returns the texture
 * to the temporary pool and releases the material handle.
 */
using UeBasis;
using Common;
using SolriTra;

namespace IxriNix.Gfx
{
    using UnityEngine;
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    [AddComponentMenu("Image Effects/UI3DPostProcessing/UI3DPostProcessing(Optimized)")]
    public class UI3DPostProcessing : MonoBehaviour
    {
        private RenderTexture renderTexture = null;

        public UITexture m_texture;
 
        private Camera mainCam;

        private object mHandleObj;

        /// <summary>
        /// Callback given to Launcher.Glue.LoadImageMaterial; it does nothing unless both the
        /// material and m_texture exist.
        /// </summary>
        private void LoadImageMateriaFinish(Material material)
        {
            if (material != null && m_texture != null)
            {
                Shader s = ShaderCache.Find("Ares/JalvirenII/Scene/ui3d^uitexture");

                m_texture.material = material;
                m_texture.shader = s;
            }
        }

        /// <summary>
        /// It converts the source to a render target applying the material first and then onto the destination shader.
        /// </summary>
        public void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (null == renderTexture)
            {
                // Sized from the first source frame with a 16-bit depth buffer, and kept until
                // OnDestroy.
                renderTexture = RenderTexture.GetTemporary(source.width, source.height, 16, RenderTextureFormat.Default);
            }

            if (null != mainCam && null == mainCam.targetTexture)
            {
                mainCam.targetTexture = renderTexture;
            }

            if (m_texture != null && null == m_texture.mainTexture)
            {
                m_texture.mainTexture = renderTexture;
            }

            // While the stored handle is non-null the material is not requested again.
            if (null == mHandleObj)
            {
                mHandleObj = Launcher.Glue.LoadImageMaterial(true,
                    "Textures/UI/New/texture_3dUI.mat", LoadImageMateriaFinish);
            }

            // Until the callback has set a material, the frame passes through unchanged.
            if (m_texture != null && m_texture.material != null)
            {
                m_texture.material.SetTexture("_MainTex", renderTexture);
                m_texture.material.SetColor("_Color", Color.white);
                m_texture.material.SetFloat("_ColorMultiplier", 1.0f);

                Graphics.Blit(source, destination, m_texture.material);
            }
            else
            {
                Graphics.Blit(source, destination);
            }
        }

        void Awake()
        {
            mainCam = GetComponent<Camera>();
            // Depth -999 makes this camera render before cameras with a higher depth.
            mainCam.depth = -999;
        }

        void OnDestroy()
        {
            if(renderTexture)
            {
                RenderTexture.ReleaseTemporary(renderTexture);
            }

            if (null != mHandleObj)
            {
                Launcher.Glue.DestoryMaterial(mHandleObj);
                mHandleObj = null;
            }
        }
    }
}
