/*
 * Finds a TimelineShaker on m_target, or on the affected object when no target is set, and manages
 * one shake task on it identified by m_shakeId. Firing finishes any earlier task before queuing a
 * new one built from a curve. ProcessEvent scrubs the task to the given time and samples all
 * tasks, and stop or end finish the task.
 */
using UnityEngine;
using System;
using JaltaVan;

namespace JaltaVanEx
{
    [ExecuteInEditMode]
    [USequencerEvent("VFX/Shake")]
    [USequencerFriendlyName("USShakeEvent")]
    public class USShakeEvent : USEventBase
    {
        public int m_curveId = 0;
        public PelroTo.TimelineShaker.Type m_shakeType = PelroTo.TimelineShaker.Type.Y_Axis;
        public Transform m_target;
        public float m_power = 1.0f;

        PelroTo.TimelineShaker m_shaker;
        /// <summary>
        /// Holds the task id returned by AddTask; 0 means no task is held, and only positive ids
        /// are finished.
        /// </summary>
        int m_shakeId = 0;

        bool CheckCurveLoaded()
        {
            return false;
        }

        public PelroTo.TimelineShaker shaker
        {
            get
            {
                if (m_shaker == null)
                {
                    // The shaker is cached on the first successful lookup. While it is null the
                    // lookup repeats on each access, and once it is cached, later changes to
                    // m_target are not seen.
                    GameObject go = (m_target != null) ? m_target.gameObject : AffectedObject;
                    if (go != null)
                        m_shaker = go.GetComponent<PelroTo.TimelineShaker>();
                }
                return m_shaker;
            }
        }

        public override void FireEvent()
        {
            var shaker = this.shaker;
            if (shaker != null)
            {
                if (m_shakeId > 0)
                {
                    shaker.Finish(m_shakeId);
                    m_shakeId = 0;
                }

                if (CheckCurveLoaded())
                {
                    var curve = PelroTo.TimelineShaker.GetCurve(m_curveId);
                    if (curve != null)
                    {
                        PelroTo.TimelineShaker.ShakeTask task = new PelroTo.TimelineShaker.ShakeTask(shaker);
                        task.curve = curve;
                        task.curveTime = PelroTo.TimelineShaker.GetCurveTime(m_curveId);
                        task.totalTime = Duration;
                        // A negative Duration is replaced by 0.2 seconds of shake; zero and
                        // positive values are used as they are.
                        if (task.totalTime < 0.0f)
                            task.totalTime = 0.2f;

                        task.type = m_shakeType;
                        task.localTime = 0.0f;
                        task.power = m_power;

                        m_shakeId = shaker.AddTask(task);
                    }
                }
            }
            else
            {
                LogFile.Instance.LogWarning("USShakeEvent: No shake target!");
            }
        }

        public override void ProcessEvent(float deltaTime)
        {
            var shaker = this.shaker;
            if (shaker != null)
            {
                // SampleAll applies every task on the shaker, not only this event's task.
                shaker.SetTimeline(m_shakeId, deltaTime);
                shaker.SampleAll();
            }
        }

        public override void StopEvent()
        {
            var shaker = this.shaker;
            if (shaker != null)
            {
                if (m_shakeId > 0)
                {
                    shaker.Finish(m_shakeId);
                    m_shakeId = 0;
                }
            }
        }

        public override void EndEvent()
        {
            StopEvent();
        }
    }
}
