/*
 * For each of the ModelInfoCache's main renderers, keeps a pair of materials: the original shared
 * one (_1) and a working copy (_2). OnAwake builds the list with both sides equal and links each
 * renderer to the SkinnedMeshInfo whose static renderer it is. Preserve swaps in per-renderer
 * instances from Renderer.materials and marks the cache dirty; Revert and OnFinish destroy those
 * instances and put the originals back. Reading allRenderers calls Preserve, while
 * allReadOnlyRenderers does not. LateUpdate passes each entry to
 * HWSkinnedMeshRenderer.UpdateSkinnedMeshBones, so the working materials receive bone palettes.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Common.Graphics;
using SolriTra;

namespace PelroTo
{
    // 注意可能有多个MaterialsCache在一个组件上
    [ExecuteInEditMode]
    [RequireComponent(typeof(ModelInfoCache))]
    public class MaterialsCache : BaseMaterialsCache
    {
        ModelInfoCache m_modelInfo;

        /// <summary>
        /// Serialized but hidden, so Unity saves the built list and the dirty flag with the
        /// component, including in the editor, where the class also runs.
        /// </summary>
        [SerializeField][HideInInspector]
        List<RendererInfo> m_rendererInfos = null;
        [SerializeField][HideInInspector]
        bool m_dirty = false;

        public override List<RendererInfo> allRenderers
        {
            get {
                // Any read through this property first swaps in working material instances, unless
                // they are already in place.
                Preserve();
                return m_rendererInfos;
            }
        }

        public override ModelInfoCache modelInfo
        {
            get { return m_modelInfo; }
        }


        public override List<RendererInfo> allReadOnlyRenderers
        {
            get { return m_rendererInfos; }
        }

        public override bool dirty
        {
            get { return m_dirty; }
        }

        static MaterialsCache()
        {
            CalraBex.CachedMonoBehaviour.RegisterCachedMonoBehaviourType(typeof(MaterialsCache));
        }

        override protected Common.Graphics.RendererInfo[] GetSourceRenderers()
        {
            if (m_modelInfo != null)
            {
                return m_modelInfo.m_mainRenderers;
            }
            return null;
        }

        override protected SkinnedMeshInfo[] GetSourceSkinnedMeshInfos()
        {
            if (m_modelInfo != null)
            {
                return m_modelInfo.m_skinnedMeshInfos;
            }
            return null;
        }

        override protected void OnAwake()
        {
            if (m_modelInfo == null)
            {
                m_modelInfo = GetComponent<ModelInfoCache>();
            }

            if (m_modelInfo != null)
            {
                // A list restored from serialization is kept; only a missing or empty list is
                // rebuilt from the sources.
                if (m_rendererInfos == null || m_rendererInfos.Count == 0)
                {
                    var renderInfoStatic = GetSourceRenderers();
                    var allMeshInfo = GetSourceSkinnedMeshInfos(); ;
                    if (renderInfoStatic != null && renderInfoStatic.Length > 0)
                    {
                        if (m_rendererInfos == null)
                        {
                            m_rendererInfos = new List<RendererInfo>(renderInfoStatic.Length);
                        }

                        for (int i = 0; i < renderInfoStatic.Length; ++i)
                        {
                            var renderer = renderInfoStatic[i].renderer;
                            if (renderer != null)
                            {
                                var mats = renderer.sharedMaterials;
                                if (mats != null)
                                {
                                    RendererInfo renderInfo = new RendererInfo();
                                    renderInfo.renderer = renderer;
                                    renderInfo.materials = new MaterialPair[mats.Length];
                                    for (int j = 0; j < mats.Length; ++j)
                                    {
                                        // Both sides start as the same shared material, so Revert
                                        // and OnFinish find nothing to destroy until Preserve
                                        // runs.
                                        renderInfo.materials[j] = new MaterialPair(mats[j], mats[j]);
                                    }
                                    m_rendererInfos.Add(renderInfo);

                                    if (allMeshInfo != null)
                                    {
                                        for (int ii = 0; ii < allMeshInfo.Length; ++ii)
                                        {
                                            // Links the first SkinnedMeshInfo whose static
                                            // renderer is this renderer; a renderer with no match
                                            // leaves skinnedMeshInfo unset, and
                                            // UpdateSkinnedMeshBones skips a null one.
                                            if (allMeshInfo[ii].staticMeshRenderer == renderer)
                                            {
                                                renderInfo.skinnedMeshInfo = allMeshInfo[ii];
                                                break;
                                            }
                                        }
                                    }
                                    
                                }
                            }
                        }

                        // Drops the spare capacity left when renderers without a renderer object
                        // or materials were skipped.
                        m_rendererInfos.TrimExcess();
                    }
                }
            }
        }

        void Check()
        {
            // Runs OnAwake on demand, so Preserve and Revert work even before the ModelInfoCache
            // has been found.
            if (m_modelInfo == null)
            {
                OnAwake();
            }
        }

        override protected void OnFinish()
        {
            if (m_rendererInfos != null && m_dirty)
            {
                for (int i = 0; i < m_rendererInfos.Count; ++i)
                {
                    RendererInfo renderInfo = m_rendererInfos[i];

                    MaterialPair[] mtrlPairs = renderInfo.materials;
                    if (mtrlPairs != null && mtrlPairs.Length > 0)
                    {
                        Material[] mtrls = null;
                        // A single material is restored through sharedMaterial, so the array is
                        // allocated only for two or more; 1 pair sets sharedMaterial to its _1,
                        // while 3 pairs assign a new 3-element array of originals.
                        if (mtrlPairs.Length > 1)
                        {
                            mtrls = new Material[mtrlPairs.Length];
                        }
                        for (int j = 0; j < mtrlPairs.Length; ++j)
                        {
                            // Only working copies that differ from the original are destroyed; a
                            // pair whose sides are the same material is left alone, so the shared
                            // asset survives.
                            if (mtrlPairs[j]._2 != null && mtrlPairs[j]._2 != mtrlPairs[j]._1)
                            {
                                DestroyImmediate(mtrlPairs[j]._2);
                                mtrlPairs[j]._2 = null;
                            }

                            if (mtrls != null)
                            {
                                mtrls[j] = mtrlPairs[j]._1;
                            }
                        }
                        if (mtrls == null)
                        {
                            renderInfo.renderer.sharedMaterial = mtrlPairs[0]._1;
                        }
                        else
                        {
                            renderInfo.renderer.sharedMaterials = mtrls;
                        }
                    }
                    renderInfo.materials = null;
                }
                m_dirty = false; 
            }

            // The list is dropped whether or not it was dirty, so a later OnAwake finds it null
            // and rebuilds it from the sources.
            m_rendererInfos = null;
        }

        override public void Preserve()
        {
            Check();
            // Does nothing while instances are already in place, so repeated reads of allRenderers
            // do not create new copies.
            if (m_dirty == false)
            {
                Revert();

                if (m_rendererInfos != null)
                {
                    for (int i = 0; i < m_rendererInfos.Count; ++i)
                    {
                        RendererInfo renderInfo = m_rendererInfos[i];
                        var renderer = renderInfo.renderer;
                        var mtrls = renderer.sharedMaterials;
                        if (mtrls != null && mtrls.Length != 0)
                        {
                            // The instances line up index for index with sharedMaterials and
                            // become the _2 side of each pair.
                            var tmpMtrl = renderer.materials; // 这样获得的Material会存在一定的内存开销

                            renderInfo.materials = new MaterialPair[mtrls.Length];
                            for (int j = 0; j < mtrls.Length; ++j)
                            {
                                var mat = mtrls[j];
                                if (mat != null)
                                {
                                    renderInfo.materials[j] = new MaterialPair(mat, tmpMtrl[j]);
                                }
                            }

                            
                            // Set once any renderer has materials; this is what lets Revert and
                            // OnFinish undo the swap.
                            m_dirty = true;
                        }
                    }
                }
            }
        }

        override public void Revert()
        {
            Check();

            if (m_rendererInfos != null && m_dirty == true)
            {
                for (int i = 0; i < m_rendererInfos.Count; ++i)
                {
                    RendererInfo renderInfo = m_rendererInfos[i];
                    Renderer skinnedMeshInfo = renderInfo.renderer;

                    Material[] _originMats = null;
                    if (renderInfo.materials.Length > 0)
                    {
                        if (renderInfo.materials.Length > 1)
                        {
                            _originMats = new Material[renderInfo.materials.Length];
                        }
                        for (int j = 0; j < renderInfo.materials.Length; ++j)
                        {
                            // Pairs whose sides are equal were never instanced and are kept; for
                            // the rest, the instance is destroyed with DestroyImmediate, which
                            // also works in edit mode.
                            if (renderInfo.materials[j]._1 != renderInfo.materials[j]._2)
                            {
                                DestroyImmediate(renderInfo.materials[j]._2);
                                renderInfo.materials[j]._2 = null;
                            }

                            if (_originMats != null)
                            {
                                _originMats[j] = renderInfo.materials[j]._1;
                            }
                        }

                        if (_originMats == null)
                        {
                            skinnedMeshInfo.sharedMaterial = renderInfo.materials[0]._1;
                        }
                        else
                        {
                            skinnedMeshInfo.sharedMaterials = _originMats;
                        }
                    }
                }
            }
            // Cleared even when nothing was restored, so the next Preserve always creates fresh
            // instances.
            m_dirty = false;
        }

        public void OnApplicationQuit()
        {
            Revert();
        }

        public void OnSpawned()
        {
        }

        public void OnDespawned()
        {
        }

        /// <summary>
        /// Runs every frame after Update and animation, so the palettes use this frame's bone
        /// poses; entries whose skinnedMeshInfo is missing or inactive are skipped inside
        /// UpdateSkinnedMeshBones.
        /// </summary>
        public void LateUpdate()
        {
            if (m_rendererInfos != null)
            {
                for (int i = 0; i < m_rendererInfos.Count; ++i)
                {
                    HWSkinnedMeshRenderer.UpdateSkinnedMeshBones(m_rendererInfos[i]);
                }
            }
        }
    }
}
