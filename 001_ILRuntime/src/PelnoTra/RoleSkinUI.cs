/*
 * Builds a player-role model for UI display, either bare from a career, from another RoleSkin's
 * equipment, or from explicit body, weapon and offhand ids. The object assigns itself as m_plugin,
 * so its OnEquipVisualChanged and OnEquipVisualChangeJustDone hooks reapply the usage-specific
 * suit, forward to the public callbacks and fetch a pending one-off animation. SetSkinUIBySize or
 * SetSkinUIByHeight set the default clip and once-animation provider; UpdateAnimation then plays
 * the once clip and returns to the default loop.
 */
using System;
using Common;
using PelroTo;
using EquipInfo = PelroTo.EntitySkin.EquipInfo;
using EquipInfoData = PelroTo.EntitySkin.EquipInfoData;

namespace PelnoTra
{
    public class RoleSkinUI : RoleSkin, PelroTo.IEntitySkinPlugin
    {
        /// <summary>
        /// Static delegate forms of the two initialisers below, usable wherever a
        /// PrefabLoader.PostLoadModelInit is expected.
        /// </summary>
        public static PrefabLoader.PostLoadModelInit PostLoadModelInit = _PostLoadModelInit;
        public static PrefabLoader.PostLoadModelInit PostLoadModelInitWithShadow = _PostLoadModelInitWithShadow;
        /// <summary>
        /// Null models are ignored; otherwise the transform is reset before the model is put on the
        /// UIRole layer, without the shadow flag the next variant passes.
        /// </summary>
        static void _PostLoadModelInit(UnityEngine.Transform model)
        {
            if (model != null)
            {
                model.Reset();
                PrefabLoader.InitCommonWithLayer(model, LayerUtils.UIRole);
            }
        }

        static void _PostLoadModelInitWithShadow(UnityEngine.Transform model)
        {
            if (model != null)
            {
                model.Reset();
                PrefabLoader.InitCommonWithLayer(model, LayerUtils.UIRole, PelroTo.ModelComponent.UseShadow);
            }
        }

        /// <summary>
        /// Only UIRoleShow gets the shadow variant, every other usage the plain one; the suit for
        /// the usage is applied afterwards, and only for a non-null model.
        /// </summary>
        void _PostLoadModelInit(UnityEngine.Transform model, EquipTool.Usage usage)
        {
            if (model != null)
            {
                if (usage == EquipTool.Usage.UIRoleShow)
                {
                    _PostLoadModelInitWithShadow(model);
                }
                else
                {
                    _PostLoadModelInit(model);
                }
                EquipTool.MakeSkinSuitForUsage(this, usage);
            }
        }


        /// <summary>
        /// Once-animation state: m_onceAnimPlayed is set when the clip starts, m_onceAnimLength
        /// holds its remaining seconds, and an empty RoleOnceAnimName means none is pending.
        /// </summary>
        private bool m_onceAnimPlayed;
        private float m_onceAnimLength;
        /// <summary>
        /// Default looped clip, replaced by the name given to SetSkinUIBySize or SetSkinUIByHeight.
        /// </summary>
        private string RoleDefaultAnimName = "idle";
        private string RoleOnceAnimName = string.Empty;

        /// <summary>
        /// One-shot provider of the once-animation name; TrigerOnceAnim calls it at most once and
        /// then clears it.
        /// </summary>
        public Func<string> onGetOnceAnim;
        public Action<EquipInfoData> onEquipVisualChanged;
        public Action onEquipVisualChangeJustDone;

        public RoleSkinUI(Career career, EquipTool.Usage usage = EquipTool.Usage.UI) : base(career, null, UserAssetUsageScopeMask.UI, Gender.Undefine)
        {
            m_plugin = this;
            m_usage = usage;
        }

        /// <summary>
        /// The suit is reapplied only once a root model exists; the external callback is raised
        /// either way.
        /// </summary>
        public void OnEquipVisualChanged(EquipInfoData e)
        {
            if (root != null)
            {
                EquipTool.MakeSkinSuitForUsage(this, m_usage);
            }
            if (onEquipVisualChanged!=null)
            {
                onEquipVisualChanged(e);
            }            
        }

        public void OnEquipChanged(EquipInfoData e)
        {        }

        /// <summary>
        /// AutoSetSkinUI is told whether no once animation is named, as the name stood before
        /// TrigerOnceAnim below can fetch a new one.
        /// </summary>
        public void OnEquipVisualChangeJustDone()
        {
            if (onEquipVisualChangeJustDone!=null)
            {
                onEquipVisualChangeJustDone();
            }
            if(m_skinUIModel!=null)
            {
                m_skinUIModel.AutoSetSkinUI(RoleOnceAnimName == string.Empty);
            }
            TrigerOnceAnim();
        }

