/*
 * Keeps per-tag caps on how many effects may play at once and tunes the skill-effect cap from the
 * measured frame rate. Update counts frames over about one second. It then moves the skill cap up
 * by one when fps is at least 30 and down by one otherwise, clamped to 10..16, and sets the
 * scene-asset cap to half of it. The static constructor fills the caps and registers a LOD hook.
 * That hook blocks not-yet-ready scene-scoped effects while scene asset usage is over its cap.
 */
using System;
using Common.Collections.Generic;
using UnityEngine;
using PelroTo;
using PelroTo.AsyncInstantiate;
using PelroTo.VFX;
using PelroTo.Timeline;
using Common;
using Common.Components;
using FGOriginUpdate;
using FGOriginDynamicBatching;
using IxriNix;
using IxriNix.ScriptableObjects;
using FGOrigin;

namespace PelnoTra
{
	public class VFXLimit
	{
        public const int MaxSkillVFX_Min  = 10;
        public const int MaxSkillVFX_Max  = 16;
        public const int MaxLocalBeAttackVFX = 3;
        public const int MaxOtherBeAttackVFX = 2;
        public const int MaxVitalVFX = System.Int32.MaxValue;
        public const int MaxDefaultVFX = System.Int32.MaxValue;
		public enum VFXTag
		{
            Default            = 0,
			SkillVFX           = 1,
			LocalBeAttackVFX   = 2,
			OtherBeAttackVFX   = 3,
            VitalVFX           = 4,
            Count              = 5,
		};

        private const float DefaultFPSInterval = 1.0f;
        static int m_frameCount = 0;
        static float m_fps = 30.0f;
        static float m_fpsCheckInterval = DefaultFPSInterval;
        /// <summary>
        /// Indexed by VFXTag value, but it has 64 slots and only five are filled; the others stay
        /// 0, so IsVFXTagLimited reports them as limited whenever the live count is 0 or more.
        /// </summary>
        static int[] m_vfxTagMaxCount = new int[64];
        static int m_skillVFXCountLimt = MaxSkillVFX_Max;
        /// <summary>
        /// Starts at 16&gt;&gt;1 = 8, and each fps sample resets it to half the skill cap, e.g. a
        /// cap of 13 gives 6.
        /// </summary>
        static int m_sceneVFXAssetMaxCount = MaxSkillVFX_Max>>1;

        public static int countLimitMax
        {
            get{return m_vfxTagMaxCount[(int)VFXTag.SkillVFX];}
            // A negative value falls back to 16, and the result is raised to at least 10 with no
            // upper clamp, e.g. -1 gives 16, 4 gives 10 and 40 gives 40; the next fps sample in
            // Update overwrites this slot.
            set
            {
                int bound = (0 <= value ? value : MaxSkillVFX_Max);
                int max = Math.Max(MaxSkillVFX_Min, bound);
                m_vfxTagMaxCount[(int)VFXTag.SkillVFX] = max;
            }
        }

        static VFXLimit()
        {
            // Default and VitalVFX get Int32.MaxValue, so in practice they never hit the cap; the
            // LOD hook is registered the first time VFXLimit is touched.
            m_vfxTagMaxCount[(int)VFXTag.Default] = Int32.MaxValue;
			m_vfxTagMaxCount[(int)VFXTag.SkillVFX] = MaxSkillVFX_Max;
			m_vfxTagMaxCount[(int)VFXTag.LocalBeAttackVFX] = MaxLocalBeAttackVFX;
			m_vfxTagMaxCount[(int)VFXTag.OtherBeAttackVFX] = MaxOtherBeAttackVFX;
            m_vfxTagMaxCount[(int)VFXTag.VitalVFX] = Int32.MaxValue;
        
            VFXHelper.SetPostFixLODHandler(PostFixLOD_AssetUsageCountLimited);
        }

        /// <summary>
        /// 每帧调用，差不多1sec算一次fps，然后调整同屏可用可播放特效数量
        /// </summary>
        public static void Update(float deltaTime)
        {
            if (m_fpsCheckInterval > 0)
            {
                ++m_frameCount;

                m_fpsCheckInterval -= deltaTime; 
                
                if (m_fpsCheckInterval <= 0)
                {
                    {
                        // The countdown ends below zero by the overshoot, so elapsed time is 1
                        // minus that remainder, e.g. a remainder of -0.05 gives 1.05 s, and 33
                        // frames then give about 31.4 fps.
                        Single calcTime = DefaultFPSInterval - m_fpsCheckInterval;
                        m_fps = (Single)m_frameCount / calcTime;

                        m_fpsCheckInterval = DefaultFPSInterval;
                        m_frameCount = 0;
                        
                        // The cap moves one step per sample, so falling from 16 to 10 takes six
                        // low-fps samples.
                        if (m_fps >= 30)
                            ++m_skillVFXCountLimt;
                        else
                            --m_skillVFXCountLimt;

                        {
                            // The clamp stops the counter from drifting past 10..16 during long
                            // high- or low-fps runs, and the scene cap follows as half, 5..8.
                            m_skillVFXCountLimt = Mathf.Clamp(m_skillVFXCountLimt, MaxSkillVFX_Min, MaxSkillVFX_Max);
                            m_sceneVFXAssetMaxCount = m_skillVFXCountLimt>>1;
                            m_vfxTagMaxCount[(int)VFXTag.SkillVFX] = m_skillVFXCountLimt;
                        }
                    }
                }
            }
        }

