/*
 * Builds a monster's model from its equip slots. Reflush routes each dirty slot by equip type. The
 * body loads through an asynchronous load callback, and polymorph goes through the base class's
 * morph loader. Attachments such as weapons, wings, totems and decorative effects go through the
 * base Reflush, but only when no body load is pending. When the body model arrives, the cached
 * weapon, offhand, wing and totem models are attached to it before the model switch runs.
 */
using System;
using UnityEngine;
using PelroTo;
using System.Collections.Generic;
using Common;
using SolriTra;
namespace PelnoTra
{
    public class MonsterSkin : RoleSkin
    {
        public MonsterSkin(IEntitySkinPlugin plugin, UserAssetUsageScopeMask assetUsageScopeMask, Career career = Career.Undefine, Gender gender = Gender.Undefine)
            : base(career, plugin, assetUsageScopeMask, gender)
        {
        }

        /// <summary>
        /// Loads the body for one dirty slot. Returns true when a load was started or the resolved
        /// real path already equals the loaded resource. Returns false when the slot is clean or a
        /// precondition fails: zero id, no plugin, no load callback, or an empty path. The finally
        /// block consumes one unit of dirty whatever the outcome.
        /// </summary>
        bool _GenericLoadMainBody(EntitySkin.EquipInfo e, string path)
        {
            if (e.dirty > 0)
            {
                try
                {
                    if (e.id != 0 && m_plugin != null && EntitySkin.LoadModeCallback != null && !string.IsNullOrEmpty(path))
                    {
                        // The same model is already loaded, so any pending request is cancelled
                        // and the method stops. asyncId is reset so that a callback still in
                        // flight is ignored.
                        var getLoadRealPathCallback = EntitySkin.GetLoadModelRealPathCallback;
                        if (getLoadRealPathCallback != null && getLoadRealPathCallback(path, m_enablePlaceholder, GetEquipModelLOD(e)) == e.res)
                        {
                            e.asyncId = 0;
                            AssetLoader.CancelAsyncLoading(ref e.asyncReqGUID);
                            return true;
                        }
                        // Each load stores a fresh id in the slot, and the callback acts only if
                        // the slot still carries that id. Example: load A gets id 5, then a newer
                        // load B sets 6. When A's callback runs, 5 is not 6, so A's model is
                        // unloaded instead of applied.
                        uint asyncId = GenAsyncId();
                        e.asyncId = asyncId;
                        ResHolder result = EntitySkin.LoadModeCallback(path, m_enablePlaceholder, GetEquipModelLOD(e), rh =>
                        {
                            if (e.asyncId == asyncId)
                            {
                                e.asyncId = 0;
                                e.asyncReqGUID = 0;
                                e.res = rh.prefabPath;
                                e.lod = rh.lod;
                                Transform tt = rh;
                                if (tt != null)
                                {
                                    // The buffer is returned by the using block. List index
                                    // meaning: 0 is the weapon on Slot10, 1 the offhand on Slot9,
                                    // and 2 the wing and 3 the totem, both on Slot5. Missing or
                                    // null entries are skipped.
                                    using (GlobalBuffer<Transform> list = (GlobalBuffer<Transform>)GlobalBuffer<Transform>.Get())
                                    {
                                        List<Transform> weapons = EquipTool.CacheWeaponModels(m_owner, m_career, list);

                                        if (weapons.Count > 0 && weapons[0] != null)
                                        {
                                            EquipTool.AddWeapon(tt, weapons[0], EquipType.Weapon, SlotTool.Slot.Slot10, m_career);
                                        }
                                        if (weapons.Count > 1 && weapons[1] != null)
                                        {
                                            EquipTool.AddWeapon(tt, weapons[1], EquipType.Offhand, SlotTool.Slot.Slot9, m_career);
                                        }
                                        if (weapons.Count > 2 && weapons[2] != null)
                                        {
                                            // The wing scale defaults to 1. It is looked up by the
                                            // wing slot's id only when both the slot and the
                                            // lookup function exist.
                                            float wingScale = 1.0f;
                                            EquipInfo info = this.Get(EquipType.Wing);
                                            if (info != null && GetWingScaleByModelCfgIdFunc != null)
                                            {
                                                wingScale = GetWingScaleByModelCfgIdFunc(info.id);
                                            }
                                            EquipTool.AddWeapon(tt, weapons[2], EquipType.Wing, SlotTool.Slot.Slot5, m_career, wingScale);
                                        }
                                        if (weapons.Count > 3 && weapons[3] != null)
                                        {
                                            float scale = 1.0f;
                                            EquipInfo info = this.Get(EquipType.Totem);
                                            if (info != null)
                                            {
                                                // Called only for its scale output. The returned
                                                // path is not used.
                                                _GetTotemPath(info.id, out scale);
                                            }
                                            EquipTool.AddWeapon(tt, weapons[3], EquipType.Totem, SlotTool.Slot.Slot5, m_career, scale);
                                        }
                                    }

                                    // A failure in the model switch is logged and does not escape
                                    // the load callback.
                                    try
                                    {
                                        this.DoModelSwitch(e, tt);
                                    }
                                    catch (Exception ex)
                                    {
                                        LogFile.Instance.LogException(ex);
                                    }
                                }
                            }
                            else
                            {
                                PelroTo.PrefabLoader.Unload(ref rh);
                            }
                        }, m_assetUsageScopeMask);
                        // The previous request is cancelled before its GUID is replaced, so only
                        // the newest request remains cancellable.
                        AssetLoader.CancelAsyncLoading(ref e.asyncReqGUID);
                        e.asyncReqGUID = result.asyncGUID;
                        return true;
                    }
                }
                finally
                {
                    e.dirty--;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false when a slot cannot be processed yet (an attachment waiting on the body) or
        /// its type is unsupported. Otherwise it returns true, even if the body load did nothing.
        /// </summary>
        protected override bool Reflush(EntitySkin.EquipInfo e)
        {
            EquipType type = (EquipType)e.type;
            switch (type)
            {
                case EquipType.Body:
                    this._GenericLoadMainBody(e, m_plugin.GetEquipResourcePath(e));
                    break;
                case EquipType.Polymorph:
                    this._LoadMorphBody(e, GetPolymorphModelPath(e.id));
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
                case EquipType.Body_DecoratedVFX:
                case EquipType.Root_DecoratedVFX:
                    {
                        // A non-zero body asyncId means a body load is in flight. The slot keeps
                        // its dirty count, so it can be handled on a later pass.
                        if (this.Get(EquipType.Body).asyncId != 0)
                        {
                            return false;
                        }
                        base.Reflush(e);
                    }
                    break;
                default:
                    // Unsupported types still consume one dirty unit so they are not revisited. An
                    // error is logged only for a non-zero id.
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
