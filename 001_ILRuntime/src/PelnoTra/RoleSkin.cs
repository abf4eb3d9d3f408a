/*
 * Keeps a player character's visible equipment (body, weapon, offhand, wing, totem, mount, awaken
 * and polymorph bodies, enhance and decorated effects) as EquipInfo slots indexed by EquipType.
 * Setters store ids and fashion data and mark the slot and its dependents dirty. Reflush then
 * sends each dirty slot to a _Load handler that resolves a path, starts an async load and
 * decrements e.dirty. Each load records a fresh asyncId that its callback checks, so a superseded
 * result is unloaded instead of attached. Mounting reparents the owner under a slot on the mount,
 * which becomes the root; passengers are child RoleSkin instances built by a per-frame vehicle
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using UnityEngine;
using Common;
using Proto;
using PelroTo;
using SystemEX;
using SolriTra;
using CalraBex;
using IxriNix.Gfx;
using MatFX = IxriNix.Gfx.MatFX;

namespace PelnoTra {
	/// <summary>
	/// m_owner is the character model and m_mount, while riding, is the mount model that carries
	/// it. Most accessors below choose the mount first and fall back to the owner, so code that
	/// needs the topmost transform, animation player or model cache works the same whether or not
	/// the character is mounted.
	/// </summary>
	public class RoleSkin : EntitySkin {
		
		// EquipInfo.userData Index

		public const int UserDataIndex_Selected = 0;

		public const int UserDataIndex_SelectType = 0;

		// Sync States

		public Career m_career;

		/// <summary>
		/// Only the constructor and SetGender write this field. The body loaders pass it to the
		/// model name lookups, so changing it through SetGender is what triggers a reload.
		/// </summary>
		public Gender m_gender = Gender.Undefine;

		/// <summary>
		/// Assigned by RideMount when a mount model with animations is attached, and cleared when
		/// the rider dismounts; Play and Freeze skip it while it is null.
		/// </summary>
		private AnimationPlayer m_mountAnimPlayer;
		
		/// <summary>
		/// Assigned by RefleshAnimation when a wing model loads and cleared when the wing slot
		/// loads nothing, so it always belongs to the currently attached wing.
		/// </summary>
		private AnimationPlayer m_wingAnimPlayer;

		private AnimationPlayer m_totemAnimPlayer;
		
		/// <summary>
		/// Non-null only after RideMount has parented the owner under this transform; the mount
		/// equip id alone does not set it.
		/// </summary>
		private Transform m_mount;

		private Transform m_wing;

		/// <summary>
		/// Looked up again by SetupComponents and PostResetComponent whenever the root changes, and
		/// preferred over the owner cache by GetRootModelInfoCache.
		/// </summary>
		private ModelInfoCache m_mountModelInfoCache;

		private ModelInfoCache m_wingModelInfoCache;

		/// <summary>
		/// Unlike SetCareer, this setter marks no slot dirty, so the models already loaded keep the
		/// old career until something else triggers a reload.
		/// </summary>
		public Career career {
			get { return m_career; }
			set { m_career = value; }
		}

		public Gender gender {
			get { return m_gender; }
		}

		/// <summary>
		/// While riding, RideMount parents the owner under a slot on the mount, so the mount
		/// transform is the top of the hierarchy and is what callers should move or reparent.
		/// </summary>
		public override Transform root {
			get { return m_mount ?? m_owner; }
		}

		/// <summary>
		/// Tests the attached transform, not the Mount equip id, so it stays false between a Mount
		/// call and the end of the async mount load.
		/// </summary>
		public bool mounted {
			get { return m_mount != null; }
		}

		public Transform mount {
			get { return m_mount; }
		}

		public Transform wing {
			get { return m_wing; }
		}

		public AnimationPlayer mountAnimPlayer {
			get { return m_mountAnimPlayer; }
		}

		public AnimationPlayer wingAnimPlayer {
			get { return m_wingAnimPlayer; }
		}

		public AnimationPlayer totemAnimPlayer {
			get { return m_totemAnimPlayer; }
		}

		/// <summary>
		/// Prefers the mount player because, while riding, the mount's clip drives movement and the
		/// owner only plays the rider pose.
		/// </summary>
		public AnimationPlayer rootAnimPlayer {
			get { return m_mountAnimPlayer ?? m_ownerAnimPlayer; }
		}

		/// <summary>
		/// Packs the current slot ids and fashion ids into a VisualEquip in the order its
		/// constructor expects. ApplyFrom reads these fields back, but it spreads the single
		/// enhanceLevelId over six effect slots.
		/// </summary>
		public static implicit operator VisualEquip(RoleSkin _this) {
			return new VisualEquip(_this.m_career, _this.m_gender,
				_this.Get(EquipType.Weapon).id,
				_this.Get(EquipType.Offhand).id,
				_this.Get(EquipType.Body).id,
				_this.Get(EquipType.Mount).id,
				_this.Get(EquipType.Mount_LevelVFX).id,
				_this.Get(EquipType.Awaken).id,
				_this.Get(EquipType.Polymorph).id,
				_this.Get(EquipType.Weapon_EnhanceVFX).id,
				_this.Get(EquipType.Wing).id,
				_this.Get(EquipType.Totem).id,
				_this.GetFashionId(EquipType.Weapon),
				_this.GetFashionId(EquipType.Offhand),
				_this.GetFashionId(EquipType.Body),
				_this.GetFashionId(EquipType.Wing),
				_this.Get(EquipType.Body_DecoratedVFX).id,
				_this.Get(EquipType.Root_DecoratedVFX).id,
				0, 0ul);
		}

		/// <summary>
		/// Picks the LOD of the model that is actually shown: Polymorph first, then Awaken, then
		/// Body. For example, with Polymorph id 0 and Awaken id 5 the awaken slot's lod is
		/// returned. The length checks tolerate a short equip array, and a null array gives Simple.
		/// </summary>
		public override ModelLODLevel GetModelLODLevel() {
			EquipInfo[] _equips = m_skinInfo.m_equips;
			if (_equips != null) {
				if (_equips.Length > (int)EquipType.Polymorph) {
					EquipInfo _polymorph = _equips[(int)EquipType.Polymorph];
					if (_polymorph != null && _polymorph.id != 0) {
						return _polymorph.lod;
					}
				}
				if (_equips.Length > (int)EquipType.Awaken) {
					EquipInfo _awaken = _equips[(int)EquipType.Awaken];
					if (_awaken != null && _awaken.id != 0) {
						return _awaken.lod;
					}
				}
				if (_equips.Length > 0) {
					EquipInfo _body = _equips[(int)EquipType.Body];
					if (_body != null) {
						return _body.lod;
					}
				}
			}
			return ModelLODLevel.Simple;
		}

		/// <summary>
		/// _Count is the position after the last real slot, so this returns 22 (Body is 0 and
		/// Lock1RebornRing is 21), and the base class sizes its equip array from it.
		/// </summary>
		public override int GetMaxEquipCount() {
			return (int)EquipType._Count;
		}

		/// <summary>
		/// Writes ids without _DirtyAddition, so dependent effect slots are refreshed only by their
		/// own id changes. The same enhanceLevelId goes into all six shoulder, hand, weapon and
		/// offhand effect slots. SetFashionId stores the slot's current id together with the
		/// fashion, so the fashion block runs after the base ids are written.
		/// </summary>
		public void ApplyFrom(VisualEquip equips, bool withFashions = false) {
			SetEquipData(EquipType.Mount, equips.mountId);
			SetEquipData(EquipType.Body, equips.breastplate);
			SetEquipData(EquipType.Awaken, equips.awaken);
			SetEquipData(EquipType.Polymorph, equips.polymorphId);
			SetEquipData(EquipType.Weapon, equips.weapon);
			SetEquipData(EquipType.Offhand, equips.offhand);
			SetEquipData(EquipType.Wing, equips.wingId);
			SetEquipData(EquipType.Totem, equips.totemId);
			SetEquipData(EquipType.ShoulderL_DecoratedVFX, equips.enhanceLevelId);
			SetEquipData(EquipType.ShoulderR_DecoratedVFX, equips.enhanceLevelId);
			SetEquipData(EquipType.HandL_DecoratedVFX, equips.enhanceLevelId);
			SetEquipData(EquipType.HandR_DecoratedVFX, equips.enhanceLevelId);
			SetEquipData(EquipType.Weapon_EnhanceVFX, equips.enhanceLevelId);
			SetEquipData(EquipType.Offhand_EnhanceVFX, equips.enhanceLevelId);
			if (withFashions) {
				SetFashionId(EquipType.Offhand, equips.fashion_offhand);
				SetFashionId(EquipType.Weapon, equips.fashion_weapon);
				SetFashionId(EquipType.Body, equips.fashion_breastplate);
				SetFashionId(EquipType.Wing, equips.fashion_wingId);
			}
			SetEquipData(EquipType.Body_DecoratedVFX, equips.lightBody);
			SetEquipData(EquipType.Root_DecoratedVFX, equips.lightFoot);
		}

		/// <summary>
		/// SetEquipDataWithExtra casts extraData to EquipExtraData and calls methods on it, so each
		/// slot that can carry a fashion (body, weapon, offhand, wing, totem) gets an instance
		/// here. Other slots keep whatever extraData the base class gives them. Mount later
		/// replaces its extraData with a MountVisualInfo.
		/// </summary>
		public RoleSkin(Career career, IEntitySkinPlugin plugin, UserAssetUsageScopeMask assetUsageScopeMask, Gender gender = Gender.Undefine) : base(plugin) {
			m_career = career;
			m_gender = gender;
			m_assetUsageScopeMask = (int)assetUsageScopeMask;
			m_mount = null;
			m_wing = null;
			EquipInfo _info = Get(EquipType.Body);
			_info.extraData = new EquipExtraData();
			_info = Get(EquipType.Weapon);
			_info.extraData = new EquipExtraData();
			_info = Get(EquipType.Offhand);
			_info.extraData = new EquipExtraData();
			_info = Get(EquipType.Wing);
			_info.extraData = new EquipExtraData();
			_info = Get(EquipType.Totem);
			_info.extraData = new EquipExtraData();
		}

		/// <summary>
		/// The default body model name depends on career and gender, so the body is dirtied, and
		/// _DirtyAddition dirties every effect, wing and totem attached to it so they reload onto
		/// the new body.
		/// </summary>
		public void SetCareer(Career career) {
			m_career = career;
			Dirty(EquipType.Body);
			_DirtyAddition(EquipType.Body);
		}

		/// <summary>
		/// Same pattern as SetCareer: gender feeds the body and weapon model name lookups, so the
		/// body and everything attached to it are dirtied.
		/// </summary>
		public void SetGender(Gender gender) {
			m_gender = gender;
			Dirty(EquipType.Body);
			_DirtyAddition(EquipType.Body);
		}

		/// <summary>
		/// Without an owner model no components are looked up, but initialization still reports
		/// success.
		/// </summary>
		protected override bool OnInitialize() {
			if (m_owner != null) {
				// for prefab instantiate
				Common.UnityUtils.Reset(m_owner);
				SetupComponents();
			}
			return true;
		}

		/// <summary>
		/// Lets UnloadAllSlotItem treat a slot with id 0 but a fashion model as occupied, since the
		/// fashion model is attached under the same slot.
		/// </summary>
		static bool HasFashion(EquipInfo e) {
			return e != null && e.extraData is EquipExtraData && ((EquipExtraData)e.extraData).fashionId != 0;
		}

		/// <summary>
		/// Teardown order matters. Passengers and the mount id are cleared first, the owner and
		/// mount are detached from their parents, attached slot models are unloaded while the owner
		/// still exists, a VFX player living on the mount is stopped before the mount prefab is
		/// unloaded, and body effects are cleared last.
		/// </summary>
		protected override bool OnDestroy() {
			m_mountAnimPlayer = null;
			m_wingAnimPlayer = null;
			m_totemAnimPlayer = null;
			m_wing = null;

			// Only clears the mount id and removes passengers here; the mount transform itself is
			// released by the PrefabLoader.Unload call further down.
			DisMount();
			// destory身上的装备、坐骑模型，停止特效播放

			if (m_owner != null) {
				m_owner.parent = null;
			}

			if (m_mount != null) {
				m_mount.parent = null;
			}
			UnloadAllSlotItem(true);

			// PostResetComponent adds the VFX player to the root, which is the mount while riding,
			// so it must stop before that object is unloaded.
			if (m_vfxPlayer != null && m_vfxPlayer.transform == m_mount) {
				m_vfxPlayer.StopAllBinded();
				m_vfxPlayer = null;
			}

			// Destory Passengers
			_GetOffAllPassengers();

			// 卸载模型资源
			PrefabLoader.Unload(ref m_mount);

			EquipTool.ClearBodyModelVFX(m_owner, m_ownerModelInfoCache);

			return base.OnDestroy();
		}

		// unload weapon or offhand models
		void UnloadAllSlotItem(bool clearData) {
			EquipInfo _info = Get(EquipType.Weapon);
			if ((_info != null && _info.id != 0) || HasFashion(_info)) {
				if (clearData) {
					_info.Reset();
				}
				EquipTool.UnloadSlotItem(m_owner, SlotTool.Slot.Weapon, EquipType.Any);
			}

			_info = Get(EquipType.Offhand);
			if ((_info != null && _info.id != 0) || HasFashion(_info)) {
				if (clearData) {
					_info.Reset();
				}
				EquipTool.UnloadSlotItem(m_owner, SlotTool.Slot.Offhand, EquipType.Any);
			}

			EquipTool.UnloadSlotItem(m_owner, SlotTool.Slot.Pet, EquipType.Any);
		}

		/// <summary>
		/// The usage is kept in m_userUsage, and the vehicle callback reads it back through
		/// userUsage as the starting usage for passenger skins.
		/// </summary>
		public bool MakeSuitForUsage(EquipTool.Usage usage) {
			m_userUsage = (int)usage;
			EquipTool.MakeSkinSuitForUsage(this, usage);
			return true;
		}

		/// <summary>
		/// Only Offhand, Weapon and Mount have a slot here; Mount maps to the first vehicle slot
		/// and every other type gives Invalid.
		/// </summary>
		public static SlotTool.Slot GetSlot(EquipType type, Career career) {
			SlotTool.Slot _slot = SlotTool.Slot.Invalid;
			switch (type) {
				case EquipType.Offhand:
					_slot = SlotTool.Slot.Offhand;
					break;
				case EquipType.Weapon:
					_slot = SlotTool.Slot.Weapon;
					break;
				case EquipType.Mount:
					_slot = SlotTool.Slot.VehicalSlot_First;
					break;
			}
			return _slot;
		}

		/// <summary>
		/// The id is appended as text, so id 3 gives "Prefab/role/player_y/player_0_3".
		/// </summary>
		public static string GetAwakeModelPath(int id) {
			return "Prefab/role/player_y/player_0_" + id;
		}
		/// <summary>
		/// Public and mutable, so the prefix can be replaced before loading;
		/// GetPolymorphModelPath(12) returns this prefix followed by "12".
		/// </summary>
		public static string PolymorphModelPath = "Prefab/role/monster/m_";
		public static string GetPolymorphModelPath(int id) {
			return PolymorphModelPath + id;
		}

		/// <summary>
		/// Called for each dirty EquipInfo. Each _Load handler consumes one dirty count, except the
		/// ones that return early while the body or mount is still loading. Types with no case
		/// here, such as Body_EnhanceVFX and the reborn rings, are passed to the base class.
		/// </summary>
		protected override bool Reflush(EquipInfo e) {
			switch ((EquipType)e.type) {
				case EquipType.Body:
					_LoadBody(e);
					break;
				case EquipType.Offhand:
					_LoadWeapon(e, EquipType.Offhand, SlotTool.Slot.Offhand);
					break;
				case EquipType.Weapon:
					_LoadWeapon(e, EquipType.Weapon, SlotTool.Slot.Weapon);
					break;
				case EquipType.Mount:
					_LoadMount(e);
					break;
				case EquipType.Mount_LevelVFX:
					_LoadMountVFX(e);
					break;
				case EquipType.Mount_FluxayFX:
					_LoadMountFluxayFX(e);
					break;
				case EquipType.Polymorph:
					_LoadPolymorph(e);
					break;
				case EquipType.Awaken:
					_LoadAwaken(e);
					break;
				case EquipType.ShoulderL_DecoratedVFX:
				case EquipType.ShoulderR_DecoratedVFX:
				case EquipType.HandL_DecoratedVFX:
				case EquipType.HandR_DecoratedVFX:
				case EquipType.Weapon_EnhanceVFX:
				case EquipType.Offhand_EnhanceVFX:
					_LoadEnhanceVFX(e);
					break;
				case EquipType.Wing:
					_LoadWing(e, EquipType.Wing, SlotTool.Slot.Pet);
					break;
				case EquipType.Totem:
					_LoadTotem(e, EquipType.Totem, SlotTool.Slot.Pet);
					break;
				case EquipType.Body_DecoratedVFX:
					_LoadBodyDecoratedVFX(e, SlotTool.Slot.Body);
					break;
				case EquipType.Root_DecoratedVFX:
					_LoadRootDecoratedVFX(e, SlotTool.Slot.Root);
					break;
				default:
					return base.Reflush(e);
			}
			return true;
		}

		/// <summary>
		/// The &amp;&amp; means dependents are dirtied only when SetEquipData accepts the change;
		/// _DirtyAddition itself always returns true.
		/// </summary>
		public bool UnEquip(EquipType type) {
			return SetEquipData((int)type, 0) && _DirtyAddition(type);
		}

		public bool Equip(int equipId, EquipType type, EquipExtraData extra = null) {
			return SetEquipData((int)type, equipId) && _DirtyAddition(type);
		}

		/// <summary>
		/// Body_DecoratedVFX gets the blinking updater by default and ignores the loading state.
		/// For any other type the userUpdate is replaced on every call, so passing null removes a
		/// previously installed updater.
		/// </summary>
		public bool EquipWithType(EquipType type, int equipId, Action<EntitySkin, EquipInfo> userUpdate = null) {
			if (SetEquipData((int)type, equipId) && _DirtyAddition(type)) {
				EquipInfo _info = Get(type);
				if (_info != null) {
					switch (type) {
						case EquipType.Body_DecoratedVFX:
							_info.userUpdate = userUpdate ?? _Default_UpdateEquipInfo_BodyDecoratedVFX;
							_info.ignoreLoadingState = true;
							break;
						default:
							_info.userUpdate = userUpdate;
							break;
					}
					return true;
				}
			}
			return false;
		}

		public bool SetEquipUserData(EquipType type, object userData, Action<EntitySkin, EquipInfo> userUpdate = null) {
			return base.SetEquipUserData((int)type, userData, userUpdate);
		}

		/// <summary>
		/// Hiding a weapon or the body also dirties its enhance effects through _DirtyAddition, so
		/// they are removed or restored along with it.
		/// </summary>
		public bool HideEquip(EquipType type, bool hide = true) {
			return base.HideEquip((int)type, hide) && _DirtyAddition(type);
		}

		/// <summary>
		/// Only records the id; the model is loaded later when Reflush reaches the Mount slot and
		/// calls _LoadMount, which also dirties the level effect through _DirtyAddition.
		/// </summary>
		public bool Mount(int mountId) {
			return SetEquipData(EquipType.Mount, mountId) && _DirtyAddition(EquipType.Mount);
		}

		/// <summary>
		/// Passengers are kept in the mount slot's userData and their models hang on mount slots,
		/// so they are destroyed before the id drops to 0 and _LoadMount dismounts.
		/// </summary>
		public bool DisMount() {
			// Getting off all passengers
			_GetOffAllPassengers();
			return SetEquipData(EquipType.Mount, 0) && _DirtyAddition(EquipType.Mount);
		}

		/// <summary>
		/// Clears userUpdate first so the vehicle callback stops creating passengers, then destroys
		/// every seated skin. The emptied VehicalInfo stays in userData. It does not check the
		/// mount id, so it also clears seats left over after an id change.
		/// </summary>
		void _GetOffAllPassengers() {
			EquipInfo _info = TryGet(EquipType.Mount);
			if (_info != null) {
				_info.userUpdate = null;
				VehicalInfo vInfo = _info.userData as VehicalInfo;
				if (vInfo != null) {
					for (int i=0; i<VehicalInfo.MaxSeatNum; ++i) {
						if (vInfo[i] != null) {
							RoleSkin skin = vInfo[i].skin;
							if (skin != null) {
								skin.Destroy();
							}
							vInfo[i] = null;
						}
					}
				}
			}
		}

		/// <summary>
		/// Reports false when the mount id is 0, even if a VehicalInfo with seats is still stored.
		/// </summary>
		public bool HasPassenger() {
			EquipInfo _info = TryGet(EquipType.Mount);
			if (_info != null && _info.id != 0) {
				VehicalInfo vInfo = _info.userData as VehicalInfo;
				if (vInfo != null) {
					return !vInfo.isEmpty;
				}
			}
			return false;
		}

		/// <summary>
		/// Scans the four seats in order and returns the first passenger whose visual.playerID
		/// matches.
		/// </summary>
		public Passenger FindPassenger(ulong id) {
			EquipInfo _info = TryGet(EquipType.Mount);
			if (_info != null && _info.id != 0) {
				VehicalInfo vInfo = _info.userData as VehicalInfo;
				if (vInfo != null) {
					for (int i=0; i<VehicalInfo.MaxSeatNum; ++i) {
						Passenger _t = vInfo[i];
						if (_t != null && _t.visual.playerID == id) {
							return _t;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Seat indexes outside 0 to 3 return null through the VehicalInfo indexer.
		/// </summary>
		public Passenger GetPassengerInfo(int seatIndex) {
			EquipInfo _info = TryGet(EquipType.Mount);
			if (_info != null && _info.id != 0) {
				VehicalInfo vInfo = _info.userData as VehicalInfo;
				if (vInfo != null) {
					return vInfo[seatIndex];
				}
			}
			return null;
		}

		public VehicalInfo GetVehicalInfo() {
			EquipInfo _info = TryGet(EquipType.Mount);
			if (_info != null && _info.id != 0) {
				return _info.userData as VehicalInfo;
			}
			return null;
		}

		/// <summary>
		/// Does not require a nonzero mount id. When the last passenger leaves, the vehicle updater
		/// is removed so it stops running each frame; an empty seat returns false.
		/// </summary>
		public bool VehicalGetOff(int seatIndex) {
			EquipInfo _info = TryGet(EquipType.Mount);
			if (_info != null) {
				VehicalInfo vInfo = _info.userData as VehicalInfo;
				if (vInfo != null && !vInfo.isEmpty && vInfo[seatIndex] != null) {
					RoleSkin skin = vInfo[seatIndex].skin;
					if (skin != null) {
						skin.Destroy();
					}
					vInfo[seatIndex] = null;

					if (vInfo.isEmpty && _info.userUpdate != null) {
						_info.userUpdate = null;
					}

					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Removes only the first seat whose player id matches. The updater is dropped once all
		/// seats are empty, even when no match was found.
		/// </summary>
		public bool VehicalGetOff(ulong id) {
			EquipInfo _info = TryGet(EquipType.Mount);
			if (_info != null) {
				VehicalInfo vInfo = _info.userData as VehicalInfo;
				if (vInfo != null && !vInfo.isEmpty) {
					bool returnValue = false;
					for (int i=0; i<VehicalInfo.MaxSeatNum; ++i) {
						Passenger _t = vInfo[i];
						if (_t != null && _t.visual.playerID == id) {
							if (_t.skin != null) {
								_t.skin.Destroy();
							}
							vInfo[i] = null;
							returnValue = true;
							break;
						}
					}

					if (vInfo.isEmpty && _info.userUpdate != null) {
						_info.userUpdate = null;
					}

					return returnValue;
				}
			}
			return false;
		}

		/// <summary>
		/// Needs a loaded mount id. VehicalInfo is created on first boarding, and if userData holds
		/// some other type the cast gives null and boarding fails. A full vehicle rejects any seat
		/// index. Only player id, career, gender, body, totem, enhance level and body fashion are
		/// copied, so passengers show no weapon, wing or mount. The skin itself is built later by
		/// __Default_UpdateEquipInfo_Vehical, which is attached only when no updater is set.
		/// </summary>
		public bool VehicalGetOn(int seatIndex, VisualEquip passengerVisual) {
			EquipInfo _info = TryGet(EquipType.Mount);
			if (_info != null && _info.id != 0) {
				VehicalInfo vInfo = null;
				if (_info.userData == null) {
					vInfo = new VehicalInfo();
					_info.userData = vInfo;
				} else {
					vInfo = _info.userData as VehicalInfo;
				}

				if (vInfo != null && !vInfo.isFull) {
					VisualEquip v = new VisualEquip();
					v.playerID = passengerVisual.playerID;
					v.career = passengerVisual.career;
					v.gender = passengerVisual.gender;
					v.breastplate = passengerVisual.breastplate;
					v.totemId = passengerVisual.totemId;
					v.enhanceLevelId = passengerVisual.enhanceLevelId;
					v.fashion_breastplate = passengerVisual.fashion_breastplate;

					Passenger p = vInfo[seatIndex];
					if (p == null) {
						p = new Passenger();
						vInfo[seatIndex] = p;
					}

					p.visual = v;

					if (_info.userUpdate == null) {
						_info.userUpdate += __Default_UpdateEquipInfo_Vehical;
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Only stores the id. Unlike AwakenDisable, it dirties no dependent slots here.
		/// </summary>
		public bool AwakenEnable(int awakenId) {
			return SetEquipData(EquipType.Awaken, awakenId);
		}

		/// <summary>
		/// Resets the slot by hand instead of going through SetEquipData. Clearing res matters
		/// because the loaders skip a path equal to e.res. The body and Polymorph come back first;
		/// a polymorph still set then takes over. Slot models come next, and effects last so they
		/// bind to the restored body.
		/// </summary>
		public bool AwakenDisable() {
			EquipInfo _info = Get(EquipType.Awaken);
			if (_info.id != 0) {
				_info.id = 0;
				_info.asyncId = 0;
				AssetLoader.CancelAsyncLoading(ref _info.asyncReqGUID);
				_info.res = string.Empty;
				Dirty(EquipType.Body);
				Dirty(EquipType.Polymorph);
				DirtyPreLast(EquipType.Offhand);
				DirtyPreLast(EquipType.Weapon);
				DirtyPreLast(EquipType.Wing);
				DirtyPreLast(EquipType.Totem);
				DirtyLast(EquipType.ShoulderR_DecoratedVFX);
				DirtyLast(EquipType.ShoulderL_DecoratedVFX);
				DirtyLast(EquipType.HandL_DecoratedVFX);
				DirtyLast(EquipType.HandR_DecoratedVFX);
				DirtyLast(EquipType.Weapon_EnhanceVFX);
				DirtyLast(EquipType.Offhand_EnhanceVFX);
				// This also refreshes the foot effect.
				DirtyLast(EquipType.Root_DecoratedVFX);
				return true;
			}
			return false;
		}

		public bool Polymorph(int morphId) {
			return SetEquipData(EquipType.Polymorph, morphId);
		}

		/// <summary>
		/// Mirror of AwakenDisable. Awaken is dirtied so an awaken that is still enabled is shown
		/// again once the polymorph ends.
		/// </summary>
		public bool DisPolymorph() {
			EquipInfo _info = Get(EquipType.Polymorph);
			if (_info.id != 0) {
				_info.id = 0;
				_info.asyncId = 0;
				AssetLoader.CancelAsyncLoading(ref _info.asyncReqGUID);
				_info.res = string.Empty;

				Dirty(EquipType.Body);
				Dirty(EquipType.Awaken);
				DirtyPreLast(EquipType.Offhand);
				DirtyPreLast(EquipType.Weapon);
				DirtyPreLast(EquipType.Wing);
				DirtyPreLast(EquipType.Totem);
				DirtyLast(EquipType.ShoulderL_DecoratedVFX);
				DirtyLast(EquipType.ShoulderR_DecoratedVFX);
				DirtyLast(EquipType.HandL_DecoratedVFX);
				DirtyLast(EquipType.HandR_DecoratedVFX);
				DirtyLast(EquipType.Weapon_EnhanceVFX);
				DirtyLast(EquipType.Offhand_EnhanceVFX);
				DirtyLast(EquipType.Root_DecoratedVFX);

				return true;
			}
			return false;
		}

		/// <summary>
		/// These overloads cast EquipType onto the base class's int-indexed API, so the enum value
		/// is the array index into the equip slots.
		/// </summary>
		public EquipInfo Get(EquipType type) {
			return Get((int)type);
		}
		
		public EquipInfo TryGet(EquipType type) {
			return TryGet((int)type);
		}

		public bool IsDirty(EquipType type) {
			return IsDirty((int)type);
		}

		protected bool DirtyLast(EquipType type) {
			return DirtyLast((int)type);
		}

		protected bool DirtyPreLast(EquipType type) {
			return DirtyPreLast((int)type);
		}

		protected bool Dirty(EquipType type) {
			return Dirty((int)type);
		}

		protected bool SetEquipData(EquipType type, int id) {
			return SetEquipData((int)type, id);
		}
		
		/// <summary>
		/// Builds a fresh extra object from the current one, replaces only fashionId, and reapplies
		/// it with the slot's current id. Because change detection compares fashionId alone,
		/// setting the same fashion again does not mark the slot dirty.
		/// </summary>
		public bool SetFashionId(EquipType type, int id) {
			EquipInfo _info = Get(type);
			if (_info != null) {
				RoleSkin.EquipExtraData _d = new RoleSkin.EquipExtraData((object)_info.extraData);
				_d.fashionId = id;
				return SetEquipDataWithExtra(type, _info.id, _d) && _DirtyAddition(type);
			}
			return false;
		}

		/// <summary>
		/// Returns 0 when the slot has no extra data or holds some other extra type, such as the
		/// MountVisualInfo on the mount slot.
		/// </summary>
		public int GetFashionId(EquipType type) {
			EquipInfo _info = Get(type);
			if (_info == null || _info.extraData == null) {
				return 0;
			}
			RoleSkin.EquipExtraData _d = _info.extraData as RoleSkin.EquipExtraData;
			if (_d == null) {
				return 0;
			}
			return _d.fashionId;
		}

		/// <summary>
		/// Show is left out of EquipExtraData equality, so SetEquipDataWithExtra would not see this
		/// change. The flag is written onto the stored object directly, and Dirty forces the reload
		/// that makes _GetModelName choose between the fashion and the equipment model.
		/// </summary>
		public bool SetFashionShow(EquipType type, bool show) {
			EquipInfo _info = Get(type);
			if (_info == null || _info.extraData == null) {
				return false;
			}
			RoleSkin.EquipExtraData _d = _info.extraData as RoleSkin.EquipExtraData;
			_d.Show = show;
			Dirty(type);
			return SetEquipDataWithExtra(type, _info.id, _d) && _DirtyAddition(type);
		}

		/// <summary>
		/// All six slots are attempted even when one fails, and the result is true only when every
		/// one of the six calls returns true.
		/// </summary>
		public bool SetEnhanceLevel(int level) {
			int successCount = 0;
			if (SetEquipData((int)EquipType.ShoulderL_DecoratedVFX, level)) {
				successCount += 1;
			}
			if (SetEquipData((int)EquipType.ShoulderR_DecoratedVFX, level)) {
				successCount += 1;
			}
			if (SetEquipData((int)EquipType.HandL_DecoratedVFX, level)) {
				successCount += 1;
			}
			if (SetEquipData((int)EquipType.HandR_DecoratedVFX, level)) {
				successCount += 1;
			}
			if (SetEquipData((int)EquipType.Weapon_EnhanceVFX, level)) {
				successCount += 1;
			}
			if (SetEquipData((int)EquipType.Offhand_EnhanceVFX, level)) {
				successCount += 1;
			}
			return successCount == 6;
		}

		/// <summary>
		/// A fashion model hides the enhancement glow of the piece it covers. Shoulder and hand
		/// effects follow the body fashion, the weapon effect the weapon fashion, and the offhand
		/// effect the offhand fashion. For example, at level 5 with body fashionId 3, the shoulder
		/// slots return 0 while Weapon_EnhanceVFX still returns 5 if the weapon has no fashion. Any
		/// other type returns 0.
		/// </summary>
		public int GetEquipEnhanceLevel(EquipInfo e) {
			EquipType _t = (EquipType)e.type;
			if (_t == EquipType.ShoulderL_DecoratedVFX ||
			    _t == EquipType.ShoulderR_DecoratedVFX ||
			    _t == EquipType.HandL_DecoratedVFX ||
			    _t == EquipType.HandR_DecoratedVFX) {
				RoleSkin.EquipExtraData _body_d = Get(EquipType.Body).extraData as RoleSkin.EquipExtraData;
				if (_body_d != null && _body_d.fashionId != 0) {
					return 0;
				}
				return e.id;
			} else if (_t == EquipType.Weapon_EnhanceVFX) {
				RoleSkin.EquipExtraData _weapon_d = Get(EquipType.Weapon).extraData as RoleSkin.EquipExtraData;
				if (_weapon_d != null && _weapon_d.fashionId != 0) {
					return 0;
				}
				return e.id;
			} else if (_t == EquipType.Offhand_EnhanceVFX) {
				RoleSkin.EquipExtraData _offhand_d = Get(EquipType.Offhand).extraData as RoleSkin.EquipExtraData;
				if (_offhand_d != null && _offhand_d.fashionId != 0) {
					return 0;
				}
				return e.id;
			}
			return 0;
		}

		/// <summary>
		/// The slot must already hold an EquipExtraData, as set up by the constructor. A change is
		/// any id difference or any fashionId difference, and a null extra always counts as a
		/// change. On change, the pending load is cancelled and a new syncId is taken (generated
		/// when 0). res is cleared for id 0 so a later load of the same path is not skipped. The
		/// dirty count is raised and the plugin notified. Returns true whenever the slot exists,
		/// changed or not.
		/// </summary>
		protected bool SetEquipDataWithExtra(EquipType type, int id, EquipExtraData extra = null, uint syncId = 0u) {
			EquipInfo _info = Get(type);
			if (_info != null) {
				EquipExtraData extraData = (EquipExtraData)_info.extraData;
				if (_info.id != id || !extraData.VisualEqual(extra)) {
					_info.id = id;
					_info.syncId = syncId == 0u ? GenSyncId() : syncId;
					_info.asyncId = 0;
					AssetLoader.CancelAsyncLoading(ref _info.asyncReqGUID);
					if (id == 0) {
						_info.res = string.Empty;
					}
					_info.dirty += 1;
					
					extraData.CopyValueFrom(extra);

					if (m_plugin != null) {
						m_plugin.OnEquipChanged(_info);
					}
				} else if (extra != null) {
					EquipExtraData _curData = (EquipExtraData)extra;
					if (!extraData.Equals(_curData)) {
						extraData.CopyValueFrom(_curData);

						if (m_plugin != null) {
							m_plugin.OnEquipChanged(_info);
						}
					}
				}
				return true;
			}
			return false;
		}

		// ========================

		protected bool _DisMount(EquipInfoData info) {
			// Dismounting is RideMount with no new mount; an exception is logged and reported as
			// false so the caller's dirty bookkeeping still completes.
			try {
				return RideMount(info, null);
			} catch (System.Exception e) {
				UnityEngine.Debug.LogException(e);
			}
			return false;
		}

		/// <summary>
		/// Shadow and collider are looked up on the root, which is the mount while riding, and the
		/// dispatcher, VFX, SFX and owner animation on the owner. Each component found sets a bit
		/// in m_modelComponentMask, which PostResetComponent later uses to recreate it on a new
		/// root. The owner animation is set to AlwaysAnimate so it keeps running when off screen.
		/// </summary>
		protected override void SetupComponents() {
			Transform root = m_mount ?? m_owner;

			m_mountModelInfoCache = null;
			if (m_mount != null) {
				m_mountModelInfoCache = CachedMonoBehaviour.GetComponent<ModelInfoCache>(m_mount);
			}

			m_ownerModelInfoCache = null;
			if (m_owner != null) {
				m_ownerModelInfoCache = CachedMonoBehaviour.GetComponent<ModelInfoCache>(m_owner);
			}

			// ShadowCaster
			m_shadow = CachedMonoBehaviour.GetComponent<ShadowCaster>(root);
			if (m_shadow != null) {
				m_shadow.SetOwner(GetRootModelInfoCache(), m_shadowQuality, lod == ModelLODLevel.Simple);
				m_shadow.fsLayerMask = LayerUtils.TerrainPath_Mask;
				m_modelComponentMask |= ModelComponent.Shadow;
			}

			// Collider
			m_collider = root.GetComponent<CharacterController>();
			if (m_collider != null) {
				m_collider.enabled = m_colliderEnable;
				m_modelComponentMask |= ModelComponent.Collider;
			}
			
			// EventDispatcher
			m_animEventDispatcher = CachedMonoBehaviour.GetComponent<AnimEventDispatcher>(m_owner);
			if (m_animEventDispatcher != null) {
				m_animEventDispatcher.target = null;
				m_modelComponentMask |= ModelComponent.AnimEvt;
			}

			// VFXPlayer
			m_vfxPlayer = m_owner.GetComponent<VFXPlayer>();
			if (m_vfxPlayer != null) {
				m_modelComponentMask |= ModelComponent.VFX;
			}

			// SFXPlayer
			m_sfxPlayer = CachedMonoBehaviour.GetComponent<SFXPlayer>(m_owner);
			if (m_sfxPlayer != null) {
				m_modelComponentMask |= ModelComponent.SFX;
			}

			// AnimationPlayer
			Animation _ownerAnimation = m_owner.GetComponentInChildren_IgnoreActiveStatus<Animation>();
			if (_ownerAnimation != null) {
				_ownerAnimation.cullingType = AnimationCullingType.AlwaysAnimate;
				m_ownerAnimPlayer = new AnimationPlayer();
				m_ownerAnimPlayer.Initialize(_ownerAnimation);
			}

			m_mountAnimPlayer = null;
			if (m_mount) {
				Animation _mountAnim = m_mount.GetComponentInChildren_IgnoreActiveStatus<Animation>();
				if (_mountAnim != null) {
					m_mountAnimPlayer = new AnimationPlayer();
					m_mountAnimPlayer.Initialize(_mountAnim);
				}
			}

			m_wingAnimPlayer = null;
			if (m_wing) {
				Animation _wingAnim = m_wing.GetComponentInChildren_IgnoreActiveStatus<Animation>();
				if (_wingAnim != null) {
					m_wingAnimPlayer = new AnimationPlayer();
					m_wingAnimPlayer.Initialize(_wingAnim);
				}
			}
		}
		/// <summary>
		/// Runs after the root has changed. It reattaches caches and uses m_modelComponentMask to
		/// add missing shadow, collider, dispatcher and VFX components on the new root, or to
		/// remove a shadow that is not in the mask. While riding, the owner's own shadow is
		/// destroyed and its collider disabled so only the mount's are active. A newly added
		/// CharacterController gets stepOffset 0.
		/// </summary>
		protected override void PostResetComponent() {
			Transform root = m_mount ?? m_owner;

			m_mountModelInfoCache = null;
			if (m_mount != null) {
				m_mountModelInfoCache = CachedMonoBehaviour.GetComponent<ModelInfoCache>(m_mount);
			}

			m_wingModelInfoCache = null;
			if (m_wing != null) {
				m_wingModelInfoCache = CachedMonoBehaviour.GetComponent<ModelInfoCache>(m_wing);
			}

			m_ownerModelInfoCache = null;
			if (m_owner != null) {
				m_ownerModelInfoCache = CachedMonoBehaviour.GetComponent<ModelInfoCache>(m_owner);
			}

			if ((m_modelComponentMask & ModelComponent.Shadow) != 0) {
				m_shadow = CachedMonoBehaviour.RequireComponent<ShadowCaster>(root.gameObject);
			} else {
				m_shadow = CachedMonoBehaviour.GetComponent<ShadowCaster>(root);
				if (m_shadow != null) {
					GameObject.DestroyImmediate(m_shadow);
					m_shadow = null;
				}
			}

			// using old shadow
			if (m_mount != null) {
				ShadowCaster _tmpShadow = CachedMonoBehaviour.GetComponent<ShadowCaster>(m_owner);
				if (_tmpShadow != null) {
					GameObject.DestroyImmediate(_tmpShadow);
					_tmpShadow = null;
				}
			}

			if (m_shadow != null) {
				m_shadow.SetOwner(GetRootModelInfoCache(), m_shadowQuality, lod == ModelLODLevel.Simple);
				m_shadow.fsLayerMask = LayerUtils.TerrainPath_Mask;
			}

			m_collider = null;
			if ((m_modelComponentMask & ModelComponent.Collider) != 0) {
				bool _isNewAdd = false;
				m_collider = Common.UnityUtils.RequireComponent<CharacterController>(root.gameObject, ref _isNewAdd);
				if (_isNewAdd) {
					m_collider.stepOffset = 0.0f;
				}
				m_collider.enabled = m_colliderEnable;
			} else {
				m_collider = null;
			}
			// using old collider
			if (m_mount != null) {
				CharacterController _tmpColl = m_owner.GetComponent<CharacterController>();
				if (_tmpColl != null) {
					_tmpColl.enabled = false;
				}
			}

			m_animEventDispatcher = null;
			if ((m_modelComponentMask & ModelComponent.AnimEvt) != 0) {
				m_animEventDispatcher = CachedMonoBehaviour.RequireComponent<AnimEventDispatcher>(m_owner.gameObject);
				m_animEventDispatcher.target = null;
			}

			if (m_vfxPlayer != null) {
				m_vfxPlayer.StopAllBinded();
				m_vfxPlayer = null;
			}
			if ((m_modelComponentMask & ModelComponent.VFX) != 0) {
				m_vfxPlayer = Common.UnityUtils.RequireComponent<VFXPlayer>(root.gameObject);
				m_vfxPlayer.Rebind();
			}
		}

		/// <summary>
		/// Carries the current clip, its paused state and tag over to an animation player built for
		/// the incoming model, so a model swap does not restart the pose. The fallback name passed
		/// is "idle", or the mount's idleAnim when a MountVisualInfo is present. Nothing changes
		/// unless both the new and old players exist. The VFX player is dropped so
		/// PostResetComponent binds a new one.
		/// </summary>
		protected override void PreResetComponent(Transform newModel) {
			// keep animPlayer control owner model
			AnimationPlayer _tmp = EntitySkin.CreateAnimPlayer(newModel);
			if (_tmp != null && m_ownerAnimPlayer != null) {
				try {
					EquipInfo _mountInfo = Get(EquipType.Mount);
					RoleSkin.MountVisualInfo _mountExtra = _mountInfo == null ? null : _mountInfo.extraData as RoleSkin.MountVisualInfo;

					bool _paused = false;
					int _tag;
					AnimationState _state = m_ownerAnimPlayer.GetCurrentPlayingAnimationState(out _paused, out _tag);

					if (_tmp != null) {
						if (_mountExtra == null) {
							_tmp.PlayFrom(_state, _paused, _tag, "idle");
						} else {
							_tmp.PlayFrom(_state, _paused, _tag, _mountExtra.idleAnim);
						}
					}

					m_ownerAnimPlayer = _tmp;

					if (m_vfxPlayer != null) {
						m_vfxPlayer.StopAllBinded();
						m_vfxPlayer = null;
					}
				} catch (System.Exception e) {
					UnityEngine.Debug.LogException(e);
				}
			}
		}

		/// <summary>
		/// The mount's cache comes first, so shadows and the vehicle callback use the mount's slots
		/// and renderers while riding.
		/// </summary>
		public override ModelInfoCache GetRootModelInfoCache() {
			return m_mountModelInfoCache ?? m_ownerModelInfoCache;
		}
		/// <summary>
		/// Collects only the root model's material caches; the list capacity is 1 when a cache
		/// exists and 0 otherwise.
		/// </summary>
		public override List<BaseMaterialsCache> GetMaterialsCache() {
			ModelInfoCache _m = m_mountModelInfoCache ?? m_ownerModelInfoCache;
			List<BaseMaterialsCache> cache = new List<BaseMaterialsCache>(_m != null ? 1 : 0);
			if (_m != null) {
				_m.FillSubsTo(ref cache);
			}
			return cache;
		}

		/// <summary>
		/// Moving means the current clip is named "run"; the mount's player is checked while
		/// riding, because the rider plays a different clip then.
		/// </summary>
		protected bool IsAnimMoving() {
			if (mount != null && m_mountAnimPlayer != null) {
				return m_mountAnimPlayer.GetCurrentPlayingAnimation() == "run";
			}
			return m_ownerAnimPlayer != null && m_ownerAnimPlayer.GetCurrentPlayingAnimation() == "run";
		}

		/// <summary>
		/// Called after a wing or totem model is attached, with a null transform when nothing
		/// loaded. A new wing plays "run" when the character is running and the wing has that clip,
		/// and "idle" otherwise. The finally block stores the player even if Play throws. Weapon
		/// and offhand have no case here.
		/// </summary>
		protected void RefleshAnimation(EquipType type, EquipInfoData info, Transform newTrs) {
			// 处理动画控制器

			if (type == EquipType.Wing) {
				if (newTrs != null) {
					m_wing = newTrs;

					AnimationPlayer _wingAnimPlayer = EntitySkin.CreateAnimPlayer(newTrs);
					if (_wingAnimPlayer == null) {
						LogFile.Instance.Log(newTrs.GetHierarchyPath());
					}
					if (_wingAnimPlayer != null) {
						try {
							_wingAnimPlayer.cullingType = AnimationCullingType.BasedOnRenderers;
							if (IsAnimMoving() && _wingAnimPlayer.CheckAnimation("run")) {
								_wingAnimPlayer.Play("run", WrapMode.Loop, 0.0f, 1.0f, false, 0.0f, 0);
							} else {
								_wingAnimPlayer.Play("idle", WrapMode.Loop, 0.0f, 1.0f, false, 0.0f, 0);
							}
						} finally {
							m_wingAnimPlayer = _wingAnimPlayer;
						}
					}
				} else {
					m_wing = null;
					m_wingAnimPlayer = null;
				}
			} else if (type == EquipType.Totem) {
				if (newTrs != null) {
					m_totemAnimPlayer = EntitySkin.CreateAnimPlayer(newTrs);
					if (m_totemAnimPlayer == null) {
						LogFile.Instance.Log(newTrs.GetHierarchyPath());
					}
					if (m_totemAnimPlayer != null) {
						m_totemAnimPlayer.Play("idle", WrapMode.Loop, 0.0f, 1.0f, false, 0.0f, 0);
					}
				} else {
					m_totemAnimPlayer = null;
				}
			}
		}

		/// <summary>
		/// Filled by _GetVFXName with the hook's effect name and the career number, so the name
		/// "abc" with career 2 gives "abc_2".
		/// </summary>
		public const string EnhanceVFX_ResFormat = "{0}_{1}";

		// 单个骑乘处理
		protected bool RideMount(EquipInfoData info, Transform newMount) {
			// Unmount
			Transform _unmountObj = null;

			// extra can be null when the mount slot has no MountVisualInfo yet; the new mount is
			// attached only when extra and its slot are both found.
			MountVisualInfo extra = info.extraData as MountVisualInfo;

			// The current root's parent and active state are recorded before anything moves, and
			// restored on whichever transform ends up as root.
			Transform _testGetMountRoot = m_mount ?? m_owner;
			Transform originalParent = _testGetMountRoot.parent;

			bool _info_mount_is_null = newMount == null;
			bool _info_result_has_prev_mount = false;
			bool _originalActive = _testGetMountRoot.gameObject.activeSelf;
			bool _anim_moving_when_begin = IsAnimMoving();

			// On leaving the old mount, the owner takes over the mount's position, rotation and
			// scale so the rider stays where the mount was. Its scale is then set to 1 to drop the
			// compensation applied when mounting. The old mount is kept in _unmountObj and
			// unloaded further down.
			if (m_mount != null) {
				_info_result_has_prev_mount = true;
				m_owner.parent = null;
				Common.UnityUtils.CopyTransformSRT(m_mount, m_owner);

				if (m_vfxPlayer != null && m_vfxPlayer.transform == m_mount) {
					m_vfxPlayer.StopAllBinded();
				}

				_unmountObj = m_mount;
				m_mount = null;
				m_owner.localScale = Vector3.one;
			}

			// 新增骑乘
			if (newMount != null) {
				// The flag is set before the slot lookup, so a failed lookup still runs the
				// reparenting and component reset below.
				_info_result_has_prev_mount = true;

				int _layer = m_owner.gameObject.layer;
				Common.UnityUtils.SetLayerRecursively(newMount, _layer);	// 让新增坐骑的layer与角色相同
				Common.UnityUtils.Reset(newMount);
				
				if (extra != null) {
					Transform _originLocalWithSlotName = SlotTool.GetSlotTransform(newMount, extra.slotName, null, true);
					if (_originLocalWithSlotName != null) {
						// 先复制原型件的SRT
						Common.UnityUtils.CopyTransformSRT(m_mount ?? m_owner, newMount);
						// 缩放比
						newMount.localScale = newMount.localScale * extra.scale;

						// 修改主人的挂点
						m_owner.parent = _originLocalWithSlotName;

						m_mount = newMount;
						// After this reset the owner inherits the slot's world scale. The inverse
						// below cancels it. For example, a mount scaled by extra.scale 2 gives the
						// owner a lossy scale of 2, so its local scale becomes 0.5 and the rider
						// keeps world scale 1. A zero axis keeps 1 to avoid dividing by zero.
						Common.UnityUtils.Reset(m_owner);

						#region
						// 到目前为止人物的SRT是继承自坐骑的挂点, 将继承的lossy缩放比转化为主人的localscale缩放比,这样就不受坐骑缩放比的影响了
						Vector3 _lossyScale = m_owner.lossyScale;
						float _localScale_X = (_lossyScale.x == 0.0f) ? 1.0f : (1.0f / _lossyScale.x);
						float _localScale_Y = (_lossyScale.y == 0.0f) ? 1.0f : (1.0f / _lossyScale.y);
						float _localScale_Z = (_lossyScale.z == 0.0f) ? 1.0f : (1.0f / _lossyScale.z);
						m_owner.localScale = new Vector3(_localScale_X, _localScale_Y, _localScale_Z);
						#endregion

						// 处理动画控制器

						AnimationPlayer _mountAnimPlayer = EntitySkin.CreateAnimPlayer(newMount);
						// The new mount player inherits the old player's speed settings and starts
						// in step with the rider. It runs with the rider's moveAnim if the
						// character was running when this call began, and idles with idleAnim
						// otherwise.
						if (_mountAnimPlayer != null) {
							try {
								_mountAnimPlayer.cullingType = AnimationCullingType.BasedOnRenderers;
								if (m_mountAnimPlayer != null) {
									_mountAnimPlayer.CopySpeedInfo(m_mountAnimPlayer);
								}
								// 是否当前角色再移动
								if (_anim_moving_when_begin) {
									_mountAnimPlayer.Play("run", WrapMode.Loop, 0.1f, 1.0f, false, 0.0f, 0);
									if (m_ownerAnimPlayer != null) {
										m_ownerAnimPlayer.Play(extra.moveAnim, WrapMode.Loop, 0.0f, 1.0f, false, 0.0f, 0);
									}
								} else {
									_mountAnimPlayer.Play("idle", WrapMode.Loop, 0.0f, 1.0f, false, 0.0f, 2);
									if (m_ownerAnimPlayer != null) {
										m_ownerAnimPlayer.Play(extra.idleAnim, WrapMode.Loop, 0.0f, 1.0f, false, 0.0f, 2);
									}
								}
							} finally {
								m_mountAnimPlayer = _mountAnimPlayer;
							}
						}
					}
				}
			} else {
				// With no new mount, no mount clips remain to drive, so the player is cleared and
				// rootAnimPlayer falls back to the owner's.
				m_mountAnimPlayer = null;
			}

			if (_info_result_has_prev_mount) {
				// The old mount is unloaded in finally so it is released even if restoring the
				// owner's walk or idle clip throws.
				if (_unmountObj != null) {
					try {
						// 端点则回原来行走状态
						if (_info_mount_is_null && m_ownerAnimPlayer != null) {
							if (_anim_moving_when_begin) {
								m_ownerAnimPlayer.Play("run", WrapMode.Loop, 0.0f, 1.0f, false, 0.0f, 0);
							} else {
								m_ownerAnimPlayer.Play("idle", WrapMode.Loop, 0.0f, 1.0f, false, 0.0f, 2);
							}
						}
					} finally {
						PrefabLoader.Unload(ref _unmountObj);
					}
				}

				// Put on of the mount
				Transform _accessLevel0 = m_mount ?? m_owner;

				// The owner is forced active because it may have been a child of an inactive
				// mount. The new root then takes the original parent and the recorded active
				// state.
				m_owner.gameObject.SetActive(true);
				_accessLevel0.parent = originalParent;
				_accessLevel0.gameObject.SetActive(_originalActive);

				// The root has changed, so shadow, collider and VFX are moved onto it before the
				// visuals are refreshed and the plugin told.
				PostResetComponent();
				RefleshEquipVisuals();

				if (m_plugin != null) {
					m_plugin.OnEquipVisualChanged(info);
				}
			}

			return true;
		}

		/// <summary>
		/// While riding, maps a requested clip to a rider clip and a mount clip. "run" or "move"
		/// gives mount "run" and the rider's moveAnim. "idle" gives mount "idle" and the idleAnim.
		/// An empty or missing name falls back to "mountidle1" for both cases. Any other name
		/// returns an empty rider clip with mount "idle". Unmounted, the name is returned unchanged
		/// and mountAnim is empty.
		/// </summary>
		public string FixAnimationName(string name, out string mountAnim) {
			if (m_mount != null) {
				mountAnim = "idle";
				// 更换的动作名和骑乘动作不同
				string _animIfRider = Default_MountedOwnerIdleAnim;
				MountVisualInfo _vInfo = Get(EquipType.Mount).extraData as MountVisualInfo;

				if (name == "run" || name == "move") {
					mountAnim = "run";
					if (_vInfo != null && !string.IsNullOrEmpty(_vInfo.moveAnim)) {
						_animIfRider = _vInfo.moveAnim;
					}
				} else if (name == "idle") {
					mountAnim = "idle";
					if (_vInfo != null && !string.IsNullOrEmpty(_vInfo.idleAnim)) {
						_animIfRider = _vInfo.idleAnim;
					}
				} else {
					return string.Empty;
				}

				return _animIfRider;
			}

			mountAnim = string.Empty;
			return name;
		}

		/// <summary>
		/// Samples every player that exists, so the owner, mount, wing and totem poses are
		/// evaluated in the same call.
		/// </summary>
		public override void SampleAnimation() {
			if (m_ownerAnimPlayer != null) {
				m_ownerAnimPlayer.Sample();
			}
			if (m_mountAnimPlayer != null) {
				m_mountAnimPlayer.Sample();
			}
			if (m_wingAnimPlayer != null) {
				m_wingAnimPlayer.Sample();
			}
			if (m_totemAnimPlayer != null) {
				m_totemAnimPlayer.Sample();
			}
		}

		/// <summary>
		/// The wing always plays the requested name. While riding, both owner and mount players are
		/// used without a null check, and the &amp;&amp; stops before the mount plays if the
		/// owner's Play returns false.
		/// </summary>
		public bool PlayAnimation(string name, bool loop) {
			WrapMode _wrapMode = loop ? WrapMode.Loop : WrapMode.Once;
			
			if (m_wing != null && m_wingAnimPlayer != null) {
				m_wingAnimPlayer.Play(name, _wrapMode, 0.1f, 1.0f, false, 0.0f, 0);
			}
			if (m_mount != null) {
				string mountAnim;
				string ownerAnim = FixAnimationName(name, out mountAnim);
				return m_ownerAnimPlayer.Play(ownerAnim, _wrapMode, 0.1f, 1.0f, false, 0.0f, 0) && m_mountAnimPlayer.Play(mountAnim, _wrapMode, 0.1f, 1.0f, false, 0.0f, 0);
			} else if (m_ownerAnimPlayer != null) {
				return m_ownerAnimPlayer.Play(name, _wrapMode, 0.1f, 1.0f, false, 0.0f, 0);
			}
			return false;
		}

		/// <summary>
		/// The &amp;= operator evaluates both sides, so the owner plays even when the mount's Play
		/// fails. With neither player present the result is true.
		/// </summary>
		public override bool Play(string anim, WrapMode wrapMode = WrapMode.Default, float crossFadeTime = -1, float speed = 1.0f, bool fixedSpeed = false, float normalizedTime = 0.0f, int tags = 0) {
			bool returnValue = true;
			string mountAnim;
			string ownerAnim = FixAnimationName(anim, out mountAnim);

			if (m_mountAnimPlayer != null) {
				returnValue &= m_mountAnimPlayer.Play(mountAnim, wrapMode, crossFadeTime, speed, fixedSpeed, normalizedTime, tags);
			}
			if (m_ownerAnimPlayer != null) {
				returnValue &= m_ownerAnimPlayer.Play(ownerAnim, wrapMode, crossFadeTime, speed, fixedSpeed, normalizedTime, tags);
			}

			return returnValue;
		}

		/// <summary>
		/// Body effects are attached to the outgoing owner model, so they are cleared before the
		/// base class replaces it.
		/// </summary>
		protected override bool DoModelSwitch(EquipInfoData info, Transform newModel) {
			EquipTool.ClearBodyModelVFX(m_owner, m_ownerModelInfoCache);
			return base.DoModelSwitch(info, newModel);
		}
		
		/// <summary>
		/// All players are frozen or released, but the result reflects only the owner's player and
		/// is false when that player is missing.
		/// </summary>
		public override bool Freeze(bool enable) {
			if (m_mountAnimPlayer != null) {
				m_mountAnimPlayer.Freeze(enable);
			}
			if (m_wingAnimPlayer != null) {
				m_wingAnimPlayer.Freeze(enable);
			}
			if (m_totemAnimPlayer != null) {
				m_totemAnimPlayer.Freeze(enable);
			}
			return m_ownerAnimPlayer != null && m_ownerAnimPlayer.Freeze(enable);
		}

		// 幻化
		protected void _LoadMorphBody(EquipInfo e, string path) {
			// Shared by Polymorph and Awaken, whose single model replaces the whole body. A path
			// equal to e.res means that model is already shown. In the callback, only the request
			// whose captured _asyncId is still current attaches its model; any other result is
			// unloaded. The finally block consumes one dirty count even on early return.
			if (e.dirty > 0) {
				try {
					if (e.id != 0 && !string.IsNullOrEmpty(path)) {
						if (GetModelRealPathToLoad(path, m_enablePlaceholder, GetEquipModelLOD(e)) == e.res) {
							return;
						}
						uint _asyncId = GenAsyncId();
						e.asyncId = _asyncId;
						ResHolder rh = LoadModelAsync(path, m_enablePlaceholder, GetEquipModelLOD(e),
							(ResHolder rh_0) => {
								if (e.asyncId == _asyncId) {
									e.asyncId = 0;
									e.asyncReqGUID = 0u;
									EquipInfo _weaponInfo = Get(EquipType.Weapon);
									EquipInfo _offhandInfo = Get(EquipType.Offhand);
									EquipInfo _weaponVFXInfo = Get(EquipType.Weapon_EnhanceVFX);
									EquipInfo _offhandVFXInfo = Get(EquipType.Offhand_EnhanceVFX);
									// Clearing res on the weapon, offhand, wing and the VFX forces
									// them to reload later against the new body, since the unload
									// below removes their models from the old one.
									_weaponInfo.asyncId = 0;
									// Clearing res keeps the next load of these slots from being
									// skipped as already shown, and UnloadAllSlotItem(false)
									// strips their models while keeping their ids for that reload.
									_weaponInfo.res = string.Empty;
									_offhandInfo.asyncId = 0;
									_offhandInfo.res = string.Empty;
									_weaponVFXInfo.asyncId = 0;
									_weaponVFXInfo.res = string.Empty;
									_offhandVFXInfo.asyncId = 0;
									_offhandVFXInfo.res = string.Empty;
									EquipInfo _wingInfo = Get(EquipType.Wing);
									_wingInfo.asyncId = 0;
									_wingInfo.res = string.Empty;
									UnloadAllSlotItem(false);
									Transform newRoot = (Transform)rh_0;
									if (newRoot != null) {
										// res and lod are recorded before the null check, so a
										// failed instantiate still marks this path as loaded.
										e.res = rh_0.prefabPath;
										e.lod = rh_0.lod;
										try {
											DoModelSwitch(e, newRoot);
										} catch (System.Exception ex) {
											UnityEngine.Debug.LogException(ex);
										}
									}
								} else {
									PrefabLoader.Unload(ref rh_0);
								}
							}, m_assetUsageScopeMask);
						// The previous request is cancelled only after the new one has started,
						// then its GUID replaces the old one so a later cancel targets the right
						// request.
						AssetLoader.CancelAsyncLoading(ref e.asyncReqGUID);
						e.asyncReqGUID = rh.asyncGUID;
					}
				} finally {
					e.dirty--;
				}
			}
		}

		protected void _LoadPolymorph(EquipInfo e) {
			_LoadMorphBody(e, GetPolymorphModelPath(e.id));
		}

		protected void _LoadAwaken(EquipInfo e) {
			_LoadMorphBody(e, GetAwakeModelPath(e.id));
		}

		protected void _LoadBody(EquipInfo e) {
			if (e.dirty > 0) {
				try {
					// While awaken or polymorph is active the body is not loaded, because their
					// model stands in for it; the dirty count is still consumed.
					if (Get(EquipType.Awaken).id == 0 && Get(EquipType.Polymorph).id == 0) {
						// The fashion model is used when shown, otherwise the equipment model, and
						// the career and gender default body covers an empty result.
						string _bodyModel = _GetModelName(e, gender, FashionType.Clothes);
						if (string.IsNullOrEmpty(_bodyModel)) {
							_bodyModel = ModelPathMan.GetPlayerDefaultBodyModelName(m_career, gender);
						}
						string path = EquipTool.MakeResourcePath(_bodyModel);
						if (GetModelRealPathToLoad(path, m_enablePlaceholder, GetEquipModelLOD(e)) == e.res) {
							return;
						}
						if (!string.IsNullOrEmpty(_bodyModel)) {
							uint _asyncId = GenAsyncId();
							e.asyncId = _asyncId;
							ResHolder rh = LoadModelAsync(path, m_enablePlaceholder, GetEquipModelLOD(e),
								(ResHolder rh_0) => {
									if (e.asyncId == _asyncId) {
										e.asyncId = 0;
										e.asyncReqGUID = 0u;
										e.res = rh_0.prefabPath;
										e.lod = rh_0.lod;
										Transform newRoot = (Transform)rh_0;
										if (newRoot != null) {

											// Weapon, offhand, wing and totem models are taken off
											// the old owner and put on the new body, in that order
											// at indexes 0 to 3, so they need no reload. The wing
											// scale is fetched again because AddWeapon applies it
											// anew.
											using (GlobalBuffer<Transform> cachedTrs = GlobalBuffer<Transform>.Get()) {
												var _cachedList = EquipTool.CacheWeaponModels(m_owner, m_career, cachedTrs);
												if (_cachedList.Count > 0 && _cachedList[0] != null) {
													EquipTool.AddWeapon(newRoot, _cachedList[0], EquipType.Weapon, SlotTool.Slot.Weapon, m_career);
												}
												if (_cachedList.Count > 1 && _cachedList[1] != null) {
													EquipTool.AddWeapon(newRoot, _cachedList[1], EquipType.Offhand, SlotTool.Slot.Offhand, m_career);
												}
												if (_cachedList.Count > 2 && _cachedList[2] != null) {
													float _wingScale = 1.0f;
													EquipInfo _wingEquipInfo = Get(EquipType.Wing);
													if (_wingEquipInfo != null && GetWingScaleByModelCfgIdFunc != null) {
														_wingScale = GetWingScaleByModelCfgIdFunc(_wingEquipInfo.id);
													}
													EquipTool.AddWeapon(newRoot, _cachedList[2], EquipType.Wing, SlotTool.Slot.Pet, m_career, _wingScale);
												}
												if (_cachedList.Count > 3 && _cachedList[3] != null) {
													float _modelScale = 1.0f;
													EquipInfo _totemEquipInfo = Get(EquipType.Totem);
													if (_totemEquipInfo != null) {
														_GetTotemPath(_totemEquipInfo.id, out _modelScale);
													}
													EquipTool.AddWeapon(newRoot, _cachedList[3], EquipType.Totem, SlotTool.Slot.Pet, m_career, _modelScale);
												}
											}

											try {
												DoModelSwitch(e, newRoot);
											} catch (System.Exception ex) {
												LogFile.Instance.LogException(ex);
											}
										}
									} else {
										PrefabLoader.Unload(ref rh_0);
									}
								}, m_assetUsageScopeMask);
							AssetLoader.CancelAsyncLoading(ref e.asyncReqGUID);
							e.asyncReqGUID = rh.asyncGUID;
						}
					}
				} finally {
					e.dirty -= 1;
				}
			}
		}

		protected void _LoadWeapon(EquipInfo e, EquipType type, SlotTool.Slot slot) {
			if (e.dirty > 0) {
				try {
					// Any pending weapon load is cancelled before the awaken and polymorph check,
					// so a weapon requested during a body swap never attaches to the swap model.
					e.asyncId = 0u;
					AssetLoader.CancelAsyncLoading(ref e.asyncReqGUID);
					if (Get(EquipType.Awaken).id == 0 && Get(EquipType.Polymorph).id == 0) {
						string _weaponModel = _GetModelName(e, m_gender, FashionType.Weapon);
						// An empty model name leaves path null, which makes _LoadWeaponCommon only
						// unload the slot.
						string path = null;
						if (!string.IsNullOrEmpty(_weaponModel)) {
							path = EquipTool.MakeResourcePath(_weaponModel);
							if (GetModelRealPathToLoad(path, m_enablePlaceholder, GetEquipModelLOD(e)) == e.res) {
								return;
							}
						}
						_LoadWeaponCommon(e, type, slot, path);
					}
				} finally {
					e.dirty -= 1;
				}
			}
		}

		protected void _LoadWing(EquipInfo e, EquipType type, SlotTool.Slot slot) {
			// While the body is still loading, e.dirty is not decremented, so the wing stays dirty
			// and is handled on a later pass once the new body exists.
			if (Get(EquipType.Body).asyncId != 0u) {
				return;
			}

			if (e.dirty > 0) {
				try {
					e.asyncId = 0u;
					AssetLoader.CancelAsyncLoading(ref e.asyncReqGUID);
					if (Get(EquipType.Awaken).id == 0 && Get(EquipType.Polymorph).id == 0) {
						EquipExtraData _extra = e.extraData as EquipExtraData;
						int _modelId = e.id;
						// A wing fashion replaces the equipment id for both the path and the scale
						// lookup.
						if (_extra != null && _extra.fashionId != 0) {
							_modelId = _extra.fashionId;
						}

						string _wingModel = string.Empty;
						if (GetWingResourcePathFun != null) {
							_wingModel = GetWingResourcePathFun(_modelId);
						}

						float _wingScale = 1.0f;
						if (GetWingScaleByModelCfgIdFunc != null) {
							_wingScale = GetWingScaleByModelCfgIdFunc(_modelId);
						}

						if (!string.IsNullOrEmpty(_wingModel)) {
							_wingModel = GetModelRealPathToLoad(_wingModel, m_enablePlaceholder, GetEquipModelLOD(e));
							if (_wingModel == e.res) {
								return;
							}
						}

						_LoadWeaponCommon(e, type, slot, _wingModel, _wingScale);
					}
				} finally {
					e.dirty -= 1;
				}
			}
		}

		protected void _LoadTotem(EquipInfo e, EquipType type, SlotTool.Slot slot) {
			// Waits for the body load in the same way as the wing, keeping the slot dirty until
			// the body has attached.
			if (Get(EquipType.Body).asyncId != 0u) {
				return;
			}
			if (e.dirty > 0) {
				try {
					e.asyncId = 0u;
					AssetLoader.CancelAsyncLoading(ref e.asyncReqGUID);
					if (Get(EquipType.Awaken).id == 0 && Get(EquipType.Polymorph).id == 0) {
						float _modelScale = 1.0f;
						string _totemModel = _GetTotemPath(e.id, out _modelScale);
						_LoadWeaponCommon(e, type, slot, _totemModel, _modelScale);
					}
				} finally {
					e.dirty -= 1;
				}
			}
		}

		protected void _LoadBodyDecoratedVFX(EquipInfo e, SlotTool.Slot slot) {
			if (Get(EquipType.Body).asyncId != 0) {
				return;
			}
			if (e.dirty > 0) {
				try {
					EquipType _type = (EquipType)e.type;
					// The previous effect is removed on every pass. A hidden state, an id of 0 or
					// an awaken or polymorph body therefore leaves no body decoration attached.
					EquipTool.RemoveEquipModelVFX(m_owner, slot, _type, m_ownerModelInfoCache);
					e.asyncId = 0u;
					AssetLoader.CancelAsyncLoading(ref e.asyncReqGUID);
					if (Get(EquipType.Awaken).id == 0 && Get(EquipType.Polymorph).id == 0) {
						e.asyncId = 0u;
						e.asyncReqGUID = 0u;
						e.res = string.Empty;
						// hide is toggled by the blinking updater installed in EquipWithType, so
						// each toggle arrives here as a dirty pass that either reloads or removes
						// the effect.
						if (e.id > 0 && !e.hide) {
							string path = string.Empty;
							if (GetLightBodyResourcePathFunc != null) {
								path = GetLightBodyResourcePathFunc(e.id);
							}
							uint _asyncId = GenAsyncId();
							e.asyncId = _asyncId;
							ResHolder rh = LoadModelAsync(path, m_enablePlaceholder, GetEquipModelLOD(e),
								(ResHolder rh_0) => {
									if (e.asyncId == _asyncId) {
										e.asyncId = 0u;
										e.asyncReqGUID = 0u;
										e.res = rh_0.prefabPath;
										e.lod = rh_0.lod;
										// AddEquipModelVFX can refuse the model, in which case the
										// loaded object is unloaded rather than leaked.
										bool showFlag = EquipTool.AddEquipModelVFX(m_owner, (Transform)rh_0, slot, _type);
										if (showFlag) {
											RefleshEquipVisuals();
											if (m_plugin != null) {
												m_plugin.OnEquipVisualChanged(e);
											}
										} else {
											PrefabLoader.Unload(ref rh_0);
										}
									} else {
										PrefabLoader.Unload(ref rh_0);
									}
								}, m_assetUsageScopeMask);
							AssetLoader.CancelAsyncLoading(ref e.asyncReqGUID);
							e.asyncReqGUID = rh.asyncGUID;
						}
					}
				} finally {
					e.dirty -= 1;
				}
			}
		}

		protected void _LoadRootDecoratedVFX(EquipInfo e, SlotTool.Slot slot) {
			if (Get(EquipType.Body).asyncId != 0u) {
				return;
			}
			if (e.dirty > 0) {
				try {
					EquipType _type = (EquipType)e.type;
					EquipTool.RemoveEquipModelVFX(m_owner, slot, _type, m_ownerModelInfoCache);
					e.asyncId = 0u;
					AssetLoader.CancelAsyncLoading(ref e.asyncReqGUID);
					// Unlike the body decoration, the foot effect is also suppressed while any
					// mount id is set, since the rider's feet are then on the mount.
					if (Get(EquipType.Awaken).id == 0 && Get(EquipType.Polymorph).id == 0 && Get(EquipType.Mount).id == 0) {
						e.asyncId = 0u;
						e.asyncReqGUID = 0u;
						e.res = string.Empty;
						if (e.id > 0 && !e.hide) {
							string path = string.Empty;
							if (GetLightFootResourcePathFunc != null) {
								path = GetLightFootResourcePathFunc(e.id);
							}
							uint _asyncId = GenAsyncId();
							e.asyncId = _asyncId;
							// The skin is captured into a local so the ticker closure passes it to
							// the static tick method on every frame.
							RoleSkin thisSkin = this;
							ResHolder rh = LoadModelAsync(path, m_enablePlaceholder, GetEquipModelLOD(e),
								(ResHolder rh_0) => {
									if (e.asyncId == _asyncId) {
										e.asyncId = 0u;
										e.asyncReqGUID = 0u;
										e.res = rh_0.prefabPath;
										e.lod = rh_0.lod;
										Transform newRoot = (Transform)rh_0;
										bool showFlag = EquipTool.AddEquipModelVFX(m_owner, newRoot, slot, _type);
										if (showFlag) {
											ModelInfoCache _modelInfoCache = newRoot.GetComponent<ModelInfoCache>();
											if (_modelInfoCache != null) {
												// The ticker runs per frame on the effect's
												// ModelInfoCache and tilts the effect toward the
												// ground normal.
												_modelInfoCache.userTicker += (ModelInfoCache _mi) => {
													__Default_Tick_RootDecoratedVFX(thisSkin, _mi);
												};
											}
											RefleshEquipVisuals();
											if (m_plugin != null) {
												m_plugin.OnEquipVisualChanged(e);
											}
										} else {
											PrefabLoader.Unload(ref rh_0);
										}
									} else {
										PrefabLoader.Unload(ref rh_0);
									}
								}, m_assetUsageScopeMask);
							AssetLoader.CancelAsyncLoading(ref e.asyncReqGUID);
							e.asyncReqGUID = rh.asyncGUID;
						}
					}
				} finally {
					e.dirty -= 1;
				}
			}
		}

		// 坐骑
		protected void _LoadMount(EquipInfo e) {
			if (e.dirty > 0) {
				try {
					// An id of 0 dismounts at once, without waiting for any load. The extraData is
					// dropped so the next mount builds a fresh MountVisualInfo.
					if (e.id == 0) {
						e.extraData = null;
						e.res = string.Empty;
						e.asyncId = 0u;
						AssetLoader.CancelAsyncLoading(ref e.asyncReqGUID);
						_DisMount(e);
					} else {
						// GetMountResourcePathFun is called without a null check, so it must be
						// assigned before any mount id is set.
						string _mountModel = GetMountResourcePathFun(e.id);
						_mountModel = GetModelRealPathToLoad(_mountModel, m_enablePlaceholder, GetEquipModelLOD(e));
						if (_mountModel == e.res) {
							return;
						}
						if (!string.IsNullOrEmpty(_mountModel)) {
							uint _asyncId = GenAsyncId();
							e.asyncId = _asyncId;
							ResHolder rh = LoadModelAsync(_mountModel, m_enablePlaceholder, GetEquipModelLOD(e),
								(ResHolder rh_0) => {
									if (e.asyncId == _asyncId) {
										e.asyncId = 0u;
										e.asyncReqGUID = 0u;
										e.res = rh_0.prefabPath;
										e.lod = rh_0.lod;
										// An existing MountVisualInfo is reused and
										// InitMountVisualInfoFun fills it for this id. That hook
										// is also called without a null check. The old mount stays
										// attached until RideMount swaps in the new one.
										MountVisualInfo _extra = e.extraData as MountVisualInfo;
										_extra = _extra ?? new MountVisualInfo();
										e.extraData = InitMountVisualInfoFun(_extra, e.id);
										Transform newMount = (Transform)rh_0;
										RideMount(e, newMount);
									} else {
										PrefabLoader.Unload(ref rh_0);
									}
								}, m_assetUsageScopeMask);
							AssetLoader.CancelAsyncLoading(ref e.asyncReqGUID);
							e.asyncReqGUID = rh.asyncGUID;
						}
					}
				} finally {
					e.dirty -= 1;
				}
			}
		}
		
		// 坐骑等级特效
		protected void _LoadMountVFX(EquipInfo e) {
			// The level effect is a setting on the mount's model cache, so it waits for the mount
			// load. If no mount cache exists the dirty count is spent with no effect.
			if (Get(EquipType.Mount).asyncId != 0u) {
				return;
			}

			if (e.dirty > 0) {
				try {
					if (m_mountModelInfoCache != null) {
						m_mountModelInfoCache.selfVFXLOD = e.id;
					}
				} finally {
					e.dirty -= 1;
				}
			}
		}

		// 坐骑闪光特效
		protected void _LoadMountFluxayFX(EquipInfo e) {
			if (Get(EquipType.Body).asyncId != 0u) {
				return;
			}
			if (e.dirty > 0) {
				try {
					// Only ids 1 and 0 change the add-on effect; any other id consumes the dirty
					// count and leaves it as is.
					if (mfsm != null) {
						if (e.id == 1) {
							mfsm.SetAddonFX(MatFX.AddonFX.FluxayFX1, 1);
						} else if (e.id == 0) {
							mfsm.SetAddonFX(MatFX.AddonFX.None, 1);
						}
					}
				} finally {
					e.dirty -= 1;
				}
			}
		}

		// 强化特效
		protected void _LoadEnhanceVFX(EquipInfo e) {
			if (Get(EquipType.Body).asyncId != 0u) {
				return;
			}
			if (e.dirty > 0) {
				try {
					e.asyncId = 0u;
					AssetLoader.CancelAsyncLoading(ref e.asyncReqGUID);
					if (Get(EquipType.Awaken).id == 0 && Get(EquipType.Polymorph).id == 0) {
						e.asyncId = 0u;
						e.asyncReqGUID = 0u;
						e.res = string.Empty;
						
						EquipType _type = (EquipType)e.type;
						SlotTool.Slot _slot = _GetVFXSlot(_type);
						// The old effect is removed first, so a fashion that hides enhancement, a
						// missing base item or a Simple LOD all end with no effect attached.
						EquipTool.RemoveEquipModelVFX(m_owner, _slot, _type,
						                              m_ownerModelInfoCache);
	
						int enhancelevel = GetEquipEnhanceLevel(e);
						// The level comes from GetEquipEnhanceLevel, so a fashion on the covering
						// piece gives 0 here, and _CheckVFXBindable requires the weapon, offhand
						// or body to be equipped.
						if (enhancelevel > 0 && _CheckVFXBindable(_type)) {
							string path = _GetVFXName(enhancelevel, _type, this.career);
							if (!string.IsNullOrEmpty(path)) {
								if (GetEquipModelLOD(e) == ModelLODLevel.Simple) {
									return;
								}
								path = EquipTool.MakeEquipVFXPath(path);
								if (path == e.res) {
									return;
								}
								uint _asyncId = GenAsyncId();
								e.asyncId = _asyncId;
								// Placeholders are turned off for effects, so only the real effect
								// prefab is loaded.
								ResHolder rh = LoadModelAsync(path, false, GetEquipModelLOD(e),
									(ResHolder rh_0) => {
										if (e.asyncId == _asyncId) {
											e.asyncId = 0u;
											e.asyncReqGUID = 0u;
											e.res = rh_0.prefabPath;
											e.lod = rh_0.lod;
											bool showFlag = EquipTool.AddEquipModelVFX(m_owner, (Transform)rh_0, _slot, _type);
											if (showFlag) {
												RefleshEquipVisuals();
												if (m_plugin != null) {
													m_plugin.OnEquipVisualChanged(e);
												}
											} else {
												PrefabLoader.Unload(ref rh_0);
											}
										} else {
											PrefabLoader.Unload(ref rh_0);
										}
									}, m_assetUsageScopeMask);
									AssetLoader.CancelAsyncLoading(ref e.asyncReqGUID);
									e.asyncReqGUID = rh.asyncGUID;
							}
						}
					}
				} finally {
					e.dirty -= 1;
				}
			}
		}

		private void _LoadWeaponCommon(EquipInfo e, EquipType type, SlotTool.Slot slot, string path, float scale = 1.0f) {
			// The existing slot model is unloaded before the new one is requested, so the slot is
			// empty while loading and stays empty when path is empty.
			e.asyncId = 0u;
			AssetLoader.CancelAsyncLoading(ref e.asyncReqGUID);
			e.res = string.Empty;
			EquipTool.UnloadSlotItem(m_owner, slot, type);
			if (!string.IsNullOrEmpty(path)) {
				uint _asyncId = GenAsyncId();
				e.asyncId = _asyncId;
				ResHolder rh = LoadModelAsync(path, m_enablePlaceholder, GetEquipModelLOD(e),
					(ResHolder rh_0) => {
						if (e.asyncId == _asyncId) {
							e.asyncId = 0u;
							e.asyncReqGUID = 0u;
							e.res = rh_0.prefabPath;
							e.lod = rh_0.lod;
							EquipTool.AddWeapon(m_owner, (Transform)rh_0, type, slot, m_career, scale);
							RefleshAnimation(type, e, (Transform)rh_0);
							RefleshEquipVisuals();
							if (m_plugin != null) {
								m_plugin.OnEquipVisualChanged(e);
							}
							// A newly loaded model shows by default, so a hidden slot is hidden
							// again once its model is attached.
							if (e.hide) {
								HideEquip(e.type, e.hide);
							}
						} else {
							PrefabLoader.Unload(ref rh_0);
						}
					}, m_assetUsageScopeMask);
				// The cancel at the top already released the previous request, so the new GUID is
				// stored directly.
				e.asyncReqGUID = rh.asyncGUID;
			}
		}

		// 发光特效
		static void __Default_UpdateEquipInfo_BodyDecoratedVFX(EntitySkin skin, EquipInfo equip) {
			// Acts only when no reload is pending, so a toggle is not stacked on an unfinished
			// one. A new id starts visible with a 10 second DefaultTimeOut. Each time the timer
			// runs out, status flips between 0 (shown) and 1 (hidden), hide follows it, and dirty
			// is raised so _LoadBodyDecoratedVFX adds or removes the effect. An id of 0 resets the
			// stored state.
			if (equip.dirty == 0) {		// important
				DecoratedVFXInfo _ddInfo = equip.userData as DecoratedVFXInfo;
				if (equip.id != 0) {	// show
					if (equip.userData == null) {
						_ddInfo = new DecoratedVFXInfo();
						equip.userData = _ddInfo;
						equip.hide = false;
						_ddInfo.id = equip.id;
					} else if (_ddInfo.id != equip.id) {
						equip.hide = false;
						_ddInfo.id = equip.id;
						_ddInfo.timeOut = DecoratedVFXInfo.DefaultTimeOut;
						_ddInfo.status = 0;
					}
					_ddInfo.timeOut -= UnityEngine.Time.deltaTime;
					if (_ddInfo.timeOut <= 0) {
						switch (_ddInfo.status) {
							case 0:
								equip.hide = true;
								_ddInfo.status = 1;
								break;
							case 1:
								_ddInfo.status = 0;
								equip.hide = false;
								break;
						}
						_ddInfo.timeOut = DecoratedVFXInfo.DefaultTimeOut;
						// repreload vfx
						equip.dirty += 1;
					}
				} else {
					if (_ddInfo != null) {
						_ddInfo.id = 0;
						_ddInfo.status = 0;
						_ddInfo.timeOut = 0;
					}
				}
			}
		}
		
		/// <summary>
		/// Holding one delegate instance means every EquipWithType call assigns the same object
		/// instead of creating a new delegate from the method group.
		/// </summary>
		readonly static Action<EntitySkin, EquipInfo> _Default_UpdateEquipInfo_BodyDecoratedVFX = __Default_UpdateEquipInfo_BodyDecoratedVFX;

		static void __Default_Tick_RootDecoratedVFX(RoleSkin _this, ModelInfoCache mi) {
			if (mi != null) {
				// Pooled instances are skipped, so only scene models are tilted to the ground.
				if (((int)_this.assetUsageScopeMask & (int)UserAssetUsageScopeMask.Pool) == 0) {
					Transform trs = mi.transform;

					// 角度趋向设置
					Vector3 _v_normal = _this.m_groundNormal;

					float _dot = Vector3.Dot(Vector3.up, _v_normal);
					Vector3 _v_resultNormal;
					// Cosine_MaxGroundSlopAngle is cos 45 degrees, about 0.707. A ground normal
					// tilted more than 45 degrees from up keeps the current orientation, while a
					// gentler slope eases toward the normal. The velocity starts at zero on every
					// call, so each frame moves a similar fraction of the way.
					if (_dot < Cosine_MaxGroundSlopAngle) {
						_v_resultNormal = trs.up;
					} else {
						Vector3 _velocity = Vector3.zero;
						_v_resultNormal = Vector3.SmoothDamp(trs.up, _v_normal, ref _velocity, 0.05f, float.MaxValue, Time.deltaTime);
					}

					// The rotation that maps the current up onto the target is applied on top of
					// the existing rotation, so the effect's heading is kept.
					trs.rotation = Quaternion.FromToRotation(trs.up, _v_resultNormal) * trs.rotation;
				}
			}
		}

		/// <summary>
		/// Runs per update while the mount has passengers. For each seated passenger without a
		/// skin, it finds the matching vehicle slot (VehicalSlot_First plus the seat index) on the
		/// root model. A missing slot ends the whole call, leaving later seats for the next frame.
		/// </summary>
		static void __Default_UpdateEquipInfo_Vehical(EntitySkin skin, EquipInfo equip) {
			if (equip != null) {
				if (equip.id != 0 && equip.type == (int)EquipType.Mount) {
					VehicalInfo vInfo = equip.userData as VehicalInfo;
					MountVisualInfo extra = equip.extraData as MountVisualInfo;
					ModelInfoCache mi = skin.GetRootModelInfoCache();
					if (vInfo != null && mi != null && extra != null) {
						for (int i=0; i<VehicalInfo.MaxSeatNum; ++i) {
							Passenger p = vInfo[i];
							if (p != null) {
								if (p.skin == null) {
									SlotTool.Slot _slot = SlotTool.Slot.VehicalSlot_First + i;
									Transform _attachObject = mi.GetSlot(_slot);
									if (_attachObject == null) {
										return;
									}
									// 创建visual
									EquipTool.Usage _usage = (EquipTool.Usage)skin.userUsage;
									UserAssetUsageScopeMask assetScope = (UserAssetUsageScopeMask)skin.assetUsageScopeMask;
									// GetPlayerCodeFun is called without a null check. When the
									// passenger is the local player, its asset scope swaps the
									// Scene bit for Scene_Local, and otherwise the reverse.
									ulong ownerCode = GetPlayerCodeFun();
									if (p.visual.playerID == ownerCode) {
										_usage = EquipTool.Usage.LocalPlayer_Passenger;
										assetScope &= ~UserAssetUsageScopeMask.Scene;
										assetScope |= UserAssetUsageScopeMask.Scene_Local;
									} else {
										_usage = EquipTool.Usage.Player_Passenger;
										assetScope &= ~UserAssetUsageScopeMask.Scene_Local;
										assetScope |= UserAssetUsageScopeMask.Scene;
									}
									// A default body at Simple LOD is loaded first so the
									// passenger appears at once. Unless the driver is at Simple
									// LOD, the body slot is dirtied so the real body replaces it
									// later.
									ResHolder rh = EquipTool.LoadPlayerEquipModel(ModelPathMan.GetPlayerDefaultBodyModelName(p.visual.career, p.visual.gender), true, ModelLODLevel.Simple, assetScope);
									if (rh) {
										RoleSkin skin_p = new RoleSkin(p.visual.career, null, assetScope);
										skin_p.SetGender(p.visual.gender);
										skin_p.lod = skin.lod;
										skin_p.Initialize(0, rh);

										if (skin.lod != ModelLODLevel.Simple) {
											if (!skin_p.IsDirty(EquipType.Body)) {
												skin_p.Dirty(EquipType.Body);
											}
										}

										EquipTool.MakeSkinSuitForUsage(skin_p, _usage);
										p.skin = skin_p;
										p.loadingInLastFrame = true;

										AnimationPlayer _animPlayer = p.skin.animPlayer;
										if (_animPlayer != null) {
											_animPlayer.Play(extra.idleAnim, WrapMode.Loop, 0.0f, 0.0f, false, 0.0f, 2);
										}
									}
									// The passenger's root is parented to the seat slot and reset,
									// so it sits exactly at the slot.
									if (p.skin != null) {
										Transform _skinRoot = p.skin.root;
										if (_skinRoot != null) {
											_skinRoot.parent = _attachObject;
											Common.UnityUtils.Reset(_skinRoot);
										}
									}
								}
								// 这个点很重要,否则渲染位置不正确
								if (p.skin != null) {
									// Each frame the passenger follows the driver's LOD and is
									// updated. The first frame it stops loading, the driver's
									// visuals are refreshed once, and loadingInLastFrame makes
									// sure this happens only once.
									p.skin.lod = skin.lod;
									p.skin.Update();
									if (!p.skin.isLoading && p.loadingInLastFrame) {
										p.loadingInLastFrame = false;
										skin.ForceRefleshEquipVisuals();
									}
								}
							}
						}
					}
				}
			}
		}

		protected string _GetModelName(EquipInfo e, Gender sex, FashionType type) {
			string _modelName = string.Empty;
			EquipExtraData _extra = e.extraData as EquipExtraData;
			// The fashion name is used only when a fashion is set, shown and resolvable; otherwise
			// the equipment model for the given sex is used. The fashion lookup reads the skin's
			// own career and gender, not the sex argument.
			if (_extra != null && _extra.fashionId != 0 && _extra.Show) {
				_modelName = GetBodyFashionModelNameFun((int)career, (int)gender, type, _extra.fashionId);
			}
			if (string.IsNullOrEmpty(_modelName)) {
				_modelName = EquipTool.GetEquipModel(e.id, sex);
			}
			return _modelName;
		}

		protected string _GetTotemPath(int totemLevel, out float modelScale) {
			modelScale = 1.0f;
			return string.Empty;
		}

		protected bool _CheckVFXBindable(EquipType type) {
			if (type == EquipType.Weapon_EnhanceVFX || type == EquipType.Offhand_EnhanceVFX) {
				// the enhance VFX types follow directly after their equip type
				return Get((EquipType)((int)type - 1)).id != 0;
			}
			return Get(EquipType.Body).id != 0;
		}

		protected static string _GetVFXName(int level, EquipType type, Career career) {
			string _vfxName = string.Empty;
			if (GetVFXNameFunc != null) {
				// Without the hook, or with an empty name, no effect is loaded; otherwise the
				// career number is appended through EnhanceVFX_ResFormat.
				_vfxName = GetVFXNameFunc(level, type);
			}
			if (!string.IsNullOrEmpty(_vfxName)) {
				return string.Format(EnhanceVFX_ResFormat, _vfxName, (int)career);
			}
			return string.Empty;
		}

		protected static SlotTool.Slot _GetVFXSlot(EquipType type) {
			SlotTool.Slot _slot = SlotTool.Slot.Invalid;
			switch (type) {
				case EquipType.ShoulderL_DecoratedVFX:
					_slot = SlotTool.Slot.ShoulderL;
					break;
				case EquipType.ShoulderR_DecoratedVFX:
					_slot = SlotTool.Slot.ShoulderR;
					break;
				// The hand effects share the weapon and offhand slots, and any type not listed
				// gives Invalid.
				case EquipType.HandL_DecoratedVFX:
					_slot = SlotTool.Slot.Offhand;
					break;
				case EquipType.HandR_DecoratedVFX:
					_slot = SlotTool.Slot.Weapon;
					break;
				case EquipType.Weapon_EnhanceVFX:
					_slot = SlotTool.Slot.Weapon;
					break;
				case EquipType.Offhand_EnhanceVFX:
					_slot = SlotTool.Slot.Offhand;
					break;
			}
			return _slot;
		}

		protected bool _DirtyAddition(EquipType type) {
			// A body change dirties every effect, the wing, the totem and both decorations bound
			// to it; weapon, offhand and mount dirty only their own effect. It always returns
			// true, so in the && chains only SetEquipData decides the result.
			if (type == EquipType.Body) {
				DirtyLast(EquipType.ShoulderL_DecoratedVFX);
				DirtyLast(EquipType.HandR_DecoratedVFX);
				DirtyLast(EquipType.HandL_DecoratedVFX);
				DirtyLast(EquipType.ShoulderR_DecoratedVFX);
				DirtyLast(EquipType.Weapon_EnhanceVFX);
				DirtyLast(EquipType.Offhand_EnhanceVFX);
				DirtyLast(EquipType.Wing);
				DirtyLast(EquipType.Totem);
				DirtyLast(EquipType.Body_DecoratedVFX);
				DirtyLast(EquipType.Root_DecoratedVFX);
			} else if (type == EquipType.Weapon) {
				DirtyLast(EquipType.Weapon_EnhanceVFX);
			} else if (type == EquipType.Offhand) {
				DirtyLast(EquipType.Offhand_EnhanceVFX);
			} else if (type == EquipType.Mount) {
				DirtyLast(EquipType.Mount_LevelVFX);
			}
			return true;
		}

		/// <summary>
		/// Turns a Resources-relative path into an asset path, so "a/b" becomes
		/// "Assets/Resources/a/b.prefab".
		/// </summary>
		static string _PrefabFullPath(string prefabPathWithoutExt) {
			return string.Format("Assets/Resources/{0}.prefab", prefabPathWithoutExt);
		}

		/// <summary>
		/// Reports false until ABMApi has loaded, so a fallback is never chosen before then.
		/// </summary>
		static bool PrefabExists(string prefabPathWithoutExt) {
			return ABMApi.loaded && ABMApi.Exists(_PrefabFullPath(prefabPathWithoutExt));
		}

		/// <summary>
		/// Resolves the path that a load would really use, which the loaders compare with e.res to
		/// skip loads that are already done. Each pass may swap in a placeholder. Paths under
		/// "Default/" and existing prefabs are kept. Otherwise an existing fallback is used and the
		/// loop stops. If no fallback exists, the second pass retries with placeholders forced on
		/// at Middle LOD.
		/// </summary>
		public static string GetModelRealPathToLoad(string path, bool enablePlacehoder, ModelLODLevel userLod) {
			string _srcPath = path;
			string _realPath = path;
			for (int i = 0; i < 2; ++i) {
				if (enablePlacehoder) {
					ModelLODLevel _placeholderLod;
					string _placeholder = ModelPathMan.GetPlaceholderPath(_srcPath, out _placeholderLod, userLod);
					if (!string.IsNullOrEmpty(_placeholder) && _placeholder != _realPath) {
						_realPath = _placeholder;
					}
				}
				if (!Common.StringUtils.StartsWith_Ordinal(_realPath, "Default/") && !PrefabExists(_realPath) && AssetLoader.GetFallbackResourcePathHookFunc != null) {
					string _fallback = AssetLoader.GetFallbackResourcePathHookFunc(_realPath);
					if (!string.IsNullOrEmpty(_fallback) && PrefabExists(_fallback)) {
						_realPath = _fallback;
						break;
					}
					// retry with placeholder
					enablePlacehoder = true;
					userLod = ModelLODLevel.Middle;
				}
			}
			return _realPath;
		}

		/// <summary>
		/// Applies at most one placeholder substitution and no fallback. The returned holder
		/// carries the async GUID used for cancellation, while the callback receives the loader's
		/// holder, whose prefabPath and lod the loaders store. lod is set only when a placeholder
		/// was used.
		/// </summary>
		public static ResHolder LoadModelAsync(string path, bool enablePlacehoder, ModelLODLevel userLod, Action<ResHolder> asyncCallback, int assetUsageScopeMask) {
			ResHolder _result = default(ResHolder);
			string _realPath = path;
			if (enablePlacehoder) {
				ModelLODLevel _placeholderLod;
				string _placeholder = ModelPathMan.GetPlaceholderPath(path, out _placeholderLod, userLod);
				if (!string.IsNullOrEmpty(_placeholder) && _placeholder != _realPath) {
					_result.lod = _placeholderLod;
					_realPath = _placeholder;
				}
			}
			ResHolder _loaded = PrefabLoader.LoadModelFromFileAsync(_realPath, asyncCallback, default(AssetLoadOption), assetUsageScopeMask);
			_result.go = (GameObject)_loaded;
			_result.async = _loaded.async;
			_result.asyncGUID = _loaded.asyncGUID;
			_result.userLod = userLod;
			_result.prefabPath = _loaded.prefabPath;
			return _result;
		}

		/// <summary>
		/// cos(π/4) is about 0.707, the dot product of up with a normal tilted 45 degrees.
		/// </summary>
		public static readonly float Cosine_MaxGroundSlopAngle = Mathf.Cos(Mathf.PI * 0.25f);

		/// <summary>
		/// Called without a null check in the _LoadMount callback; it receives the reused or new
		/// MountVisualInfo and the mount id and returns the object stored as extraData.
		/// </summary>
		static public Func<MountVisualInfo, int, MountVisualInfo> InitMountVisualInfoFun = null;

		static public Func<ulong> GetPlayerCodeFun = null;

		/// <summary>
		/// Called without a null check by _LoadMount to turn a mount id into a model path.
		/// </summary>
		static public Func<int, string> GetMountResourcePathFun;

		/// <summary>
		/// Optional: when unassigned, _LoadWing gets an empty path and only unloads the wing slot.
		/// </summary>
		static public Func<int, string> GetWingResourcePathFun;

		static public Func<int, int, string> GetWeaponResourcePathFun;

		static public Func<int, string> GetNpcResourcePathFun;

		static public Func<int, string> GetTalismanResourcePathFun;

		/// <summary>
		/// Called with career, gender, fashion type and fashion id by _GetModelName, only when a
		/// shown fashion is set.
		/// </summary>
		static public Func<int, int, FashionType, int, string> GetBodyFashionModelNameFun;

		static public Func<int, string> GetMonsterResourcePathFun;

		static public Func<int, string> GetPetResourcePathFun;

		static public SystemEX.Func<string, Action<Transform>, ModelLODLevel, AssetLoadOption, UserAssetUsageScopeMask, ResHolder> LoadModelAsyncExFun;

		static public Func<int, bool> MonsterIsFakePlayer;

		static public Func<int, string> GetMonsterRimColor;

		static public Func<int, bool> IsBattleSingleNull;

		static public Func<RoleSkin.EquipType, int, int> GetBattleSingleValue;

		static public Func<int, int> GetBattleSingleIntenslevel;

		static public Func<int, Career> GetBattleSingleCareer;

		static public Func<int, Gender> GetBattleSingleGender;

		static public Func<int, bool> CheckNpcTypeIsBattleSingleModel;

		static public Func<int, int> GetNpcModelId;

		static public Func<EquipInfoData, string> GetExternalActorName;

		/// <summary>
		/// Optional; when unassigned, wings load at scale 1.
		/// </summary>
		public static Func<int, float> GetWingScaleByModelCfgIdFunc;

		public static Func<int, string> GetLightBodyResourcePathFunc;

		public static Func<int, string> GetLightFootResourcePathFunc;

		/// <summary>
		/// Optional; when unassigned, _GetVFXName returns an empty name and no enhance effect
		/// loads.
		/// </summary>
		public static Func<int, EquipType, string> GetVFXNameFunc;

		/// <summary>
		/// Stored as the mount slot's extraData. slotName is the mount transform the owner is
		/// parented to, scale multiplies the mount's copied scale, and the two animation names are
		/// the rider clips that FixAnimationName and RideMount play.
		/// </summary>
		public class MountVisualInfo {
			public string slotName;
			public string idleAnim;
			public string moveAnim;
			public int level;
			public float scale = 1.0f;

			public MountVisualInfo() {
				slotName = Default_MountSlotName;
				idleAnim = Default_MountedOwnerIdleAnim;
				moveAnim = Default_MountedOwnerMoveAnim;
				scale = 1.0f;
			}

			public MountVisualInfo(string slot, string idle, string move, float mountScale) {
				slotName = slot;
				idleAnim = idle;
				moveAnim = move;
				scale = mountScale;
			}
		}

		/// <summary>
		/// The default slot that RideMount looks up on the mount model to seat the rider.
		/// </summary>
		public const string Default_MountSlotName = "slot_p";
		
		public const string Default_MountedOwnerIdleAnim = "mountidle1";

		public const string Default_MountedOwnerMoveAnimPrefix = "mountmove1";
		public const string Default_MountedOwnerMoveAnimPrefix2 = "mount_move";
		public const string Default_MountedOwnerMoveAnim = "mountmove1";
		public const string Default_MountIdleAnim = "idle";
		public const string Default_MountMoveAnim = "run";
		public const string Default_WingIdleAnim = "idle";
		public const string Default_WingMoveAnim = "run";

		/// <summary>
		/// Only fashionId takes part in equality, hashing, CopyValueFrom, Clone and VisualEqual, so
		/// changing Show alone never registers as a change in SetEquipDataWithExtra.
		/// </summary>
		public class EquipExtraData : System.ICloneable {
			public int fashionId;
			public bool Show;

			public EquipExtraData() {
				fashionId = 0;
				Show = true;
			}

			public EquipExtraData(int fashionId) {
				this.fashionId = fashionId;
				Show = true;
			}

			/// <summary>
			/// Copies fashionId only when the argument is an EquipExtraData; any other object
			/// leaves fashionId at 0.
			/// </summary>
			public EquipExtraData(object other) {
				EquipExtraData _other = other as EquipExtraData;
				if (_other != null) {
					this.fashionId = _other.fashionId;
				}
			}

			public object Clone() {
				return new EquipExtraData(fashionId);
			}

			public void CopyValueFrom(EquipExtraData other) {
				if (other != null) {
					fashionId = other.fashionId;
				}
			}

			/// <summary>
			/// A null argument counts as unequal, which is why SetEquipDataWithExtra treats a null
			/// extra as a change.
			/// </summary>
			public bool VisualEqual(EquipExtraData other) {
				return other != null && this.fashionId == other.fashionId;
			}

			public bool VisualEqual(object other) {
				EquipExtraData _other = other as EquipExtraData;
				return _other != null && this.fashionId == _other.fashionId;
			}

			public override bool Equals(object other) {
				EquipExtraData _other = other as EquipExtraData;
				return _other != null && this.fashionId == _other.fashionId;
			}

			public override int GetHashCode() {
				return fashionId.GetHashCode();
			}

			public bool Equals(EquipExtraData _other) {
				return _other != null && this.fashionId == _other.fashionId;
			}
		}

		/// <summary>
		/// status 0 is the shown phase and 1 the hidden phase of the blinking body decoration.
		/// timeOut counts down in seconds from DefaultTimeOut.
		/// </summary>
		public class DecoratedVFXInfo {
			public const float DefaultTimeOut = 10.0f;
			public int status;
			public int id;
			public float timeOut = DefaultTimeOut;
		}

		public class Passenger {
			public ulong id {
				get { return visual.playerID; }
			}
			/// <summary>
			/// Set when a passenger skin is created and cleared by the vehicle callback once that
			/// skin finishes loading, so the driver is refreshed exactly once.
			/// </summary>
			public bool loadingInLastFrame;
			/// <summary>
			/// Remains -1 until the VehicalInfo indexer stores this passenger in a seat.
			/// </summary>
			public int seatIndex = -1;
			public RoleSkin skin;
			public VisualEquip visual;
		}

		/// <summary>
		/// Four named fields stand in for the seats. The indexer returns null for any index outside
		/// 0 to 3 and ignores writes there, and storing a passenger also records its seat index.
		/// </summary>
		public class VehicalInfo {
			public const int MaxSeatNum = 4;
			public Passenger this[int index] {
				get {
					Passenger ret = null;
					switch (index) {
						case 0:
							ret = _0;
							break;
						case 1:
							ret = _1;
							break;
						case 2:
							ret = _2;
							break;
						case 3:
							ret = _3;
							break;
					}
					return ret;
				}
				set {
					switch (index) {
						case 0:
							_0 = value;
							break;
						case 1:
							_1 = value;
							break;
						case 2:
							_2 = value;
							break;
						case 3:
							_3 = value;
							break;
						default:
							return;
					}
					if (value != null) {
						value.seatIndex = index;
					}
				}
			}
			Passenger _0 = null, _1 = null, _2 = null, _3 = null;
			ModelLODLevel m_lod;
			public bool isFull {
				get { return _0 != null && _1 != null && _2 != null && _3 != null; }
			}
			public bool isEmpty {
				get { return _0 == null && _1 == null && _2 == null && _3 == null; }
			}
			public ModelLODLevel lod {
				get { return m_lod; }
				// Pushes the LOD to every seated passenger skin, so the passengers follow the
				// vehicle's level of detail.
				set {
					m_lod = value;
					for (int i=0; i<MaxSeatNum; ++i) {
						Passenger p = this[i];
						RoleSkin s = p != null ? p.skin : null;
						if (s != null) {
							s.lod = m_lod;
						}
					}
				}
			}
		}

		/// <summary>
		/// Values are the equip array indexes: Body is 0, Weapon 6, Weapon_EnhanceVFX 7, Offhand 8,
		/// Offhand_EnhanceVFX 9, Mount 10, Awaken 13 and Polymorph 14. Any and Unknown share -1.
		/// </summary>
		public enum EquipType : int {
			Any = -1,
			Unknown = -1,
			Body = 0,
			Body_EnhanceVFX,
			ShoulderL_DecoratedVFX,	// 左肩
			ShoulderR_DecoratedVFX,	// 右肩
			HandL_DecoratedVFX,		// 左手
			HandR_DecoratedVFX,		// 右手
			Weapon,
			Weapon_EnhanceVFX,
			Offhand,
			Offhand_EnhanceVFX,
			Mount,
			Mount_LevelVFX,			// 坐骑Lv特效
			Mount_FluxayFX,			// 坐骑闪光
			Awaken,
			Polymorph,
			Wing,
			Totem,
			Body_DecoratedVFX,		// 皮肤特效包
			Root_DecoratedVFX,		// 脚下特效包
			// A pet's reborn rings (PetSkin loads them like Awaken): the ring and its two locked slots.
			RebornRing,
			Lock0RebornRing,
			Lock1RebornRing,

			/// <summary>
			/// With Body at 0 this is 22. The aliases below come after it and reuse Body's value,
			/// so they do not change the count.
			/// </summary>
			_Count,             // Count of Equip Types

			// The main model under the names the UI skins use (ModelSkinUI, WeaponSkin).
			MainBody = Body,
			WEAPON_MAIN = Body,
		}
	}
}
