/*
 * Builds a player model for cutscenes from a career, gender and optional body, weapon and offhand
 * ids. Initialize loads the body model, or a default model for the career and gender when that
 * yields nothing, prepares it, initializes the base and updates once. Weapon and offhand are then
 * equipped only for non-zero ids. Its plugin members rename the root on any equip visual change
 * and reapply the cutscene suit.
 */
using UnityEngine;
using UnityEngine.Profiling;
using PelroTo;

namespace PelnoTra
{
    public class PlayerActorModel : RoleSkin, IEntitySkinPlugin
    {
        /// <summary>
        /// Besides the reset and cutscene layer, the player's load callback also applies the
        /// cutscene suit directly to the loaded object.
        /// </summary>
        static void PostLoadModelInit(Transform model)
        {
            //controller是角色最开始的位置，默认应该用(0,0,0)
            if (model != null)
            {
                Common.UnityUtils.Reset(model);
                PrefabLoader.InitCommonWithLayer(model, LayerUtils.CutsceneActor);

                EquipTool.MakeGOSuitForUsage(model, EquipTool.Usage.Cutscene);
            }
        }
        public PlayerActorModel(Career career, Gender gender = Gender.Female)
            : base(career, null, UserAssetUsageScopeMask.Cutscene, gender)
        {
            m_plugin = this;
            // Body id 0 means no body load, so Initialize goes straight to the default model.
            Initialize(0);
        }
        public PlayerActorModel(Career career, int weaponId, int offhandId, int mainBodyId, Gender gender = Gender.Female)
            : base(career, null, UserAssetUsageScopeMask.Cutscene, gender)
        {
            m_plugin = this;
            Initialize(mainBodyId);
            // An id of 0 means no weapon or offhand is equipped.
            if (weaponId != 0)
            {
                Equip(weaponId, EquipType.Weapon);
            }
            if (offhandId != 0)
            {
                Equip(offhandId, EquipType.Offhand);
            }
        }

        #region IEntitySkinPlugin Members

        public void OnEquipVisualChanged(EquipInfoData e)
        {
            // Unlike the other models, there is no body-type check here; only a missing root skips
            // both the rename and the suit.
            if (root != null)
            {
                string actorName = RoleSkin.GetExternalActorName(e);
                if (!string.IsNullOrEmpty(actorName))
                {
                    root.name = actorName;
                }
                EquipTool.MakeSkinSuitForUsage(this,  EquipTool.Usage.Cutscene);
            }
        }

        public void OnEquipChanged(EquipInfoData e)
        {

        }

        public void OnEquipVisualChangeJustDone()
        {

        }

        public string GetEquipResourcePath(EquipInfoData e)
        {
            // Player models build their paths through Initialize and EquipTool, so this member
            // always throws.
            throw new System.NotImplementedException("you should not call this interface for this class: " + GetType().Name);
        }
        #endregion

        bool Initialize(int mainBodyId)
        {
            // Starts with an empty holder so a zero body id falls through to the default model.
            ResHolder prefab = new ResHolder(ModelLODLevel.High, null, null);
            if (mainBodyId != 0)
            {
                prefab = EquipTool.LoadPlayerEquipModel(EquipTool.GetEquipModel(mainBodyId, gender), true, ModelLODLevel.High, UserAssetUsageScopeMask.Cutscene);
            }
            // Uses the ResHolder's bool conversion; when it is false the default model is loaded
            // at very low LOD.
            if (!prefab)
            {
                prefab = EquipTool.EquipDefaultModel(m_career, m_gender, false, ModelLODLevel.VeryLow, UserAssetUsageScopeMask.Cutscene);
            }

            // Shadow quality and renderer usage are set before the base Initialize below.
            shadowQuality = ShadowCaster.ShadowQuality.Low;
            userUsage = RendererUsage.ControlArea | RendererUsage.MainPlayer | RendererUsage.CutSceneActor;

            // ResHolder is passed where a Transform is expected, through its implicit conversion.
            PostLoadModelInit(prefab);
            bool ret = base.Initialize(mainBodyId, prefab);
			
			EquipInfo bodyInfo = this.Get(EquipType.Body);
			// Only a high-LOD body with dirty flag 0 is marked dirty again, with the four
			// decorated VFX slots marked via DirtyLast; the very-low default model, as with body
			// id 0, skips this.
			if (bodyInfo.dirty == 0 && prefab.lod == ModelLODLevel.High)  //重新加载了
            {
                Dirty(EquipType.Body);//加载一次，加载出虚拟的预设信息
                DirtyLast(EquipType.ShoulderL_DecoratedVFX);
                DirtyLast(EquipType.ShoulderR_DecoratedVFX);
                DirtyLast(EquipType.HandL_DecoratedVFX);
                DirtyLast(EquipType.HandR_DecoratedVFX);
            }
            // A single Update runs after the dirty marks, and the result of the base Initialize is
            // returned.
            base.Update();
            return ret;
        }
        
    }
}
