/*
 * Holds a skill id and the timestamp at which its cooldown ends; the parameterless constructor
 * with Init and Reset lets one instance be refilled and cleared, and CompareTo orders items by id
 * only.
 */
using System;
using UnityEngine;

namespace PelnoTra
{
    /// <summary>
    /// 技能CD项
    /// </summary>
    public class SkillCDItem : IComparable
    {
        /// <summary>
        /// 技能ID（和tid统一）
        /// </summary>
        public int id;
        /// <summary>
        /// cd到期时间戳
        /// </summary>
        public double cd;

        public SkillCDItem()
        {

        }

        public SkillCDItem(int _id, double _cd)
        {
            Init(_id, _cd);
        }

        public void Init(int _id, double _cd)
        {
            id = _id;
            cd = _cd;
        }

        public void Reset()
        {
            id = 0;
            cd = 0;
        }

        /// <summary>
        /// The cast throws when obj is not a SkillCDItem; equal ids compare as 0 whatever their cd.
        /// </summary>
        public int CompareTo(object obj)
        {
            SkillCDItem t = (SkillCDItem)obj;
            return this.id.CompareTo(t.id);
        }
    }
}
