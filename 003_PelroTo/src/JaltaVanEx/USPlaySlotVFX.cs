/*
 * Spawns a pooled effect through VFXManager when fired in play mode. It attaches the effect to a
 * target, to an optional named slot under that target, or to the world root, then applies the
 * configured position, rotation and scale. The instance id returned by PlayAt is the only handle
 * kept, and 0 means no instance is held. That id is released on undo, on stop, on destroy, and on
 * end when the event has a duration.
 */
using UnityEngine;
using System;
using IxriNix.Base;
using PelroTo;
using JaltaVan;

namespace JaltaVanEx
{
    [ExecuteInEditMode]
    [USequencerEvent("VFX/Play Slot VFX")]
    [USequencerFriendlyName("Play Slot VFX")]
    public class USPlaySlotVFX : USEventBase
    {
        public string m_path = string.Empty;
        public float m_speed = 1.0f;
        public float m_scale = 1.0f;
        public SlotTool.Slot m_slot = SlotTool.Slot.Origin;
        public GameObject m_prefab;
        public Vector3 m_position = Vector3.zero;
        public Vector3 m_rotation = Vector3.zero;
        public AxisMask m_rotateMask;
        public Transform m_target;

        public const string FileExt = ".prefab";
        public const string VFXPathRoot = "Assets/Resources/VFX/";

        /// <summary>
        /// Zero means nothing is spawned; any nonzero value must be handed back to
        /// VFXManager.Remove.
        /// </summary>
        private uint m_vfxInstId = 0;

        public VFXffect __vfx
        {
            get { return null; }
            set
            { }
        }

        public void OnDestroy()
        {
            // Releases the held instance when this event object is destroyed, but only while
            // VFXManager reports itself valid.
            if (m_vfxInstId != 0 && VFXManager.valid)
            {
                VFXManager.sharedInstance.Remove(m_vfxInstId);
                m_vfxInstId = 0;
            }
        }

        public override void FireEvent()
        {
            // Nothing spawns in edit mode, so this event shows no preview outside play.
            if (!string.IsNullOrEmpty(m_path) && Application.isPlaying)
            {
                string path = m_path;
                // PlayAt takes the path without its extension: "FX/Hit.prefab" becomes "FX/Hit",
                // while "FX/Hit" passes through unchanged.
                if (path.EndsWith(FileExt))
                    path = m_path.Substring(0, m_path.Length - FileExt.Length);

                // Refiring drops the previous instance first, so each event holds at most one
                // spawned effect.
                if (m_vfxInstId != 0)
                {
                    VFXManager.sharedInstance.Remove(m_vfxInstId);
                    m_vfxInstId = 0;
                }

                m_vfxInstId = VFXManager.sharedInstance.PlayAt(path, Vector3.zero, LayerUtils.CutsceneActor, null, m_speed);
                VFXBase vfx = VFXManager.sharedInstance.Get(m_vfxInstId);
                if (vfx != null)
                {
                    Transform parent = null;
                    if (m_target != null)
                    {
                        Transform slot = null;
                        // UnDefined skips the slot lookup and parents to the target itself. A
                        // missing Origin slot falls back to the target silently, while any other
                        // missing slot is logged with both hierarchy paths before the same
                        // fallback.
                        if (m_slot != SlotTool.Slot.UnDefined)
                        {
                            slot = SlotTool.GetSlotTransform(m_target, m_slot);
                            if (slot == null && m_slot != SlotTool.Slot.Origin)
                                LogFile.Instance.LogError("Slot \"{0}\" not found at {1}, event: {2}",
                                    m_slot, Common.UnityUtils.GetHierarchyPath(m_target), Common.UnityUtils.GetHierarchyPath(transform));
                        }

                        if (slot != null)
                            parent = slot;
                        else
                            parent = m_target;
                    }
                    else
                    {
                        parent = null;
                    }

                    vfx.rotateMask = m_rotateMask;

                    // With a parent, position and rotation are local to it. Without one they are
                    // world values, so m_position becomes an absolute scene point.
                    if (parent != null)
                    {
                        vfx.transform.parent = parent;
                        vfx.transform.localPosition = m_position;
                        vfx.transform.localRotation = Quaternion.Euler(m_rotation);
                    }
                    else
                    {
                        vfx.transform.parent = null;
                        vfx.transform.position = m_position;
                        vfx.transform.rotation = Quaternion.Euler(m_rotation);
                    }

                    vfx.transform.localScale = Vector3.one * m_scale;
                    vfx.Update();
                }
            }
        }

        public override void ProcessEvent(float runningTime)
        {

        }

        public override void UndoEvent()
        {
            if (m_vfxInstId != 0 && VFXManager.valid)
            {
                VFXManager.sharedInstance.Remove(m_vfxInstId);
                m_vfxInstId = 0;
            }
        }

        public override void StopEvent()
        {
            UndoEvent();
        }

        public override void EndEvent()
        {
            //USEventBase durationless events are fire then forget
            //Duration > 0 means this event will play process until reach the end
            if (Duration > 0.0f)
            {
                UndoEvent();
            }
        }
    }
}
