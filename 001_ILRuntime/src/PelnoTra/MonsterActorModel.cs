/*
 * Builds a monster model for cutscenes. The int-id constructor resolves a resource path from the
 * id, loads the prefab at high LOD under the cutscene scope, passes it to the base Initialize and
 * then applies the cutscene skin suit. The class sets itself as its own plugin, so its
 * IEntitySkinPlugin members handle equip callbacks: a body equip can rename the root, and the
 * cutscene suit is reapplied.
 */
using UnityEngine;
using UnityEngine.Profiling;
using PelroTo;

namespace PelnoTra
{
    public class MonsterActorModel : MonsterSkin, IEntitySkinPlugin
    {
        public MonsterActorModel(PelroTo.IEntitySkinPlugin plugin, Career career = Career.Undefine, Gender gender = Gender.Undefine) 
            :base(plugin,UserAssetUsageScopeMask.Cutscene,career,gender)
        {

        }
        /// <summary>
        /// Load callback: does nothing when no transform is given; otherwise resets the transform
        /// and moves the model onto the cutscene actor layer.
        /// </summary>
        static void PostLoadModelInit(Transform model)
        {
            if (model != null)
            {
                Common.UnityUtils.Reset(model);
                PrefabLoader.InitCommonWithLayer(model, LayerUtils.CutsceneActor);
            }
        }
        public MonsterActorModel(int id) : base(null, UserAssetUsageScopeMask.Cutscene, Career.Undefine, Gender.Undefine)
        {
            // The base gets null for the plugin, so this instance is stored here before the load
            // and Initialize run.
            m_plugin = this;
            // prefab获取
            string path = RoleSkin.GetMonsterResourcePathFun(id);

            ResHolder prefab = RoleSkin.LoadModelAsyncExFun(path, PostLoadModelInit, ModelLODLevel.High, SolriTra.AssetLoadOption.InCache, UserAssetUsageScopeMask.Cutscene);

            // 初始化
            base.Initialize(id, prefab);

            EquipTool.MakeSkinSuitForUsage(this, EquipTool.Usage.Cutscene);
        }

        #region IEntitySkinPlugin Members

        public void OnEquipVisualChanged(EquipInfoData e)
        {
            // The root is renamed only for body equips whose external actor name is non-empty; any
            // other equip just reapplies the suit.
            if (e.type == (int)RoleSkin.EquipType.Body)
            {
                string actorName = RoleSkin.GetExternalActorName(e);
                if (!string.IsNullOrEmpty(actorName))
                {
                    root.name = actorName;
                }
            }
            EquipTool.MakeSkinSuitForUsage(this, EquipTool.Usage.Cutscene);
        }

        public void OnEquipChanged(EquipInfoData e)
        {

        }

        public void OnEquipVisualChangeJustDone()
        {

        }

        public string GetEquipResourcePath(EquipInfoData e)
        {
            // Equip paths reuse the monster path lookup, keyed by the equip id instead of the
            // monster id.
            return RoleSkin.GetMonsterResourcePathFun(e.id);
        }
        #endregion
      
    }
}
