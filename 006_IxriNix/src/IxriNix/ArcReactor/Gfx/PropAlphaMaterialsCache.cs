/*
 * Supplies the renderers a materials cache works on for a prop. It uses the model info's main
 * renderers when there are any. Otherwise it takes every child renderer, inactive ones included,
 * whose shared material has the alpha shader property, and wraps each one in a RendererInfo
 * record.
 */
using UnityEngine;

namespace IxriNix.ArcReactor.Gfx
{
    using Common.Graphics;
    using MatFX;

    class PropAlphaMaterialsCache : PelroTo.MaterialsCache
    {
        /// <summary>
        /// The simple type name, taken from the type itself rather than typed as a string.
        /// </summary>
        public static readonly string TypeName = typeof(PropAlphaMaterialsCache).Name;

        protected override Common.Graphics.RendererInfo[] GetSourceRenderers()
        {
            PelroTo.ModelInfoCache cache = modelInfo;
            if (cache != null)
            {
                // A non-empty main-renderer array is returned as is, without the alpha-property
                // filter.
                if (cache.m_mainRenderers != null && cache.m_mainRenderers.Length > 0)
                    return cache.m_mainRenderers;

                using (var rendererBuffer = Common.GlobalBuffer<Renderer>.Get())
                {
                    gameObject.GetComponentsInChildren(true, rendererBuffer);
                    if (rendererBuffer.Count > 0)
                    {
                        // Only each renderer's first shared material is checked, so a renderer
                        // whose other material slots have the property but whose first does not is
                        // dropped.
                        rendererBuffer.RemoveAll(r => r == null || r.sharedMaterial == null || !r.sharedMaterial.HasProperty(ShaderFactory._Alpha));

                        if (rendererBuffer.Count > 0)
                        {
                            Common.Graphics.RendererInfo[] rendererInfos = new Common.Graphics.RendererInfo[rendererBuffer.Count];
                            for (int i = 0; i < rendererBuffer.Count; i++)
                            {
                                var renderer = rendererBuffer[i];

                                rendererInfos[i] = new Common.Graphics.RendererInfo();
                                rendererInfos[i].enabled = renderer.enabled;
                                rendererInfos[i].layer = renderer.gameObject.layer;
                                rendererInfos[i].renderer = renderer;
                            }

                            return rendererInfos;
                        }
                    }
                }
            }

            // Null when there is no model info or no renderer passes the filter.
            return null;
        }
    }

}
