/*
 * Wraps material caching for a game object behind a static factory hook. The static constructor
 * registers the type with CachedMonoBehaviour, and Require hands creation to whatever ImpCtorHook
 * is assigned. The base class's virtual members return null or false, or do nothing, and managed
 * reads as true until it is set, so any working behavior comes from whatever object the hook
 * returns. MaterialPair and RendererInfo are serializable records that pair each renderer with two
 * materials per slot, plus its skinning data.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Common;
using Common.Graphics;

using IxriNix.Base;

namespace PelroTo
{
    public class BaseMaterialsCache : CachedMonoBehaviour
    {
        /// <summary>
        /// Runs once before the type is first used, so registration happens even before any
        /// instance exists.
        /// </summary>
        static BaseMaterialsCache() 
        {
            RegisterCachedMonoBehaviourType(typeof(BaseMaterialsCache));
        }
        public delegate BaseMaterialsCache ImpCtorHookFunc(GameObject go, string type, System.Object userData);
        /// <summary>
        /// Unset by default, and while it is unset Require returns null on every call.
        /// </summary>
        public static BaseMaterialsCache.ImpCtorHookFunc ImpCtorHook;

        [System.Serializable]
        public struct MaterialPair
        {
            public MaterialPair(Material a, Material b)
            {
                _1 = a;
                _2 = b;
            }
            [SerializeField]
            public Material _1;
            [SerializeField]
            public Material _2;
        }
        [System.Serializable]
        public class RendererInfo
        {
            [SerializeField]
            public Renderer renderer;
            [SerializeField]
            public MaterialPair[] materials;
            public SkinnedMeshInfo skinnedMeshInfo;
            public Transform[] bones;
            public Matrix4x4[] bindposes;
        }

        private int m_subId = 0;
        private bool? m_managed = null;

        public virtual bool dirty { get { return false; } }
        /// <summary>
        /// The first assignment wins and later sets are ignored; before any assignment the value
        /// reads as true.
        /// </summary>
        public virtual bool managed { get { return m_managed.HasValue ? m_managed.Value : true; } set { if (!m_managed.HasValue) m_managed = value; } }

        public int subId { get { return m_subId; } set { m_subId = value; } }
        /// <summary>
        /// Single bit for this sub-id, e.g. subId 3 gives 8.
        /// </summary>
        public int subIdMask { get { return 1 << m_subId; } }
        public virtual ModelInfoCache modelInfo { get { return null; } }
        public virtual List<RendererInfo> allRenderers { get { return null; } }
        public virtual List<RendererInfo> allReadOnlyRenderers { get { return null; } }
        public virtual void Revert() {}
        public virtual void Preserve() { }
        protected virtual Common.Graphics.RendererInfo[] GetSourceRenderers() { return null; }
        protected virtual SkinnedMeshInfo[] GetSourceSkinnedMeshInfos() { return null; }
        
		/// <summary>
		/// Passes type and userData to the hook unchanged.
		/// </summary>
		public static BaseMaterialsCache Require(GameObject go, string type = null, System.Object userData = null)	
		{
			if (ImpCtorHook != null)
				return ImpCtorHook(go, type, userData);
			return null;
		}

    }
}
