/*
 * Places an entity skin under a UI anchor and scales it to the UI. The by-size method reparents
 * the root, resets its local transform facing 180 degrees about Y, scales it by half the UI root's
 * manual height times the size, and plays the animation only when the current one differs. The
 * by-height method first turns a UI height into a size. GetUIRoot must be assigned before either
 * runs.
 */
using System;
using UnityEngine;
using PelroTo;
using Common;
using ResAutoBalance;
using Common.LuaAssetBundle;

namespace PelnoTra
{
    public static class SkinUtils
    {
        static Vector3 modelPos = new Vector3(0f, 0f, -2000f);
        /// <summary>
        /// Invoked directly by both methods, so it must be set before use.
        /// </summary>
        public static System.Func<UIRoot> GetUIRoot = null;
        public static void SetSkinUIBySize(EntitySkin skin, Transform anchor, float modelSize, string playAnimetionName, WrapMode playMode = WrapMode.Loop)
        {
            Transform modelTrans = null;
            // Returns early if skin, anchor or root is missing; the root is kept in modelTrans.
            if (skin == null || anchor == null || (modelTrans = skin.root) == null)
            {
                return;
            }

            modelTrans.parent = anchor;
            modelTrans.localScale = Vector3.one;
            modelTrans.localPosition = Vector3.zero;
            modelTrans.localRotation = Quaternion.Euler(0f, 180f, 0f);
            // The lossy scale is reset before the UI scale is applied.
            UnityUtils.ResetLossyScale(modelTrans);

            //set scale
            UIRoot uiRoot = GetUIRoot();
            Vector3 unitScale = Vector3.one;
            if (uiRoot != null)
            {
                // For manualHeight 720 each unit is 360, so size 0.5 gives scale 180; with no UI
                // root the unit stays 1.
                float uiAdjustSize = uiRoot.manualHeight / 2f;
                unitScale = new Vector3(uiAdjustSize, uiAdjustSize, uiAdjustSize);
            }
            modelTrans.localScale = modelSize * unitScale;
            //play anim
            if ((skin.animPlayer != null) && !string.IsNullOrEmpty(playAnimetionName))
            {
                AnimationState animState = skin.animPlayer.GetCurrentPlayingAnimationState();
                //state 直接取到骨骼播放时的 clip 是不一样的
                if (animState == null || animState.clip == null || (animState.clip.name != playAnimetionName) || (animState.wrapMode != playMode))
                {
                    skin.Play(playAnimetionName, playMode);
                }
            }
        }
        public static void SetSkinUIByHeight(EntitySkin skin, Transform anchor, float modelHeight, string playAnimetionName, WrapMode playMode = WrapMode.Loop)
        {
            float modelSize = GetSkinUIMoselSize(skin, modelHeight);
            SetSkinUIBySize(skin, anchor, modelSize, playAnimetionName, playMode);
        }

        /// <summary>
        /// 把内容的大小想象为模型大小，uiViewSize为内容在屏幕上占用的大小,暂时未考虑UI UITexture大小的问题
        /// uiViewSize  * 头身比（假定是1：2 ,则算上自己那个1，整体算3份） 
        /// </summary>
        /// <param name="skin"></param>
        /// <param name="uiViewSize"></param>
        /// <returns></returns>
        public static float GetSkinUIMoselSize(EntitySkin skin, float uiViewSize)
        {
            float modelSize = 1f;
            if (skin != null)
            {
                // The larger of body diameter and body height is used as model height.
                float realModelHeight = Mathf.Max(skin.GetBodyRadius() * 2, skin.GetBodyHeight());
                UIRoot uiRoot = GetUIRoot();
                if (uiRoot != null)
                {
                    // Turns the UI height into a fraction of the UI root's manual height.
                    uiViewSize = uiViewSize / uiRoot.manualHeight;
                }
                // For view 360, manualHeight 720 and model height 2, the fraction 0.5 gives size
                // 0.5; at 360 units per size that makes the model 360 tall. A null skin returns 1.
                modelSize = uiViewSize / realModelHeight * 2;
            }
            return modelSize;
        }
    }
}
