/*
 * Tracks whether a Font needs its texture refreshed. NeedUpdate is true only while the flag is set
 * and a font is held.
 */
using UnityEngine;

namespace Common
{
    public class FontUpdateNode
    {
        private bool m_FontTextureRebuilt = false;
        private Font m_FontRebuilt = null;

        public bool NeedUpdate
        {
            get
            {
                if (m_FontTextureRebuilt && null != m_FontRebuilt)
                    return true;
                else
                    return false;
            }
        }

        public Font font
        {
            get
            {
                return m_FontRebuilt;
            }
        }

        /// <summary>
        /// Clears the flag until Validate is called again; the font reference is kept.
        /// </summary>
        public void Invalidate()
        {
            m_FontTextureRebuilt = false;
        }

        public FontUpdateNode(UnityEngine.Font font)
        {
            m_FontRebuilt = font;
            Validate();
        }

        /// <summary>
        /// Sets the flag only when a font is held. Because the constructor calls it, a node built
        /// with a font starts out needing an update, and one built with null never does.
        /// </summary>
        public void Validate()
        {
            if (null == m_FontRebuilt)
            {
                m_FontTextureRebuilt = false;
                return;
            }
            m_FontTextureRebuilt = true;
        }
    }
}
