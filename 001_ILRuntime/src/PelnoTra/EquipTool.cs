/*
 * Static helpers that build resource paths for role models and equipment effects, attach weapons
 * and effect prefabs under a body model's slot transforms, and unload them again. Attached items
 * are found again in one of two ways. AddWeapon appends a name suffix that CacheWeaponModels and
 * UnloadSlotItem match. AddEquipModelVFX sets a Unity tag that ClearEquipModelSlot and
 * RemoveEquipModelVFX compare. GetTagByType maps each equip type to the string used.
 * MakeSkinSuitForUsage and MakeGOSuitForUsage put a model on the layers, shadow setup and
 * distortion layer for where it is shown. Lookups that need game data go through public static
 * delegates; while those are unassigned, the wrappers return empty results.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using CalraBex;
using PelroTo;
using static PelroTo.SlotTool;
namespace PelnoTra
{
    /// <summary>
    /// The equipment tool.
    /// </summary>
    public static class EquipTool
    {	
        #region Fields

        /// <summary>
        /// The base path pattern.
        /// </summary>
        private const string BasePathPattern = "Prefab/role/player_{0}/{1}";
	
	    /// <summary>
	    /// The name of the file.
	    /// </summary>
	    private const string FileNamePattern = @"[^\d.\d]";
	
	    /// <summary>
	    /// The equip vfx pattern.
	    /// </summary>
	    private const string EquipVFXPattern = @"^Prefab/equipvfx/w\d+_\d_\d";
		
		/// <summary>
		/// 手持武器表现
		/// </summary>
		private const string HandVFXTag = "HandVFX";
		/// <summary>
		/// 武器表面表现
		/// </summary>
		private const string WeaponVFXTag = "WeaponVFX";
		/// <summary>
		/// 模型（衣服、护肩）表现
		/// </summary>
		private const string ModelVFXTag = "ModelVFX";
		/// <summary>
		/// 身体表现
		/// </summary>
		private const string BodyVFXTag = "RingBodyVFX";
		/// <summary>
		/// 底部表现
		/// </summary>
		private const string RootVFXTag = "RingRootVFX";
		/// <summary>
		/// 背饰
		/// </summary>
		private const string WingTag = "WingTag";
		/// <summary>
		/// 图腾
		/// </summary>
		private const string TotemTag = "TotemTag";
		/// <summary>
		/// 装备表现基础路径
		/// </summary>
		private const string EquipVFXBasePath = "Prefab/equipvfx/";
	
		/// <summary>
		/// 装配光环资源的基础路径
		/// </summary>
		private const string RingVFXBasePath = "Prefab/Halo/";
        #endregion

        #region Delegates And Events
        public static System.Func<Career,int> GetEquipDefaultModelIdFunc;
        public static System.Func<Career,int> GetEquipDefaultWeaponIdFunc;
        /// <summary>
        /// Maps an equipment id and gender to a model string; GetEquipModel returns an empty string
        /// while this is unassigned.
        /// </summary>
        public static System.Func<int,Gender,string> GetEquipModelFunc;
        /// <summary>
        /// EquipDefaultModel asks this for the Body type and hands the result to MakeResourcePath,
        /// so it must return a bare model name rather than a full path.
        /// </summary>
        public static System.Func<Career,Gender,RoleSkin.EquipType,string> GetEquipDefaultPathFunc;
        #endregion

        #region Methods

        /// <summary>
        /// Makes the resource path.
        /// </summary>
        /// <returns>The resource path.</returns>
        /// <param name="modelName">Model name.</param>
        public static string MakeResourcePath(string modelName)
        {
            // The folder comes from digits inside the name: for "m_12_body" the career is 12 and
            // the path is Prefab/role/player_12/m_12_body, while a name without two underscores
            // lands in Prefab/role/player_63/.
            int career = GetCareerNumber(modelName);

            return string.Format(BasePathPattern, career, modelName);
        }

        /// <summary>
        /// Plain concatenation with no separator or extension added, so "w1" becomes
        /// Prefab/equipvfx/w1.
        /// </summary>
        public static string MakeEquipVFXPath(string modelName)
        {
            return EquipVFXBasePath + modelName;
        }

        /// <summary>
        /// Same as MakeEquipVFXPath but under the halo folder.
        /// </summary>
        public static string MakeRingVFXPath(string modelName)
        {
            return RingVFXBasePath + modelName;
        }
        
        #region Weapon Equip
		
		/// <summary>
		/// Reads a career number from the text between the first and second underscore of a model
		/// name. Null, empty, a name with fewer than two underscores, or a first underscore within
		/// the last two characters all give 63.
		/// </summary>
		private static int GetCareerNumber(string str)
        {
            if ( ( null != str ) && ( string.Empty != str ) )
            {
                int endindex = str.IndexOf('_');
                int index = str.IndexOf('_',endindex+1);
                if ((-1 != endindex) && (-1 != index) && (endindex < (str.Length - 2)))
                {
                    // With two or more characters between the underscores, the first is the tens
                    // digit and the last the units, and any middle ones are ignored. A non-digit
                    // at either end adds 0, so "a_12_b" gives 12 and "a_123_b" gives 13.
                    if ((index - (endindex+1)) > 1) {
                        int res = 0;
                        char chr = str[endindex+1];
                        if( char.IsDigit(chr) ) {
                            res = (chr - '0') * 10;
                        }
                        chr = str[index-1];
                        if ( char.IsDigit(chr) ) {
                            res += chr - '0';
                        }
                        return res;
                    } else {
                        // Exactly one character, or none for adjacent underscores, is read as a
                        // single digit, so "a_3_b" gives 3; a non-digit here falls through to 63.
                        char character = str[endindex+1];
                        if( char.IsDigit(character) ) {
                            return character - '0';
                        }
                    }
                }
            }

            // -1会溢出, 返回一个错误number
            return 63;
        }
		
		/// <summary>
		/// Appends four entries in a fixed order (right-hand weapon, left-hand weapon, back wing,
		/// back totem) so callers can index them; an entry is null when no child matches. Nothing
		/// is added when bodyModel is null or has no ModelInfoCache, and a passed buf is appended
		/// to without being cleared.
		/// </summary>
		public static List<Transform> CacheWeaponModels(
            Transform bodyModel,
            Career career,
            List<Transform> buf = null)
        {
            List<Transform> trsList = buf ?? new List<Transform>(4);
            if (null != bodyModel)
            {
                var mi = bodyModel.GetComponent<ModelInfoCache>();
                if ( null != mi )
                {
                    // For hand slots isContain is false, so the first child whose name does not
                    // end in WeaponVFX is taken and children carrying that suffix are passed over.
                    trsList.Add( GetWeaponModelsTrs(bodyModel, Slot.HandR, mi, WeaponVFXTag, false));
                    trsList.Add( GetWeaponModelsTrs(bodyModel, Slot.HandL, mi, WeaponVFXTag, false ));
                    // For the back slot the test is inverted: the first child whose name does end
                    // in WingTag (or TotemTag below), the suffix AddWeapon appends.
                    trsList.Add( GetWeaponModelsTrs(bodyModel, Slot.Back, mi, WingTag, true ));
                    trsList.Add( GetWeaponModelsTrs(bodyModel, Slot.Back, mi, TotemTag, true ));
                }
            }

            return trsList;
        }

        /// <summary>
        /// Scans the slot's children in order and returns the first whose suffix test equals
        /// isContain; null when the slot is missing, empty or has no match.
        /// </summary>
        private static Transform GetWeaponModelsTrs(Transform bodyModel, Slot slot, ModelInfoCache mi, string tag, bool isContain)
        {
			Transform uiEquip = null;
            Transform slotTrs = FindSlotTransform(bodyModel, slot, mi );
            if( slotTrs && slotTrs.childCount > 0 )
            {
                for (int i = 0; i < slotTrs.childCount; i++)
                {
					Transform tmpTransform = slotTrs.GetChild(i);
                    if ( tmpTransform.gameObject.name.EndsWith( tag ) == isContain )
                    {
                        uiEquip = tmpTransform;
                        break;
                    }
                }
            }
            return uiEquip;
        }

        /// <summary>
        /// Unloads children of the slot that carry the WeaponVFX Unity tag and a ModelInfoCache.
        /// Returns false only when the body or slot is missing or the slot is empty; true does not
        /// mean anything was removed.
        /// </summary>
        public static bool ClearEquipModelSlot(Transform bodyModel, Slot slotName, ModelInfoCache mi)
        {
            if ( null == bodyModel )
                return false;

            Transform slotTrs = FindSlotTransform(bodyModel, slotName, mi);
            if (null == slotTrs)
                return false;

            int slotChildCnt = slotTrs.childCount;
            if (slotChildCnt <= 0)
                return false;

            // Matches are gathered first and unloaded after the scan, so unloading cannot disturb
            // the child indices the loop reads up to the count taken beforehand.
            using (GlobalBuffer<Transform> delChildsBuf = GlobalBuffer<Transform>.Get())
            {
                for (int i=0; i<slotChildCnt; i++)
                {
                    Transform child = slotTrs.GetChild(i);
                    if (child.gameObject.CompareTag(WeaponVFXTag))
                    {
                        ModelInfoCache cache = child.GetComponent<ModelInfoCache>();
                        if (null != cache)
                        {
                            delChildsBuf.Add(cache.transform);
                        }
                    }
                }
                if (delChildsBuf.Count > 0)
                {
                    delChildsBuf.ForEach(t =>
                    {
                        PrefabLoader.Unload(ref t);
                    });
                }
            }

            return true;
        }


        /// <summary>
        /// First clears WeaponVFX-tagged effects from the ring, hand, head and tail slots. Then it
        /// removes the ground and body ring effects by their own tags. Each call's result is
        /// ignored, and a missing or empty slot is simply skipped.
        /// </summary>
        public static void ClearBodyModelVFX(Transform bodyModel, ModelInfoCache mi)
        {
            // Ring
            ClearEquipModelSlot(bodyModel, Slot.Spine, mi);
            ClearEquipModelSlot(bodyModel, Slot.Ground_Center, mi);

            // Weapon
            ClearEquipModelSlot(bodyModel, Slot.HandL, mi);
            ClearEquipModelSlot(bodyModel, Slot.HandR, mi);

            //Head And Tail 不存在移除光效
            ClearEquipModelSlot(bodyModel, Slot.Head, mi);
            ClearEquipModelSlot(bodyModel, Slot.Tail, mi);

            // 移除
            RemoveEquipModelVFX(bodyModel, Slot.Ground_Center, RoleSkin.EquipType.Root_DecoratedVFX,mi);
            RemoveEquipModelVFX(bodyModel, Slot.Spine, RoleSkin.EquipType.Body_DecoratedVFX, mi);
        }
        /// <summary>
        /// Adds装备光效到身体表面的Slot和脚下
        /// </summary>
        /// <returns><c>true</c>, if equip model va was added, <c>false</c> otherwise.</returns>
        /// <param name="bodyModel">Body model.</param>
        /// <param name="vfx">Vfx.</param>
        /// <param name="slotId">Slot identifier.</param>
        /// <param name="type">Type.</param>
        public static bool AddEquipModelVFX( Transform bodyModel, Transform vfx, Slot slotId, RoleSkin.EquipType type, float scale = 1.0f )
        {
            // A null vfx fails silently, a missing ModelInfoCache logs an error, and a missing
            // slot returns false without logging.
            if ( null == vfx )
                return false;

			string tag = GetTagByType(type);
            ModelInfoCache vfxMask = vfx.GetComponent<ModelInfoCache>();
            if( null != vfxMask )
            {
                Transform slot = FindSlotTransform(bodyModel, slotId);
                if( null != slot )
                {
                    vfx.parent = slot;
                    // This Unity tag is what RemoveEquipModelVFX and ClearEquipModelSlot later
                    // compare against to find the effect.
                    vfx.gameObject.tag = tag;
                    vfx.SetLayerRecursively(slot.gameObject.layer);
                    VFXManager.sharedInstance.SetSkillDistortLayer(vfx, slot.gameObject.layer);
                    vfx.localPosition = Vector3.zero;
                    vfx.localScale = new Vector3(scale, scale, scale);
                    vfxMask.Reset();
                    // Body ring effects get an identity world rotation plus the ZYX rotate mask,
                    // while every other type takes the slot's orientation through an identity
                    // local rotation.
                    if (type == RoleSkin.EquipType.Body_DecoratedVFX)
                    {
                        vfx.rotation = Quaternion.identity;
                        vfxMask.rotateMask = AxisMask.ZYX;
                    }
                    else
                    {
                        vfx.localRotation = Quaternion.identity;
                    }
                    return true;
                }
            }
            else
            {
                LogFile.Instance.LogError("ModelInfoCache not found: {0}", vfx.GetHierarchyPath());
            }

            return false;
        }

        /// <summary>
        /// 移除衣服、护肩光效
        /// </summary>
        /// <returns><c>true</c>, if equip model va was removed, <c>false</c> otherwise.</returns>
        /// <param name="bodyModel">Body model.</param>
        /// <param name="slotId">Slot identifier.</param>
        public static bool RemoveEquipModelVFX(Transform bodyModel, Slot slotId, RoleSkin.EquipType type, ModelInfoCache mi)
        {
            // Unloads each child of the slot whose Unity tag equals the one for type and that has
            // a ModelInfoCache, gathering them before unloading as ClearEquipModelSlot does. The
            // result is false on every path, including after a successful unload.
            Transform slot = FindSlotTransform(bodyModel, slotId,mi);
            string tag = GetTagByType(type);
            if (null != slot)
            {

                int childCnt = slot.childCount;
                if (childCnt > 0)
                {
                    using (GlobalBuffer<Transform> ringsBuf = GlobalBuffer<Transform>.Get())
                    {

                        for (int i = 0; i < childCnt; i++)
                        {
                            Transform child = slot.GetChild(i);
                            if (child.gameObject.CompareTag(tag))
                            {
                                ModelInfoCache miCache = child.GetComponent<ModelInfoCache>();
                                if (null != miCache)
                                {
                                    ringsBuf.Add(miCache.transform);
                                }
                            }
                        }
                        
                        // 卸载光效
                        if (ringsBuf.Count > 0)
                        {
                            ringsBuf.ForEach(t =>
                            {
                                PrefabLoader.Unload(ref t);
                            });
                        }
                    }
                }
            }

            return false;
        }

		/// <summary>
		/// Left and right hand decorations share one value, as do both shoulders and the weapon and
		/// offhand enhance effects. Any other type, such as Body, yields an empty string. AddWeapon
		/// treats that as "do not rename" and UnloadSlotItem as "match every child".
		/// </summary>
		private static string GetTagByType(RoleSkin.EquipType type)
		{
			string tag;
			switch(type)
			{
				case RoleSkin.EquipType.HandL_DecoratedVFX:
				case RoleSkin.EquipType.HandR_DecoratedVFX:
					tag = HandVFXTag;
					break;
				case RoleSkin.EquipType.ShoulderL_DecoratedVFX:
				case RoleSkin.EquipType.ShoulderR_DecoratedVFX:
					tag = ModelVFXTag;
					break;
				case RoleSkin.EquipType.Weapon_EnhanceVFX:
				case RoleSkin.EquipType.Offhand_EnhanceVFX:
					tag = WeaponVFXTag;
					break;
				case RoleSkin.EquipType.Body_DecoratedVFX:
					tag = BodyVFXTag;
					break;
				case RoleSkin.EquipType.Root_DecoratedVFX:
					tag = RootVFXTag;
					break;
				case RoleSkin.EquipType.Wing:
					tag = WingTag;
					break;
				case RoleSkin.EquipType.Totem:
					tag = TotemTag;
					break;
				default :
					tag = string.Empty;
					break;
			}
			
			return tag;
		}

        /// <summary>
        /// Adds the weapon.
        /// </summary>
        /// <returns><c>true</c>, if weapon was added, <c>false</c> otherwise.</returns>
        /// <param name="bodyModel">Body model.</param>
        /// <param name="weaponModel">Weapon model.</param>
        /// <param name="equipType">Equip type.</param>
        /// <param name="slotId">Slot identifier.</param>
        /// <param name="career">Career.</param>
        public static bool AddWeapon(Transform bodyModel, Transform weaponModel, RoleSkin.EquipType equipType, Slot slotId, Career career, float scale = 1.0f )
        {
           
            // A null weapon returns false quietly; a missing slot is logged with the body's name.
            if (null != weaponModel)
            {
                Transform slot = null;
                slot = FindSlotTransform(bodyModel, slotId);

                if (null != slot)
                {
                    // Layer and distortion layer are copied from the slot so the weapon renders on
                    // the same layer as the body part it hangs from.
                    weaponModel.SetLayerRecursively(slot.gameObject.layer);
                    VFXManager.sharedInstance.SetSkillDistortLayer(weaponModel, slot.gameObject.layer);
                    weaponModel.parent = slot;
                    weaponModel.Reset();
					// Only totems get a fixed offset from the back slot, 0.1 on local Y and -0.45
					// on local Z, applied after Reset and before scaling.
					if (equipType == RoleSkin.EquipType.Totem)
						weaponModel.localPosition = new Vector3(0.0f, 0.1f, -0.45f);
                    weaponModel.localScale = new Vector3(scale,scale,scale);
					string tag = GetTagByType(equipType);
					// The suffix is appended once so later name-suffix lookups match. With the
					// Wing type, "w01" becomes "w01WingTag", and a name already ending in WingTag
					// is left alone.
					if (!string.IsNullOrEmpty(tag) && !weaponModel.gameObject.name.EndsWith(tag))
						weaponModel.gameObject.name = weaponModel.gameObject.name + tag;
                    return true;
                }
                else
                {
                    LogFile.Instance.LogError("EquipTool.AddWeapon failed: slot \"{0}\" not found at: {1}", slotId, bodyModel.name);
                }
            }

            return false;
        }

        /// <summary>
        /// Walks children from last to first because setting a child's parent to null removes it
        /// from weaponSlot, which would shift the indices of a forward loop. Each child with a
        /// VFXBase is detached and then removed through VFXManager by its id; other children stay.
        /// </summary>
        private static void _UnloadWeaponSlotVFX(Transform weaponSlot)
        {
            if( null != weaponSlot )
            {
                for (int i = weaponSlot.childCount - 1; i >= 0; i--)
                {
                    VFXBase vfx = weaponSlot.GetChild(i).GetComponent<VFXBase>();
                    if( null != vfx )
                    {
                        if( null != vfx.transform )
                        {
                            vfx.transform.parent = null;
                        }
                        VFXManager.sharedInstance.Remove(vfx.id);
                    }
                }
            }
        }

        /// <summary>
        /// Unloads the slot's items whose names end with the type's suffix, or every child with a
        /// ModelInfoCache when the type has no suffix. Effects under each item's own SlotA and
        /// SlotB are removed first. Returns true whenever the slot exists and has children, even if
        /// nothing matched.
        /// </summary>
        public static bool UnloadSlotItem(Transform bodyModel, Slot slotId, RoleSkin.EquipType equipType)
        {
            if (!bodyModel)
                return false;
            ModelInfoCache bodyModelMask = bodyModel.GetComponent<ModelInfoCache>();
            Transform slot = FindSlotTransform(bodyModel, slotId, bodyModelMask);
            if (slot && 0 < slot.childCount)
            {
                using (GlobalBuffer<ModelInfoCache> equipBuf = GlobalBuffer<ModelInfoCache>.Get())
                {
                    string tag = GetTagByType(equipType);
                    bool skipTagCheck = string.IsNullOrEmpty(tag);
                    for (int i = 0; i < slot.childCount; ++i)
                    {
						Transform equip = slot.GetChild(i);
						if (null != equip)
						{
							if (skipTagCheck || equip.gameObject.name.EndsWith(tag))
							{
								ModelInfoCache mask = equip.GetComponent<ModelInfoCache>();
								if (null != mask)
								{
									equipBuf.Add(mask);
								}
							}
						}
                    }
                    // Unloading runs as a second pass over the buffer so the first loop's walk
                    // over the slot's children is never disturbed.
                    for (int i = 0; i < equipBuf.Count; ++i)
                    {
                        ModelInfoCache mask = equipBuf[i];
                        if (null != mask)
                        {
                            Transform equip = mask.transform;
                            Transform effectBase = FindSlotTransform(equip, Slot.SlotA, mask);
                            Transform effectTop = FindSlotTransform(equip, Slot.SlotB, mask);
                            // 武器相关的光效，武器卸载了也需要卸载
                            _UnloadWeaponSlotVFX(effectBase);
                            _UnloadWeaponSlotVFX(effectTop);
                            PrefabLoader.Unload(ref equip);
                        }
                    }
                    return true;
                }
            }
            return false;
        }
        #endregion


        // 参考：SkinDataList.MakeForModelGameObjectRemote
        public static void MakeGOSuitForUsage(Transform body, Usage usage)
        {
            // A null body does nothing; Default and any usage without a case leave the layers
            // unchanged.
            if (null != body)
            {
                Boolean disableBodyShadowCaster = false;

                // Each case sets the layer on the whole hierarchy. Cutscene, IgnoreRaycast and
                // SceneChangeCamera skip the distortion layer. UI and UITop put the body on a role
                // layer but the distortion on the plain UI or UITop layer.
                switch( usage )
                {
                case Usage.Player :
                    body.SetLayerRecursively(LayerUtils.RemotePlayer);
                    VFXManager.sharedInstance.SetSkillDistortLayer(body, LayerUtils.RemotePlayer);
                    break;
				case Usage.LocalPlayer:
                    body.SetLayerRecursively(LayerUtils.LocalPlayer);
                    VFXManager.sharedInstance.SetSkillDistortLayer(body, LayerUtils.LocalPlayer);
                    break;
				case Usage.Player_Passenger:
					disableBodyShadowCaster = true;
                    body.SetLayerRecursively(LayerUtils.RemotePlayer);
                    VFXManager.sharedInstance.SetSkillDistortLayer(body, LayerUtils.RemotePlayer);
                    break;
				case Usage.LocalPlayer_Passenger:
					disableBodyShadowCaster = true;
                    body.SetLayerRecursively(LayerUtils.LocalPlayer);
                    VFXManager.sharedInstance.SetSkillDistortLayer(body, LayerUtils.LocalPlayer);
                    break;
               
                case Usage.Cutscene :
                    body.SetLayerRecursively(LayerUtils.CutsceneActor);
                    break;
				case Usage.Role:
					body.SetLayerRecursively(LayerUtils.Role);
					VFXManager.sharedInstance.SetSkillDistortLayer(body, LayerUtils.Role);
					break;
				case Usage.UI:
					disableBodyShadowCaster = true;
					body.SetLayerRecursively(LayerUtils.UIRole);	
					VFXManager.sharedInstance.SetSkillDistortLayer(body, LayerUtils.UI);
					break;
				case Usage.UITop:
					disableBodyShadowCaster = true;
					body.SetLayerRecursively(LayerUtils.UITopRole);
					VFXManager.sharedInstance.SetSkillDistortLayer(body, LayerUtils.UITop);
					break;
				case Usage.UIRoleShow:
					body.SetLayerRecursively(LayerUtils.Role);
					VFXManager.sharedInstance.SetSkillDistortLayer(body, LayerUtils.Role);
					break;
				case Usage.IgnoreRaycast:
					body.SetLayerRecursively(LayerUtils.IgnoreRaycast);
					break;
                case Usage.SceneChangeCamera:
                    body.SetLayerRecursively(LayerUtils.SceneCameraChange);
                    break;

                }

                // Passengers and both UI usages lose the body's ShadowCaster; Unity defers
                // Object.Destroy to the end of the frame, so the component still exists for the
                // rest of this one.
                if( disableBodyShadowCaster )
                {
                    UnityEngine.Object.Destroy(body.GetComponent<ShadowCaster>());
                }
            }
        }

		/// <summary>
		/// Forces real shadows for LocalPlayer, UIRoleShow and Cutscene and leaves shadowQuality
		/// untouched for every other usage. It then records the usage and applies the layer setup
		/// to skin.root. A null skin does nothing.
		/// </summary>
		public static void MakeSkinSuitForUsage(EntitySkin skin, Usage usage)
		{
			if(skin != null)
			{
				//cutscene和主角特殊技能需要显示阴影
				switch( usage )
				{
				case Usage.LocalPlayer:
				case Usage.UIRoleShow:
				case Usage.Cutscene:
					skin.shadowQuality = ShadowCaster.ShadowQuality.Real;
					break;
				}
				// Stored as the enum's integer, so inserting a Usage member renumbers those after
				// it.
				skin.userUsage = (int)usage;
				MakeGOSuitForUsage(skin.root, usage);
			}
		}
		
		/// <summary>
		/// Returns an empty string, not null, while GetEquipModelFunc is unassigned.
		/// </summary>
		public static string GetEquipModel(int equipmentId, Gender sex)
        {
            string str = "";
            if(null != GetEquipModelFunc)
            {
                str = GetEquipModelFunc.Invoke(equipmentId,sex);
            }

            return str;
        }
		
		/// <summary>
		/// Values count up from 0 in declaration order and are stored as ints by
		/// MakeSkinSuitForUsage.
		/// </summary>
		public enum Usage { Default = 0,
            /// <summary>
            // 远程玩家
            /// </summary>
            Player,
			/// <summary>
            // 远程玩家骑乘者
            /// </summary>
            Player_Passenger,
            /// <summary>
            /// 本地玩家
            /// </summary>
            LocalPlayer,
            /// <summary>
            /// 本地玩家骑乘者
            /// </summary>
            LocalPlayer_Passenger,
            /// <summary>
            /// 玩家主场景的角色
            /// </summary>
            Role,
            /// <summary>
            /// UI角色层
            /// </summary>
            UI,
            /// <summary>
            /// UI角色层，在UI之上
            /// </summary>
            UITop,
			/// <summary>
			/// UI登录层 - 抽卡
			/// </summary>
			UIRoleShow,
			/// <summary>
			/// 剧情
			/// </summary>
			Cutscene,

			//不会被碰撞检测
			IgnoreRaycast,

            // 场景摄像机渲染的图层 - Dynamic
            SceneChangeCamera,
        }

        // 装备/战宠信息
        public class EquipToolInfo
        {
            public int equipId;
            public byte enhLv;
        }

        //外观模式使用 //
        public class MixEquipInfo
        {
            public string model;        // 角色/套装直接指定模型路径；  装备/战宠使用装备编号，内部自行拼接 装备/战宠 路径
            public byte enhLv;          // 当前装备/战宠强化等级
        }

		/// <summary>
		/// 根据玩家的阵营加载角色默认模型
		/// </summary>
		/// <param name="enablePlaceholder">是否使用占位符模型（自定义LOD）</param>
		/// <param name="userLod">自定义LOD级别</param>
		public static ResHolder EquipDefaultModel(Career career, Gender gender, bool enablePlaceholder = false, ModelLODLevel userLod = ModelLODLevel.LOD0, UserAssetUsageScopeMask assetUsageScopeMask = UserAssetUsageScopeMask.Default)
		{
			// Without GetEquipDefaultPathFunc a freshly constructed ResHolder is returned and
			// nothing is loaded.
			ResHolder res = new ResHolder();
			if ( null != GetEquipDefaultPathFunc )
			{
				res = LoadPlayerEquipModel(GetEquipDefaultPathFunc.Invoke(career,gender,RoleSkin.EquipType.Body), enablePlaceholder, userLod, assetUsageScopeMask);
			}
			return res;
		}
		
		/// <summary>
		/// Loads synchronously. The name is expanded by MakeResourcePath and optionally swapped for
		/// a placeholder path. The result records async false, GUID 0, the requested LOD and the
		/// loaded prefab path.
		/// </summary>
		public static ResHolder LoadPlayerEquipModel(string modelName, bool enablePlaceholder, ModelLODLevel userLod,UserAssetUsageScopeMask assetUsageScopeMask = UserAssetUsageScopeMask.Default)
		{
			ResHolder result = new ResHolder();
			string path = EquipTool.MakeResourcePath(modelName);
			string realpath = path;
			if (enablePlaceholder)
			{
				string placehoderPath = ModelPathMan.GetPlaceholderPath(path, out ModelLODLevel lvl, userLod);
				// The placeholder is used only when ModelPathMan returns a non-empty path that
				// differs from the real one; only then is result.lod set to the level it reports.
				if (!string.IsNullOrEmpty(placehoderPath) && placehoderPath != realpath)
				{
					result.lod = lvl;
					realpath = placehoderPath;
				}
			}
			var gameObject = PrefabLoader.LoadModelFromFile(realpath, (int)assetUsageScopeMask);
			result.go = gameObject;
			result.@async = false;
			result.asyncGUID = 0u;
			// userLod is recorded whether or not placeholders were enabled.
			result.userLod = userLod;
			result.prefabPath = gameObject.prefabPath;
			return result;
		}
        #endregion
    }
}