        public static bool IsVFXTagLimited(Int32 vfxTag)
        {
            bool bRet = true;
            // Tags outside the array, negatives included, are reported as limited.
            if (vfxTag < 0 || vfxTag >= m_vfxTagMaxCount.Length)
                return bRet;

            {
                Int32 maxCount = m_vfxTagMaxCount[vfxTag];
                Int32 curCount = VFXManager.sharedInstance.GetVfxTagCount(vfxTag);

                // Limited once the live count reaches the cap, e.g. a cap of 3 with 3 playing
                // returns true.
                bRet = !(curCount < maxCount);
            }
            return bRet;
        }

        /// <summary>
        /// Cache for _IsSceneAssetLimited: a key built from both set versions, the last exact count
        /// (-1 means none stored yet) and the frame it was computed on.
        /// </summary>
        static Int32 __IsSceneAssetLimited_LastKey = -1;
        static Int32 __IsSceneAssetLimited_LastValue = -1;
        static Int32 __IsSceneAssetLimited_LastFrame = 0;
        const Int32 __IsSceneAssetLimited_FrameInverval = 30;
        static unsafe bool _IsSceneAssetLimited()
        {
            VFXManager mgr = VFXManager.sharedInstance;

            Int32 sceneUsageCount = mgr.GetAssetUsageScopeCount(1);
            Int32 dutyEffectUsageCount = mgr.GetAssetUsageScopeCount(4);
            // The two scope counts give a cheap pre-check; if it already exceeds the cap, the set
            // walk below is skipped.
            Int32 overflowV3 = sceneUsageCount - dutyEffectUsageCount;
            if (overflowV3 > m_sceneVFXAssetMaxCount)
            {
                return true;
            }

            //场景资源使用计数结果缓存最多30帧(集合版本不变时直接复用),
            //计算量较大(场景资源使用数量+教主资源使用数量)
            {
                HashSet<Int32> sceneUseSet = mgr.GetAssetUsageScopeSet(1);
                HashSet<Int32> dutyEffectUseSet = mgr.GetAssetUsageScopeSet(4);

                // The key mixes both set versions, so a change in either usually changes it, e.g.
                // versions 3 and 7 give 160.
                Int32 key = sceneUseSet.Version * 51 + dutyEffectUseSet.Version;
                // The cached count is reused only within 30 frames, with a matching key and a
                // stored count; the cap is still read fresh, so a new fps-driven cap applies at
                // once.
                if( Time.frameCount - __IsSceneAssetLimited_LastFrame < __IsSceneAssetLimited_FrameInverval
                    && __IsSceneAssetLimited_LastKey == key 
                    && __IsSceneAssetLimited_LastValue >= 0)
                {
                    return __IsSceneAssetLimited_LastValue > m_sceneVFXAssetMaxCount;
                }

                // Starts from the scene set size and subtracts one for each id also in the scope-4
                // set, leaving only unshared scene ids, e.g. 12 ids with 4 shared gives 8.
                Int32 leftSceneUseCount = sceneUseSet.Count;
                // The counter goes into the tuple as a pointer, so the lambda decrements this
                // stack local directly.
                sceneUseSet.ForEach(STuple.Create<HashSet<Int32>, IntPtr>(dutyEffectUseSet, new IntPtr(&leftSceneUseCount))
                                    , (ctx, id) =>
                                    {
                                        if (ctx.Item1.Contains(id))
                                            (*(Int32*)(void*)ctx.Item2) -= 1;
                                    });

                __IsSceneAssetLimited_LastKey = key;
                __IsSceneAssetLimited_LastValue = leftSceneUseCount;
                __IsSceneAssetLimited_LastFrame = Time.frameCount;
                return leftSceneUseCount > m_sceneVFXAssetMaxCount;
            }
        }

        /// <summary>
        /// Acts only on an LOD_UnReady result for entities with the 2 bit set in their scope mask.
        /// When scene assets are over the cap and the entity is not already ready for this effect,
        /// it returns LOD_DisablePlay; otherwise the incoming lod passes through.
        /// </summary>
        static ModelLODLevel PostFixLOD_AssetUsageCountLimited(ModelLODLevel lod, ref VFXEntityPlayParams par)
        {
            if( lod != ModelLODLevel.LOD_UnReady )
                return lod;
            if( (par.entity.assetUsageScopeMask & 2) == 0)
                return lod;

            if ( !_IsSceneAssetLimited() )
                return lod;

            ModelLODLevel readyLevel;
            if (VFXHelper.IsEntityReadyToUseVFX(par.entity, par.prefabPath, par.vfxTag, out readyLevel))
                return lod;

            return ModelLODLevel.LOD_DisablePlay;
        }
        
	}
}
