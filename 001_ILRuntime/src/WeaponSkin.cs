/*
 * A role skin with no career that loads only the main weapon body; other equip slots are consumed
 * without loading anything.
 */
using UnityEngine;
using Common;
using PelnoTra;
using SolriTra;
using PelroTo;
using UnityEngine.Timeline;
using UnityEngine.Events;

public class WeaponSkin : RoleSkin
{
    public WeaponSkin(IEntitySkinPlugin plugin, UserAssetUsageScopeMask assetUsageScopeMask)
        : base(Career.Undefine, plugin, assetUsageScopeMask)
    {
    }

    protected override bool Reflush(EntitySkin.EquipInfo e)
    {
        RoleSkin.EquipType equipType = (RoleSkin.EquipType)e.type;
        if (equipType == RoleSkin.EquipType.WEAPON_MAIN)
        {
            GenericLoadMainBody(e, m_plugin.GetEquipResourcePath(e));
        }
        else
        {
            // Counting dirty down keeps an unsupported slot from staying pending; slots with a
            // non-zero id are also logged. The method returns true for every slot.
            if (e.dirty > 0)
            {
                e.dirty--;
            }

            if (e.id != 0)
            {
                LogFile.Instance.LogError("Unsupport equip: {0} for PetSkin", equipType);
            }
        }

        return true;
    }
}
