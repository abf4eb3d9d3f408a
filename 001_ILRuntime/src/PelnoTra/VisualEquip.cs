/*
 * Bundles a character's career, gender, player id and the integer ids of everything that shapes
 * its look into one value. That look covers the weapon, offhand, breastplate, mount and its
 * effects, awaken and polymorph states, enhance level, wings, totem, fashion overrides and body
 * and foot lights. The constructor fills every field in one call.
 */
using UnityEngine;

namespace PelnoTra
{
    /// <summary>
    /// Being a struct, each assignment or argument pass copies all fields, so changing a copy
    /// leaves the original untouched.
    /// </summary>
    public struct VisualEquip
    {
        public Career career;
        public Gender gender;
        public int weapon;
        public int offhand;
        public int breastplate;
        public int mountId;
        public int mountVFXLevel;
        public int mountStreamer;
        public int awaken;
        public int polymorphId;
        public int enhanceLevelId;
        public int wingId;
        public int totemId;
        /// <summary>
        /// The fashion ids, both light ids and playerID are optional trailing constructor
        /// parameters, so callers that omit them get 0.
        /// </summary>
        public int fashion_weapon;
        public int fashion_offhand;
        public int fashion_breastplate;
        public int fashion_wingId;
        public int lightBody;
        public int lightFoot;
        public ulong playerID;

        /// <summary>
        /// When adding a field, add a matching parameter and assignment here so callers can set it.
        /// </summary>
        public VisualEquip(
            Career career,
            Gender gender,
            int weapon,
            int offhand,
            int breastplate,
            int mountId,
            int mountVFXLevel,
            int mountStreamer,
            int awaken,
            int polymorphId,
            int enhanceLevelId,
            int wingId,
            int totemId,
            int fashion_weapon = 0,
            int fashion_offhand = 0,
            int fashion_breastplate = 0,
            int fashion_wingId = 0,
            int lightBody = 0,
            int lightFoot = 0,
            ulong playerID = 0)
        {
            this.career = career;
            this.gender = gender;
            this.weapon = weapon;
            this.offhand = offhand;
            this.breastplate = breastplate;
            this.mountId = mountId;
            this.awaken = awaken;
            this.polymorphId = polymorphId;
            this.enhanceLevelId = enhanceLevelId;
            this.wingId = wingId;
            this.totemId = totemId;
            this.mountVFXLevel = mountVFXLevel;
            this.mountStreamer = mountStreamer;
            this.fashion_weapon = fashion_weapon;
            this.fashion_offhand = fashion_offhand;
            this.fashion_breastplate = fashion_breastplate;
            this.fashion_wingId = fashion_wingId;
            this.lightBody = lightBody;
            this.lightFoot = lightFoot;
            this.playerID = playerID;
        }
    }
}
