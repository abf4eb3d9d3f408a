/*
 * Plays click markers at world positions through a five-slot ring buffer. Each Play removes the
 * effect stored in the current slot before filling that slot, so a new marker replaces the one
 * from five plays earlier. The index wraps from 4 back to 0.
 */
using UnityEngine;

namespace PelroTo.VFX
{
    public static class MoveTouch
    {
        private const string VFX_TOUCH_YES = "other/ef_dianji01";
        private const string VFX_TOUCH_NO = "other/ef_dianji02";
        private const uint MAX_COUNT = 5;
        private static uint[] m_clickEffectIds;
        private static uint m_curIndex;

        static MoveTouch()
        {
            m_clickEffectIds = new uint[MAX_COUNT];
            System.Array.ForEach(m_clickEffectIds, v => v = 0);
        }
        public static void Play(Vector3 pos, bool yes = true, Quaternion? rot = null)
        {
            Singleton<VFXManager>.sharedInstance.Remove(m_clickEffectIds[m_curIndex]);
            m_clickEffectIds[m_curIndex] = Singleton<VFXManager>.sharedInstance.PlayAt(yes ? VFX_TOUCH_YES : VFX_TOUCH_NO, pos);
            ++m_curIndex;
            if (m_curIndex == MAX_COUNT)
            {
                m_curIndex = 0;
            }
        }

        public static void StopAll()
        {
            // Resetting the index makes the next Play start again at slot 0.
            m_curIndex = 0;
            for (uint i = 0; i < MAX_COUNT; ++i)
            {
                Singleton<VFXManager>.sharedInstance.Remove(m_clickEffectIds[i]);
            }
        }
    }
}
