/*
 * Maps attachment points on character models between an enum, a bit mask and the transform names
 * used in model hierarchies, and finds those transforms. Slot values index SlotNames directly, and
 * the static constructor builds the reverse name-to-index table from that array. Lookups go
 * through a ModelInfoCache component when one is found and otherwise search the hierarchy by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using IxriNix.Base; 

namespace PelroTo
{
    public static class SlotTool
    {
        /// <summary>
        /// Values 0 to 18 index SlotNames. Aliases share numbers, so MountSit, MountSit1, Slot9 and
        /// VehicalSlot_First are all 9, and MaxCount (19) equals the SlotNames length.
        /// </summary>
        public enum Slot
        {
            UnDefined       = -1,
            Head            = 0,
            LeftWeapon      = 1,
            RightWeapon     = 2,
            Hit             = 3,
            Origin          = 4,
            LeftFoot        = 5,
            RightFoot       = 6,
            Slot_1          = 7,
            Slot_2          = 8,
            MountSit        = 9,
            MountSit1       = 9,
            MountSit2       = 10,
            MountSit3       = 11,
            MountSit4       = 12,
            Wing            = 13,
            SkillVFX        = 14,
            LeftShoulder    = 15,
            RightShoulder   = 16,
            LeftHand        = 17,
            RightHand       = 18,
            MaxCount        = 19,

            // The same slots under the names the game scripts use.
            Invalid         = UnDefined,
            Weapon          = RightWeapon,
            Offhand         = LeftWeapon,
            HandR           = RightHand,
            HandL           = LeftHand,
            ShoulderL       = LeftShoulder,
            ShoulderR       = RightShoulder,
            Pet             = Wing,
            Back            = Wing,
            Body            = Hit,
            Spine           = Hit,
            Mid             = Hit,
            Root            = Origin,
            Ground_Center   = Origin,
            Tail            = Origin,
            SlotA           = Slot_1,
            SlotB           = Slot_2,
            Slot5           = 5,
            Slot9           = 9,
            Slot10          = 10,
            /// <summary>Vehicle seats are VehicalSlot_First + n (MountSit1..MountSit4).</summary>
            VehicalSlot_First = MountSit1,
        }

        /// <summary>
        /// Bit 0 is Main and every slot's bit sits one above its Slot value, matching SlotToMask:
        /// Head (0) is 1 &lt;&lt; 1 = 2. ALL, being -1, has every bit set.
        /// </summary>
        public enum SlotMask
        {
            Main            = (1 << 0),
            Head            = (1 << 1),
            LeftWeapon      = (1 << 2),
            RightWeapon     = (1 << 3),
            Hit             = (1 << 4),
            Origin          = (1 << 5),
            LeftFoot        = (1 << 6),
            RightFoot       = (1 << 7),
            Slot_1          = (1 << 8),
            Slot_2          = (1 << 9),
            MountSit        = (1 << 10),
            MountSit1       = (1 << 10),
            MountSit2       = (1 << 11),
            MountSit3       = (1 << 12),
            MountSit4       = (1 << 13),
            Wing            = (1 << 14),
            SkillVFX        = (1 << 15),
            LeftShoulder    = (1 << 16),
            RightShoulder   = (1 << 17),
            LeftHand        = (1 << 18),
            RightHand       = (1 << 19),
            ALL             = -1,
        }

        /// <summary>
        /// The order must match the Slot values, because a slot's number is used directly as an
        /// index here.
        /// </summary>
        public static readonly string[] SlotNames = {
            "slot_head",
            "slot_l",
            "slot_r",
            "slot_hit",
            "slot_origin",
            "slot_lf",
            "slot_rf",
            "slot_1",
            "slot_2",
            "slot_p",
            "slot_p_2",
            "slot_p_3",
            "slot_p_4",
            "slot_wing",
            "slot_skillvfx",
            "slot_ls",
            "slot_rs",
            "slot_lh",
            "slot_rh",
        };

        /// <summary>
        /// Orders items by name, ignoring case.
        /// </summary>
        private struct SlotItem : System.IComparable<SlotItem>
        {
            public string name;
            public Slot value;
            public SlotItem(string n, Slot v) { name = n; value = v; }
            public int CompareTo(SlotItem other)
            {
                return string.Compare(this.name, other.name, true);
            }
        }

        /// <summary>
        /// Exact, case-sensitive slot names mapped to their Slot number.
        /// </summary>
        static Dictionary<string, int> m_nameToValue = new Dictionary<string, int>();

        static SlotTool()
        {
            // Dictionary.Add throws on a repeated key, so every name in SlotNames must be
            // distinct. The loop reads MaxCount entries, so the array needs at least that many.
            for (int i = 0; i < (int)Slot.MaxCount; ++i)
            {
                m_nameToValue.Add(SlotNames[i], i);
            }
        }

        /// <summary>
        /// UnDefined (-1) and any value past the array give null instead of throwing.
        /// </summary>
        public static string GetSlotName(Slot slot)
        {
            int index = (int)slot;
            if (SlotNames.Length > index && index >= 0)
            {
                return SlotNames[index];
            }
            return null;
        }

        /// <summary>
        /// Unknown names give UnDefined; matching is case-sensitive.
        /// </summary>
        public static Slot GetSlot(string name)
        {
            int result;
            if (m_nameToValue.TryGetValue(name, out result))
            {
                return (Slot)result;
            }
            return Slot.UnDefined;
        }

        /// <summary>
        /// Shifts by one so 0 is left unused: Head becomes 1 and RightHand becomes 19.
        /// </summary>
        public static int SlotToSlotId(Slot slot)
        {
            return (int)slot + 1;
        }

        /// <summary>
        /// Shifts by one so bit 0 stays free for SlotMask.Main. For example, Wing (13) gives 1
        /// &lt;&lt; 14, which is SlotMask.Wing, and UnDefined (-1) gives 1 &lt;&lt; 0, which is
        /// Main.
        /// </summary>
        public static int SlotToMask(Slot slot)
        {
            return 1 << ((int)slot + 1);
        }

        public static Transform FindSlotTransform(Transform trans, Slot slot, ModelInfoCache _mi = null)
        {
            Transform ret = null;
            if (null != trans)
            {
                // A cache the caller already has avoids the component lookup.
                ModelInfoCache mi = _mi ?? CachedMonoBehaviour.GetComponent<ModelInfoCache>(trans);
                if (null != mi)
                {
                    // When a cache exists, its answer is used even if it is null; the hierarchy
                    // search only runs when there is no cache.
                    ret = mi.GetSlot(slot);
                }
                else
                {                    
                    ret = Common.UnityUtils.SearchHierarchy(trans, SlotNames[(int)slot]);
                }
            }
            return ret;
        }

        public static Transform FindSlotTransform(Transform trans, string slotName, ModelInfoCache _mi = null)
        {
            Transform ret = null;
            if (null != trans)
            {
                ModelInfoCache mi = _mi ?? CachedMonoBehaviour.GetComponent<ModelInfoCache>(trans);
                if (null != mi)
                {
                    ret = mi.GetSlot(slotName);
                }
                else
                {
                    ret = Common.UnityUtils.SearchHierarchy(trans, slotName);
                }
            }
            return ret;
        }

        /// <summary>
        /// Unlike FindSlotTransform, a failed name search returns trans itself when fallback is
        /// true. A result from ModelInfoCache is returned as is, even when null, with no fallback.
        /// </summary>
        public static Transform GetSlotTransform(Transform trans, Slot slot, ModelInfoCache _mi = null, bool fallback = true)
        {
            Transform ret = null;
            if (null != trans)
            {
                ModelInfoCache mi = _mi ?? CachedMonoBehaviour.GetComponent<ModelInfoCache>(trans);
                if (null != mi)
                {
                    return mi.GetSlot(slot);
                }          
                ret = Common.UnityUtils.SearchHierarchy(trans, SlotNames[(int)slot]);
                if(null == ret && fallback)
                    return trans;
            }
            return ret;
        }
        /// <summary>
        /// Here the fallback to trans applies both to the cache result and to the hierarchy search.
        /// </summary>
        public static Transform GetSlotTransform(Transform trans, string slotName, ModelInfoCache _mi = null, bool fallback = true)
        {
            Transform ret = FindSlotTransform(trans,slotName,_mi);
            if (null == ret && fallback)
                return trans;
            return ret;
        }

        /// <summary>
        /// Creates any slot child that is missing, named after the slot, under trans and resets it
        /// through Common.UnityUtils.Reset. Slot children that already exist are left untouched.
        /// </summary>
        public static void AppendSlotsToTransform(Transform trans)
        {
            if (null != trans)
            {
                for (int i = 0; i < SlotNames.Length; i++)
                {
                    // A name with no '/' makes Transform.Find look only among direct children, so
                    // a deeper transform with the same name does not count.
                    Transform tempTrans = trans.Find(SlotNames[i]);
                    if (tempTrans == null)
                    {//can not find , create a new one
                        tempTrans = new GameObject(SlotNames[i]).transform;
                        tempTrans.parent = trans;
                        Common.UnityUtils.Reset(tempTrans);
                    }
                }
            }
        }
    }

}
