/*
 * Attaches a BaseMaterialFSM to a model in two ways: MaterialFSM takes its materials from an
 * EntitySkin, and MaterialFSMProxy is a Unity component that builds a private machine over the
 * ModelInfoCache on its own GameObject. Both fill m_allCaches before calling the base OnInit, so
 * the update that runs there already sees the materials, and both override Refresh to rebuild from
 * their host.
 */
using UnityEngine;
using IxriNix.Gfx.MatFX;
using Common;
using System.Collections.Generic;
using PelroTo;

namespace IxriNix.ArcReactor.Gfx.MatFX
{
    public class MaterialFSM : BaseMaterialFSM
    {
        protected EntitySkin m_host;
        public MaterialFSM(EntitySkin host, int capacity = 0) : base(StateId.None,capacity)
        {
            m_host = host;
        }

        protected override bool OnInit(object param)
        {
            if ( null != m_host)
            {
                // A null host leaves the cache list unset, so the setters find no materials.
                m_allCaches = m_host.GetMaterialsCache();
            }
            return base.OnInit(param);
        }
        public override void Refresh() 
        { 
            // Needs a non-null host, since m_host is used without a check.
            Refresh(m_host.GetRootModelInfoCache()); 
        }
    }
    /// <summary>
    /// Creates its machine on first need and destroys it when the component finishes.
    /// </summary>
    [RequireComponent(typeof(PelroTo.MaterialsCache))]
    public class MaterialFSMProxy:CalraBex.CachedMonoBehaviour
    {
        private ModelInfoCache m_host;
        private FSM m_fsm;
        public BaseMaterialFSM fsm { get { return m_fsm; } }
        public ModelInfoCache host { get { return m_host; } }
        static MaterialFSMProxy()
        {
            RegisterCachedMonoBehaviourType(typeof(MaterialFSMProxy));
        }
        protected override void OnAwake()
        {
            Check();
        }
        protected override void OnFinish()
        {
            if ( null != m_fsm)
            {
                m_fsm.Destroy();
                m_fsm = null;
            }
        }
        /// <summary>
        /// Called from OnAwake, Update and Reflesh, so the machine is built as soon as a
        /// ModelInfoCache is present on the GameObject; it is built only once.
        /// </summary>
        public void Check()
        {
            if ( null == m_fsm)
            {
                this.m_host = this.GetComponent<PelroTo.ModelInfoCache>();
                if (null != m_host)
                {
                    // The nine MFX states are registered before the default id is set and Init
                    // runs, so the default state can be entered during Init.
                    m_fsm = new FSM(m_host);
                    m_fsm.AddState(new MFX_Simple());
                    m_fsm.AddState(new MFX_Normal());
                    m_fsm.AddState(new MFX_FadeIn());
                    m_fsm.AddState(new MFX_FadeOut());
                    m_fsm.AddState(new MFX_Dissolve());
                    m_fsm.AddState(new MFX_Petrifaction());
                    m_fsm.AddState(new MFX_PetrifactionOut());
                    m_fsm.AddState(new MFX_GrayModel());
                    m_fsm.AddState(new MFX_GrayModelOut());
                    m_fsm.SetDefaultStateId(StateId.None);
                    m_fsm.Init(null);
                }
            }
        }
        public void Update()
        {
            this.Check();
            if (null != m_fsm && null != m_host)
            {
                m_fsm.Update(EditorTimer.deltaTime);
            }
        }
        public void Reflesh()
        {
            this.Check();
            if (null != m_fsm)
            {
                m_fsm.Refresh();
            }
        }

        /// <summary>
        /// Private machine whose materials are the sub-caches of the proxy's ModelInfoCache.
        /// </summary>
        private class FSM : BaseMaterialFSM
        {
            private ModelInfoCache m_host;
            public FSM(ModelInfoCache host) : base(StateId.None)
            {
                m_host = host;
            }
            protected override bool OnInit(object param)
            {
                if (null != m_host)
                {
                    //3d部分
                    List<BaseMaterialsCache> lstMat = new List<BaseMaterialsCache>();
                    // Fills a fresh list rather than one shared with the host.
                    m_host.FillSubsTo(ref lstMat);
                    m_allCaches = lstMat;
                }
                return base.OnInit(param);
            }
            public override void Refresh() { Refresh(m_host); }
        }
    }
}
