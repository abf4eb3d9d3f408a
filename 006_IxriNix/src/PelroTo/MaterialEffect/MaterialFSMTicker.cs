/*
 * Unity component that builds a material state machine for the ModelInfoCache on its GameObject
 * and ticks it every frame. Check builds the machine lazily and is called from Awake, Update and
 * Reflesh, so a host added after Awake is still picked up; nothing runs until a host exists. The
 * nested FSM gathers the host's sub caches before base initialization and registers eight material
 * effect states with Normal as default. The machine is destroyed when the component finishes.
 */
using UnityEngine;
using System.Collections.Generic;

using SolriTra;
using IxriNix.Base;

namespace PelroTo.MaterialEffect
{
    [RequireComponent(typeof(MaterialsCache))]
    public class MaterialFSMTicker : CachedMonoBehaviour
    {
        //预留调试用
        public BaseMaterialFSM fsm { get { return m_fsm; } }
        public ModelInfoCache host { get { return m_host; } }

        private class FSM : BaseMaterialFSM
        {
            private ModelInfoCache m_host;
            public FSM(ModelInfoCache host):base(MaterialFX.Normal)
            {
                m_host = host;
            }

            protected override bool OnInit(object param)
            {
                if (m_host != null)
                {
                    var ls = new List<BaseMaterialsCache>();
                    m_host.FillSubsTo(ref ls);
                    // Set before base.OnInit so the caches are in place when base initialization
                    // runs.
                    m_allCaches = ls;
                }

                return base.OnInit(param);
            }

            public override void Refresh()
            {
                Refresh(m_host);
            }
        }
        private ModelInfoCache m_host = null;
        private FSM m_fsm = null;

        /// <summary>
        /// Registers the type once, when the class is first used.
        /// </summary>
        static MaterialFSMTicker() { RegisterCachedMonoBehaviourType(typeof(MaterialFSMTicker)); }
        protected override void OnAwake()
        {
            Check();
        }
        protected override void OnFinish()
        {
            if (m_fsm != null)
            {
                m_fsm.Destroy();
                // Cleared so a later Check can build a fresh machine.
                m_fsm = null;
            }
        }
        public void Check()
        {
            if (m_fsm == null)
            {
                m_host = GetComponent<ModelInfoCache>();
                if (m_host != null)
                {
                    m_fsm = new FSM(m_host);
                    m_fsm.AddState(new MFX_Simple());
                    m_fsm.AddState(new MFX_Normal());
                    m_fsm.AddState(new MFX_FadeIn());
                    m_fsm.AddState(new MFX_Dissolve());
                    m_fsm.AddState(new MFX_Petrifaction());
                    m_fsm.AddState(new MFX_PetrifactionOut());
                    m_fsm.AddState(new MFX_GrayModel());
                    m_fsm.AddState(new MFX_GrayModelOut());
                    // Init runs last, after every state is added and the default is chosen.
                    m_fsm.SetDefaultStateId(MaterialFX.Normal);
                    m_fsm.Init(null);
                }
            }
        }

        public void Update()
        {
            Check();
            if (m_fsm != null && m_host != null)
            {
                m_fsm.Update(EditorTimer.deltaTime);
            }
        }

        public void Reflesh()
        {
            Check();
            if (m_fsm != null)
            {
                m_fsm.Refresh();
            }
        }

    }
}
