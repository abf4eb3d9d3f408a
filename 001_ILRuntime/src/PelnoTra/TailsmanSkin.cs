/// 随身玩偶类
///

using UnityEngine;
using EquipInfo = PelroTo.EntitySkin.EquipInfo;
using ModelLODLevel = PelroTo.ModelLODLevel;

namespace PelnoTra
{ 
	/// <summary>
	/// 代码生成器
	/// </summary>
	public static class TailsmanCodeGen
	{
		/// <summary>
		/// Counter shared by every caller; the pre-increment makes the first code 1, then 2, and so
		/// on.
		/// </summary>
		private static ulong codeGen = 0;

		public static ulong GenCode()
		{
			return ++codeGen;
		}
	}

	/// <summary>
	/// 随身玩偶
	/// </summary>
	public class TailsmanSkin : RoleSkin
	{
        public TailsmanSkin(PelroTo.IEntitySkinPlugin plugin, UserAssetUsageScopeMask assetUsageScopeMask) : base(Career.Undefine, plugin, assetUsageScopeMask, Gender.Undefine) {}

		/// <summary>
		/// Only Body is loaded, from the path the plugin supplies. Any other type has its dirty
		/// count lowered by one, never below zero, and is logged as unsupported if it carries an
		/// id. The method returns true in every case.
		/// </summary>
		protected override bool Reflush(EquipInfo e)
		{
            EquipType type = (EquipType)e.type;
            switch (type)
            {
                case EquipType.Body:
                    GenericLoadMainBody(e, m_plugin.GetEquipResourcePath(e));
                    break;
                default:
                    if (e.dirty > 0)
                        e.dirty--;
                    if (e.id != 0)
                        LogFile.Instance.LogError("Unsupport equip: {0} for PetSkin", type);
                    break;
            }
			return true;
		}
	}
}