        /// <summary>
        /// The fetched name is stored and play state cleared so UpdateAnimation will start it;
        /// nulling the provider makes later calls do nothing until a new one is set.
        /// </summary>
        public void TrigerOnceAnim()
        {
            if (onGetOnceAnim != null)
            {
                RoleOnceAnimName = onGetOnceAnim();
                m_onceAnimPlayed = false;
                m_onceAnimLength = 0;
                onGetOnceAnim = null;
            }
        }

        public string GetEquipResourcePath(EquipInfoData e)
        {
            throw new NotImplementedException("you should not call this interface for this class: " + GetType().Name);
        }

        /// <summary>
        /// Usage is kept in the base class's int userUsage field and cast back on read.
        /// </summary>
        private EquipTool.Usage m_usage
        {
            get { return (EquipTool.Usage)userUsage; }
            set { userUsage = (int)value; }
        }

        /// <summary>
        /// Starts with an LOD2 placeholder; a nonzero body id loads that model at LOD2 for the
        /// current gender, and if bodyRes then tests false the career default is loaded at LOD0.
        /// The model is post-initialised for the usage before the base Initialize; the body and
        /// listed VFX slots are marked dirty only when the body slot is clean and the held model
        /// reports LOD2. Update runs last, after the shader group.
        /// </summary>
        bool Initialize(int mainBodyId, IxriNix.Gfx.MatFX.MainFX shaderGroup)
        {
            ResHolder bodyRes = new ResHolder(PelroTo.ModelLODLevel.LOD2);
            if (mainBodyId != 0)
            {
                bodyRes = EquipTool.LoadPlayerEquipModel(EquipTool.GetEquipModel(mainBodyId, gender), true, PelroTo.ModelLODLevel.LOD2, (UserAssetUsageScopeMask)m_assetUsageScopeMask);
            }
            if (!bodyRes)
            {
                bodyRes = EquipTool.EquipDefaultModel(m_career, m_gender, false, PelroTo.ModelLODLevel.LOD0, (UserAssetUsageScopeMask)m_assetUsageScopeMask);
            }
            _PostLoadModelInit(bodyRes, m_usage);
            var ret = Initialize(mainBodyId, bodyRes);
            if (Get(EquipType.Body).dirty == 0 && bodyRes.lod == ModelLODLevel.LOD2)
            {
                Dirty(EquipType.Body);
                DirtyLast(EquipType.ShoulderL_DecoratedVFX);
                DirtyLast(EquipType.ShoulderR_DecoratedVFX);
                DirtyLast(EquipType.HandL_DecoratedVFX);
                DirtyLast(EquipType.ShoulderR_DecoratedVFX);
                DirtyLast(EquipType.Weapon_EnhanceVFX);
                DirtyLast(EquipType.Offhand_EnhanceVFX);
            }
            if (mfsm != null)
            {
                mfsm.SetMainFX(shaderGroup);
            }
            Update();
            return ret;
        }

        /// <summary>
        /// 使用指定RoleSkin构造对象
        /// </summary>
        public RoleSkinUI(RoleSkin info, EquipTool.Usage usage = EquipTool.Usage.UI, bool showFashion = false,IxriNix.Gfx.MatFX.MainFX shaderGroup=default(IxriNix.Gfx.MatFX.MainFX), bool showwing = true) : base((info == null) ? Career.Undefine : info.career, null, UserAssetUsageScopeMask.UI, Gender.Undefine)
        {
            m_plugin = this;
            m_usage = usage;
            // A null info leaves the career Undefine and loads nothing. Gender is set first
            // because Initialize looks up the body model by gender, and the body is loaded before
            // weapon, offhand, wing and totem are equipped.
            if (info != null)
            {
                SetGender(info.m_gender);
                // 主体
                EquipInfo e = info.Get(EquipType.Body);
                if (e != null && e.id > 0)
                {
                    Initialize(e.id, shaderGroup);
                }
                // 武器
                e = info.Get(EquipType.Weapon);
                if (e != null && e.id > 0)
                {
                    EquipWithType(EquipType.Weapon, e.id, null);
                }
                // 副手
                e = info.Get(EquipType.Offhand);
                if (e != null && e.id > 0)
                {
                    EquipWithType(EquipType.Offhand, e.id, null);
                }
                if (showFashion)
                {
                    SetFashionId(EquipType.Body, info.GetFashionId(EquipType.Body));
                    SetFashionId(EquipType.Weapon, info.GetFashionId(EquipType.Weapon));
                }
                // 翅膀
                e = info.Get(EquipType.Wing);
                if (showwing && e != null && e.id > 0)
                {
                    SetWingShowId(e.id);
                }
                // 宗灵
                e = info.Get(EquipType.Totem);
                if (e != null && e.id > 0)
                {
                    EquipWithType(EquipType.Totem, e.id, null);
                }
                // 特效
                EquipInfo visualInfo = info.Get(EquipType.Weapon_EnhanceVFX);
                // The enhance level comes from the Weapon_EnhanceVFX slot's id whenever that slot
                // exists, even when the id is 0.
                if (visualInfo != null)
                {
                    SetEnhanceLevel(visualInfo.id);
                }
            }
        }

