/*
 * Routes NPC equip slots by type. Body and polymorph both load through the base class's generic
 * main-body loader. Attachments go to the base Reflush once no body load is pending, and every
 * other type is dropped.
 */
using UnityEngine;
using PelroTo;
using Common;

namespace PelnoTra
{
    public class NpcSkin : RoleSkin
    {
        public NpcSkin(IEntitySkinPlugin plugin, UserAssetUsageScopeMask assetUsageScopeMask, Career career = Career.Undefine, Gender gender = Gender.Undefine)
            : base(career, plugin, assetUsageScopeMask, gender)
        {
        }

        /// <summary>
        /// Unlike the monster skin, Body_DecoratedVFX and Root_DecoratedVFX fall to the default
        /// branch here. The method returns false only when an attachment must wait or its type is
        /// unsupported.
        /// </summary>
        protected override bool Reflush(EntitySkin.EquipInfo e)
        {
            EquipType type = (EquipType)e.type;
            switch (type)
            {
                case EquipType.Body:
                    this.GenericLoadMainBody(e, m_plugin.GetEquipResourcePath(e));
                    break;
                case EquipType.Polymorph:
                    this.GenericLoadMainBody(e, GetPolymorphModelPath(e.id));
                    break;

                case EquipType.ShoulderL_DecoratedVFX:
                case EquipType.ShoulderR_DecoratedVFX:
                case EquipType.HandL_DecoratedVFX:
                case EquipType.HandR_DecoratedVFX:
                case EquipType.Weapon:
                case EquipType.Weapon_EnhanceVFX:
                case EquipType.Offhand:
                case EquipType.Offhand_EnhanceVFX:
                case EquipType.Awaken:
                case EquipType.Wing:
                case EquipType.Totem:
                    {
                        // A non-zero body asyncId means the body is still loading. The slot keeps
                        // its dirty count and is reported as not done.
                        if (this.Get(EquipType.Body).asyncId != 0)
                        {
                            return false;
                        }
                        base.Reflush(e);
                    }
                    break;

                default:
                    // Consumes one dirty unit so the slot is not revisited, and logs only when the
                    // id is non-zero.
                    if (e.dirty > 0)
                    {
                        e.dirty--;
                    }
                    if (e.id != 0)
                    {
                        LogFile.Instance.LogError("Unsupport equip: {0} for MonsterSkin", type);
                    }
                    return false;
            }
            return true;
        }
    }
}
