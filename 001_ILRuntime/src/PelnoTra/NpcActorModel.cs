/*
 * Builds an NPC model for cutscenes: the id is resolved to a resource path, the prefab is loaded
 * at high LOD under the cutscene scope and given to the base Initialize, and the class acts as its
 * own skin plugin. Unlike the monster and pet versions, the cutscene suit is applied at
 * construction only when a root exists after Initialize. Body equips with an external actor name
 * rename the root.
 */
using UnityEngine;
using UnityEngine.Profiling;
using PelroTo;

namespace PelnoTra
{
    public class NpcActorModel : NpcSkin, IEntitySkinPlugin
    {
        /// <summary>
        /// Runs on the loaded model only when it is non-null: resets its transform and puts it on
        /// the cutscene actor layer.
        /// </summary>
        static void PostLoadModelInit(Transform model)
        {
            if (model != null)
            {
                Common.UnityUtils.Reset(model);
                PrefabLoader.InitCommonWithLayer(model, LayerUtils.CutsceneActor);
            }
        }
        public NpcActorModel(int id) : base(null, UserAssetUsageScopeMask.Cutscene, Career.Undefine, Gender.Undefine)
        {
            // Set here because the base was given null as plugin.
            m_plugin = this;
            // prefab获取
            string path = RoleSkin.GetNpcResourcePathFun(id);
            ResHolder prefab = RoleSkin.LoadModelAsyncExFun(path, PostLoadModelInit, ModelLODLevel.High, SolriTra.AssetLoadOption.InCache, UserAssetUsageScopeMask.Cutscene);

            // 初始化
            base.Initialize(id, prefab);
            // Skips the suit when Initialize produced no root.
            if (this.root != null)
            {
                EquipTool.MakeSkinSuitForUsage(this, EquipTool.Usage.Cutscene);
            }
        }

        #region IEntitySkinPlugin Members

        public void OnEquipVisualChanged(EquipInfoData e)
        {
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
            // Looks up the path through the NPC table using the equip id.
            return RoleSkin.GetNpcResourcePathFun(e.id);
        }
        #endregion

    }
}