        /// <summary>
        /// 直接使用指定相关资源ID构造对象
        /// </summary>
        public RoleSkinUI(Career career, int weaponId, int offhandId, int mainBodyId, int skinGender = 1, EquipTool.Usage usage = EquipTool.Usage.UI, IxriNix.Gfx.MatFX.MainFX shaderGroup = default(IxriNix.Gfx.MatFX.MainFX))
            : base(career, null, UserAssetUsageScopeMask.UI, Gender.Undefine)
        {
            m_plugin = this;
            m_usage = usage;
            // skinGender is cast straight to Gender; it defaults to 1.
            SetGender((Gender)skinGender);
            // A zero body id falls back to the career's default model id and a zero weapon id to
            // its default weapon; a zero offhand id equips nothing.
            if (mainBodyId == 0)
            {
                mainBodyId = EquipTool.GetEquipDefaultModelIdFunc(career);
            }
            Initialize(mainBodyId, shaderGroup);
            if (weaponId != 0)
            {
                Equip(weaponId, EquipType.Weapon);
            }
            else
            {
                int tempWeaponId = EquipTool.GetEquipDefaultWeaponIdFunc(career);
                Equip(tempWeaponId, EquipType.Weapon);
            }
            if (offhandId != 0)
            {
                Equip(offhandId, EquipType.Offhand);
            }

        }

        /// <summary>
        /// Zero means no wing, so nothing is equipped.
        /// </summary>
        public void SetWingShowId(int wingId)
        {
            if (wingId != 0)
            {
                EquipWithType(EquipType.Wing, wingId, null);
            }

        }

        /// <summary>
        /// Nothing happens without a root or animPlayer. A pending once clip starts with
        /// ClampForever and a 0.1 blend if the player has it, recording its length and hiding the
        /// weapon; otherwise the name is dropped. Later calls subtract deltaTime, so a 1.5 s clip
        /// at 60 fps counts down for about 90 frames; at zero the default clip is restarted looped
        /// only if not already playing, the weapon shown and the name cleared.
        /// </summary>
        public void UpdateAnimation()
        {
            if (root == null)
            {
                return;
            }
            var animation = animPlayer;
            if (animation == null)
            {
                return;
            }
            if (RoleOnceAnimName != string.Empty && !m_onceAnimPlayed)
            {
                if (animation.CheckAnimation(RoleOnceAnimName))
                {
                    m_onceAnimPlayed = true;
                    m_onceAnimLength = animation.GetClipLength(RoleOnceAnimName);
                    animation.Play(RoleOnceAnimName, UnityEngine.WrapMode.ClampForever, 0.1f);
                    HideEquip(EquipType.Weapon, true);
                }
                else
                {
                    RoleOnceAnimName = string.Empty;
                }
            }
            else
            {
                if (m_onceAnimLength > 0)
                {
                    m_onceAnimLength -= UnityEngine.Time.deltaTime;
                }
                else if (animation.GetCurrentPlayingAnimation() != RoleDefaultAnimName)
                {
                    animation.Play(RoleDefaultAnimName, UnityEngine.WrapMode.Loop, 0.1f);
                    HideEquip(EquipType.Weapon, false);
                    RoleOnceAnimName = string.Empty;
                }
            }
        }

        SkinUIModel m_skinUIModel;
        /// <summary>
        /// Creates the SkinUIModel lazily, makes the given clip the default for UpdateAnimation and
        /// stores getOnceAnim for the next TrigerOnceAnim; the height variant below differs only in
        /// sizing by height.
        /// </summary>
        public void SetSkinUIBySize(UnityEngine.Transform anchor, float modelSize, string playAnimetionName, UnityEngine.WrapMode playMode = UnityEngine.WrapMode.Loop, Func<string> getOnceAnim = null)
        {
            if (m_skinUIModel == null)
                m_skinUIModel = new SkinUIModel();
            RoleDefaultAnimName = playAnimetionName;
            onGetOnceAnim = getOnceAnim;
            m_skinUIModel.SetSkinUIBySize(this, anchor, modelSize, playAnimetionName, playMode);
            
        }
        public void SetSkinUIByHeight(UnityEngine.Transform anchor, float modelHeight, string playAnimetionName, UnityEngine.WrapMode playMode = UnityEngine.WrapMode.Loop, Func<string> getOnceAnim = null)
        {
            if (m_skinUIModel == null)
                m_skinUIModel = new SkinUIModel();  
            RoleDefaultAnimName = playAnimetionName;
            onGetOnceAnim = getOnceAnim;
            m_skinUIModel.SetSkinUIByHeight(this, anchor, modelHeight, playAnimetionName, playMode);
           
        }
    }
}
