/*
 * When fired, stops the VFXBase on the affected object, either halting emission only or stopping
 * it fully depending on m_stopEmitOnly. Every other sequencer callback does nothing, so scrubbing
 * or undoing does not restart the effect. The component lookup matches the one in USPlayFreeVFX,
 * adding a VFXffect and caching its components when none exists.
 */
using UnityEngine;
using PelroTo;
using JaltaVan;

namespace JaltaVanEx
{
    [ExecuteInEditMode]
    [USequencerEvent("VFX/Stop Free VFX")]
    [USequencerFriendlyName("Stop Free VFX")]
    public class USStopFreeVFX : USEventBase
    {
        public bool m_stopEmitOnly;

        VFXBase m_vfx;
        /// <summary>
        /// The lookup repeats while AffectedObject is null; once a component is found it is cached.
        /// </summary>
        VFXBase vfx
        {
            get
            {
                if (m_vfx == null)
                {
                    GameObject go = AffectedObject;
                    if (go != null)
                    {
                        m_vfx = go.GetComponent<VFXBase>();
                        if (m_vfx == null)
                        {
                            m_vfx = go.AddComponent<VFXffect>();
                            m_vfx.CacheComponents();
                        }
                    }
                }

                return m_vfx;
            }
        }

        public override void FireEvent()
        {
            if (vfx != null)
            {
                if(m_stopEmitOnly)
                {
                    vfx.StopEmitting();
                }
                else
                {
                    vfx.Stop();
                }
            }
        }

        public override void ManuallySetTime(float deltaTime)
        {
        }

        public override void UndoEvent()
        {
        }

        public override void StopEvent()
        {
        }

        public override void EndEvent()
        {
        }

        public override void ProcessEvent(float runningTime) 
        { 
        }      
    }
}
