/*
 * Routes pet equip slots by type; pets have no career. Body and polymorph load through the generic
 * main-body loader, while awaken and the reborn-ring slots only reset their state. Every other
 * type is dropped, with an error logged for a non-zero id.
 */
using SolriTra;
using PelroTo;
using UnityEngine;
namespace PelnoTra
{
    public class PetSkin : RoleSkin
    {
        public PetSkin(IEntitySkinPlugin plugin, UserAssetUsageScopeMask assetUsageScopeMask, Gender gender = Gender.Undefine)
            : base(Career.Undefine, plugin, assetUsageScopeMask, gender)
        {
        }

        /// <summary>
        /// Cancels any pending load for the slot, and clears the loaded resource when neither
        /// awaken nor polymorph has an id. It never starts a new load, and one dirty unit is
        /// consumed whatever happens.
        /// </summary>
        protected void _LoadRebornRing(EntitySkin.EquipInfo e)
        {
            if (e.dirty > 0)
            {
                try
                {
                    e.asyncId = 0;
                    AssetLoader.CancelAsyncLoading(ref e.asyncReqGUID);
                    if (this.Get(EquipType.Awaken).id == 0 && this.Get(EquipType.Polymorph).id == 0)
                    {
                        e.asyncId = 0;
                        e.asyncReqGUID = 0;
                        e.res = string.Empty;
                    }
                }
                finally
                {
                    e.dirty--;
                }
            }
        }

        /// <summary>
        /// Always returns true, so unlike the NPC and monster skins, no slot is ever reported as
        /// waiting.
        /// </summary>
        protected override bool Reflush(EntitySkin.EquipInfo e)
        {
            EquipType type = (EquipType)e.type;
            switch (type)
            {
                case EquipType.Body:
                    this.GenericLoadMainBody(e, m_plugin.GetEquipResourcePath(e));
                    break;

                case EquipType.Awaken:
                case EquipType.RebornRing:
                case EquipType.Lock0RebornRing:
                case EquipType.Lock1RebornRing:
                    this._LoadRebornRing(e);
                    break;
                case EquipType.Polymorph:
                    this.GenericLoadMainBody(e, GetPolymorphModelPath(e.id));
                    break;
                default:
                    if (e.dirty > 0)
                    {
                        e.dirty--;
                    }
                    if (e.id != 0)
                    {
                        LogFile.Instance.LogError("Unsupport equip: {0} for PetSkin", type);
                    }
                    break;
            }
            return true;
        }
    }
}
