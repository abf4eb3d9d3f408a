/*
 * Remembers how a skin should be placed in the UI: the skin, the anchor, one value that is either
 * a scaled size or a height, an animation name and wrap mode, and which of the two modes was
 * chosen. The setters store this and apply it at once only when the skin is loaded; otherwise a
 * caller later calls AutoSetSkinUI, which replays the stored values through the matching SkinUtils
 * method.
 */
using UnityEngine;
using PelroTo;

namespace PelnoTra
{
    /// <summary>
    /// messy: 因为viewerinterface使用这个setinfo 方式
    /// </summary>
    public class SkinUIModel
    {
        /// <summary>
        /// Size mode stores size times this factor; a size of 2 is stored as 1.
        /// </summary>
        public const float uiSkinSize = 0.5f;
        /// <summary>
        /// Holds the scaled size in size mode or the raw height in height mode.
        /// </summary>
        float m_uiModelInfo = 1f;
        public string m_playAnimetionName = "idle";
        WrapMode m_playMode = WrapMode.Loop;
        UISetType m_uiSetType = UISetType.None;
        EntitySkin m_skin;
        Transform m_uiAnchor;
        /// <summary>
        /// Only stores values; callers also set the mode before calling it.
        /// </summary>
        private void SetInfo(EntitySkin skin, Transform anchor, float modelInfo, string playAnimetionName, WrapMode playMode = WrapMode.Loop)
        {
            m_skin = skin;
            m_uiAnchor = anchor;
            m_uiModelInfo = modelInfo;
            m_playAnimetionName = playAnimetionName;
            m_playMode = playMode;
        }
        public void SetSkinUIBySize(EntitySkin skin, Transform anchor, float modelSize, string playAnimetionName, WrapMode playMode = WrapMode.Loop)
        {
            m_uiSetType = UISetType.Size;
            SetInfo(skin, anchor, modelSize * uiSkinSize, playAnimetionName, playMode);
            // A loading or null skin is not placed now; AutoSetSkinUI must run once loading ends.
            if (skin != null && !skin.isLoading)
            {
                AutoSetSkinUI();
            }
        }
        public void SetSkinUIByHeight(EntitySkin skin, Transform anchor, float modelHeight, string playAnimetionName, WrapMode playMode = WrapMode.Loop)
        {
            m_uiSetType = UISetType.Height;
            // The height is stored unscaled; SkinUtils converts it to a size when applied.
            SetInfo(skin, anchor, modelHeight, playAnimetionName, playMode);
            if (skin != null && !skin.isLoading)
            {
                AutoSetSkinUI();
            }
        }
        public void AutoSetSkinUI()
        {
            // With mode None, before any setter ran, nothing happens.
            switch (m_uiSetType)
            {
                case UISetType.Size:
                    SkinUtils.SetSkinUIBySize(m_skin, m_uiAnchor, m_uiModelInfo, m_playAnimetionName, m_playMode);
                    break;
                case UISetType.Height:
                    SkinUtils.SetSkinUIByHeight(m_skin, m_uiAnchor, m_uiModelInfo, m_playAnimetionName, m_playMode);
                    break;
            }
        }
        public void AutoSetSkinUI(bool playAnim)
        {
            // An empty name makes SkinUtils place the model without playing an animation.
            string playAnimName = string.Empty;
            if (playAnim)
            {
                playAnimName = m_playAnimetionName;
            }
            switch (m_uiSetType)
            {
                case UISetType.Size:
                    SkinUtils.SetSkinUIBySize(m_skin, m_uiAnchor, m_uiModelInfo, playAnimName, m_playMode);
                    break;
                case UISetType.Height:
                    SkinUtils.SetSkinUIByHeight(m_skin, m_uiAnchor, m_uiModelInfo, playAnimName, m_playMode);
                    break;
            }
        }
        /// <summary>
        /// None is the starting mode until a setter picks Size or Height.
        /// </summary>
        private enum UISetType
        {
            None,
            Size,
            Height,
        }
    }
}
