/*
 * Drives a VFXBase on the event's affected object from the sequencer clock. Firing activates it
 * and restarts it at m_offset, each tick scrubs it to a time scaled by m_speed, and undo, stop and
 * end all rewind, stop and deactivate it. The component is found or added once and then cached.
 */
using UnityEngine;
using IxriNix.Base;
using PelroTo;
using JaltaVan;

namespace JaltaVanEx
{
    [ExecuteInEditMode]
    [USequencerEvent("VFX/Play Free VFX")]
    [USequencerFriendlyName("Play Free VFX")]
    public class USPlayFreeVFX : USEventBase
    {
        public float m_speed = 1.0f;
        public float m_offset = 0;

        VFXBase m_vfx;
        /// <summary>
        /// Looks up a VFXBase on AffectedObject on first use, adding a VFXffect and caching its
        /// components when none exists. It stays null while there is no affected object, so later
        /// calls retry the lookup.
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
            VFXBase vfx = this.vfx;
            if (vfx != null)
            {
                vfx.gameObject.SetActive(true);
                vfx.speedScale = m_speed;
                vfx.Stop();
                vfx.Play();
                // Stop then Play restarts the effect from the beginning, and SetTimeline followed
                // by Update shows the offset frame at once.
                vfx.SetTimeline(m_offset);
                vfx.Update();
            }
        }

        public override void ManuallySetTime(float deltaTime)
        {
            ProcessEvent(deltaTime);
        }

        public override void UndoEvent()
        {
            VFXBase vfx = this.vfx;
            if (vfx != null)
            {
                vfx.SetTimeline(m_offset);
                vfx.Stop();
                vfx.gameObject.SetActive(false);
            }
        }

        public override void StopEvent()
        {
            UndoEvent();
        }

        public override void EndEvent()
        {
            UndoEvent();
        }

        public override void Tick(float runningTime)
        {
            VFXBase vfx = this.vfx;
            // UndoEvent deactivates the object, so ticks after it are skipped until FireEvent
            // reactivates it.
            if (vfx != null && vfx.gameObject.activeInHierarchy)
                ProcessEvent(runningTime);
        }

        public override void ProcessEvent(float runningTime)
        {
            VFXBase vfx = this.vfx;
            if (vfx != null)
            {
                vfx.speedScale = m_speed;
                // Effect time is runningTime scaled by speed plus offset; for example, runningTime
                // 2, speed 1.5 and offset 0.5 give 3.5.
                vfx.SetTimeline(runningTime * m_speed + m_offset);
                vfx.Update();
            }
        }
    }
}
