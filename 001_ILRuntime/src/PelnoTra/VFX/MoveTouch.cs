/*
 * Plays touch-feedback effects at a position through the shared VFX manager and keeps at most five
 * of them alive in a ring of slots. Each Play removes whatever effect id sits in the current slot
 * before storing the new one. StopAll removes the id in every slot and rewinds the index to the
 * start.
 */
using System.Collections.Generic;
using FGOriginUpdate;
using Define;
using UnityEngine;
using FGOrigin.Util;
using FGOrigin.Animation;
using PelroTo;

namespace PelnoTra.VFX
{
    public static class MoveTouch
    {
        const string VFX_TOUCH_YES = "other/ef_dianji01";
        const string VFX_TOUCH_NO = "other/ef_dianji02";

        const uint MAX_COUNT = 5;
        static uint[] m_clickEffectIds = new uint[MAX_COUNT];

        static uint m_curIndex = 0;
        public static void Play(Vector3 pos, bool yes = true, bool userot = false, Quaternion rot = new Quaternion())
        {
            VFXManager.sharedInstance.Remove(m_clickEffectIds[(int)m_curIndex]);

            m_clickEffectIds[(int)m_curIndex] = VFXManager.sharedInstance.PlayAt(yes ? VFX_TOUCH_YES : VFX_TOUCH_NO,
                                                                                   pos,
                                                                                   LayerUtils.SceneObject);

            // With MAX_COUNT at 5 the index runs 0 to 4 and then wraps, so the sixth Play removes
            // the effect started by the first one.
            m_curIndex ++;
            if (m_curIndex == MAX_COUNT)
                m_curIndex = 0;
        }

        public static void StopAll()
        {
            m_curIndex = 0;

            for (uint i = 0; i < MAX_COUNT; i++)
            {
                VFXManager.sharedInstance.Remove(m_clickEffectIds[i]);
            }
        }
    }
}
