/*
 * Maps asset paths to substitute paths for model and effect loading. ClassifyResource sorts a path
 * by its prefix and embedded substrings into a pool (VFX, Scene or UI) and a group name.
 * GetFallbackResourcePath, which Load installs as AssetLoader's fallback hook, turns that group
 * into a default model or a per-career player path. GetPlaceholderPath picks the original path, a
 * default model or an empty placeholder according to the LOD chosen by ResHolder.GetLower.
 * Per-career paths are read from s_playerModelPathGroup; Load invokes ResetAction while that table
 * is null, and Destroy nulls it again.
 */
using SolriTra;
using System.Collections.Generic;
using UnityEngine;
using PelroTo;
using System;

namespace PelnoTra
{

    /// <summary>
    /// The class is static, so the LOD levels, the player path table and the load history are
    /// shared by every caller in the process.
    /// </summary>
    public static class ModelPathMan
    {
        /// <summary>
        /// These prefixes are tested with an ordinal starts-with check in ClassifyResource: the VFX
        /// prefix gives pool "VFX", the Prefab prefix (or its replacement) gives pool "Scene", and
        /// the UI prefix gives pool "UI".
        /// </summary>
        public const string PrefabLeading = "Prefab";
        public const string VFXLeading = "VFX";
        public const string UILeading = "UI";

        /// <summary>
        /// Empty* paths are the lowest-detail substitutes: GetPlaceholderPath uses several of them
        /// at LOD2, and uses EmptyVFXModel at LOD1 or LOD2 for the effect groups it reduces.
        /// </summary>
        public const string EmptyVFXModel = "Default/PlaceHolder/VFX/PlaceHolder_VFXffect";
        public const string EmptyMonsterModel = "Default/PlaceHolder/Model/PlaceHolder_monster";
        public const string EmptyNpcModel = "Default/PlaceHolder/Model/PlaceHolder_npc";
        // orgnally, it use a "object" palce holder it to cover all group of same class
        // temporarily, I use a group with class 'artifact' 
        public const string EmptyObject = "Default/PlaceHolder/Model/PlaceHolder_artifact";
        public const string EmptyCarrierModel = "Default/PlaceHolder/Model/PlaceHolder_carrier";
        public const string EmptyWeaponModel = "Default/PlaceHolder/Model/PlaceHolder_weapon";
        public const string EmptyMount = "Default/PlaceHolder/Model/PlaceHolder_mount";
        public const string EmptyWing = "Default/PlaceHolder/Model/PlaceHolder_wing";
        /// <summary>
        /// Used for both the equipvfx and ring groups, at LOD1 and LOD2 alike, and by
        /// GetFallbackResourcePath for those same groups.
        /// </summary>
        public const string EmptyModelVFX = "Default/PlaceHolder/Model/PlaceHolder_equipvfx";
        /// <summary>
        /// EmptyTalisman, EmptyTotem, EmptyOther and EmptyObject hold the same string, so the
        /// magic, totem, object and other groups all end up on one placeholder path at LOD2.
        /// </summary>
        public const string EmptyTalisman = "Default/PlaceHolder/Model/PlaceHolder_artifact";
        public const string EmptyTotem = "Default/PlaceHolder/Model/PlaceHolder_artifact";
        public const string EmptyPlayerBody= "Default/PlaceHolder/Model/PlaceHolder_player";
        public const string EmptyOther = "Default/PlaceHolder/Model/PlaceHolder_artifact";

        // default model to remain in memory, that replace all black model
        public const string DefaultMountModel = "Prefab/role/mount/mount_1";
        /// <summary>
        /// Each Default* path is the LOD1 substitute in GetPlaceholderPath and the fallback in
        /// GetFallbackResourcePath for its matching group; for example, group "monster" maps to
        /// this path.
        /// </summary>
        public const string DefaultMonsterModel = "Prefab/role/monster/m_3";
        public const string DefaultTalismanModel = "Prefab/role/magic/artifact_10001";
        public const string DefaultTotemModel = "Prefab/role/totem/totem_10001";
        public const string DefaultObjectModel = "Prefab/role/object/object_1";
        public const string DefaultOtherModel = "Prefab/other/other_4";
        public const string DefaultNpcModel = "Prefab/role/npc/npc_105";
        public const string DefaultWingModel = "Prefab/role/wing/wing_x_1";

        // migrate to own char-models
        public const string PlayerPrefabLeading = "Prefab/role/player_";

        /// <summary>
        /// Holds, for one career, the base body, weapon, offhand and wing paths plus the body model
        /// names; entries of s_playerModelPathGroup supply the per-career results of the lookups
        /// below.
        /// </summary>
        public class PlayerModelPathGroup
        {
            public Career career;
            public string baseMaleBodyPath = string.Empty;
            public string baseFemaleBodyPath = string.Empty;
            public string baseWeaponPath = string.Empty;
            public string baseOffhandPath = string.Empty;
            public string baseMaleBodyModelName = string.Empty;
            public string baseFemaleBodyModelName = string.Empty;
            public string baseWeaponModelName = string.Empty;
            public string baseOffhandModelName = string.Empty;
            public string baseWingModelPath = string.Empty;

            /// <summary>
            /// Builds a multi-line dump of the career and of the male body, weapon, offhand and
            /// wing paths for logging.
            /// </summary>
            public override string ToString()
            {
                return string.Format(string.Concat("Dump player's base models path:",
                    "\r\n                    career : {0},",
                    "\r\n                    baseBodyPath: {1},",
                    "\r\n                    baseWeaponPath: {2},",
                    "\r\n                    baseOffhandPath: {3},",
                    "\r\n                    baseWingPath :{4}"),
                    career,
                    baseMaleBodyPath,
                    baseWeaponPath,
                    baseOffhandPath,
                    baseWingModelPath);
            }

            public void Check()
            {
                LogFile.Instance.Log(ToString());
            }
        }

        /// <summary>
        /// Includes the per-career names that GetPlayerVFXGroupName returns (qs, mfs, ck, ll)
        /// alongside the shared group names.
        /// </summary>
        public static string[] VFXGroupsName = { "default", "scene", "buff", "carrier", "ck", "mfs", "qs", "ll", "eternal" };

        // cache the length of VFX string to accelerate
        private static readonly int VFXLeadingLen = VFXLeading.Length;
        /// <summary>
        /// Searches for group markers start at these offsets, just past the prefix; for
        /// "UI/NewPanel/login" the search for "/NewPanel" starts at index 2 and matches there.
        /// </summary>
        private static readonly int UILeadingLen = UILeading.Length;
        private static readonly int PlayerPrefabLeadingLen = PlayerPrefabLeading.Length;

        /// <summary>
        /// This is the global model LOD; for Scene-pool paths, GetPlaceholderPath combines it with
        /// the caller's LOD through ResHolder.GetLower.
        /// </summary>
        private static ModelLODLevel s_curModelLOD = ModelLODLevel.LOD0;
        public static ModelLODLevel playerModelLODLevel
        {
            get { return s_curModelLOD; }
            set { s_curModelLOD = value; }
        }
        /// <summary>
        /// This is the global effect LOD, used the same way for VFX-pool paths.
        /// </summary>
        private static ModelLODLevel s_curEffectLOD = ModelLODLevel.LOD0;
        public static ModelLODLevel playerEffectLODLevel
        {
            get { return s_curEffectLOD; }
            set { s_curEffectLOD = value; }
        }

        /// <summary>
        /// Load invokes this without a null check while s_playerModelPathGroup is null, so it must
        /// be assigned before Load runs in that state.
        /// </summary>
        public static System.Action ResetAction = null;

        /// <summary>
        /// Indexed by (int)Career for player body and weapon lookups, and by the numeric suffix of
        /// the wing groups wing_1 to wing_5; GetPlayerModelPathGroup and
        /// GetPlayerDefaultBodyModelName compare against its length before indexing.
        /// </summary>
        public static PlayerModelPathGroup[] s_playerModelPathGroup = null;

        /// <summary>
        /// Model ids come in pairs per career: 1-2 Begin, 3-4 Feather, 5-6 Cloud, 7-8 Nether, 9-10
        /// Broadsword; any other id, including 0, gives Undefine.
        /// </summary>
        private static Career GetPlayerCareerFromModel(int id)
        {
            switch(id)
            {
                case 1:
                case 2:
                    return Career.Begin;
                case 3:
                case 4:
                    return Career.Feather;
                case 5:
                case 6:
                    return Career.Cloud;
                case 7:
                case 8:
                    return Career.Nether;
                case 9:
                case 10:
                    return Career.Broadsword;
            }
            return Career.Undefine;
        }

        /// <summary>
        /// Within 1 to 10, odd ids are Female and even ids are Male, so id 7 is a female Nether
        /// model; ids outside that range give Undefine.
        /// </summary>
        private static Gender GetPlayerGenderFromModel(int id)
        {
            switch (id)
            {
                case 1:
                case 3:
                case 5:
                case 7:
                case 9:
                    return Gender.Female;
                case 2:
                case 4:
                case 6:
                case 8:
                case 10:
                    return Gender.Male;
            }
            return Gender.Undefine;
        }

        /// <summary>
        /// Parses the digits after the last underscore of a group name and maps them with the two
        /// helpers: "player_3" gives Feather and Female, while "w_left_4" gives Feather and Male. A
        /// suffix that does not parse leaves both outputs Undefine.
        /// </summary>
        private static void _FromGroup(string groupName, out Career career, out Gender gender)
        {
            int id = -1;

            gender = Gender.Undefine;
            career = Career.Undefine;
            if (int.TryParse(groupName.Substring(groupName.LastIndexOf('_') + 1), out id))
            {
                gender = GetPlayerGenderFromModel(id);
                career = GetPlayerCareerFromModel(id);
            }
        }

        /// <summary>
        /// Records the load history for one group: the set of recorded paths and the pool the group
        /// belongs to.
        /// </summary>
        class RecordGroup
        {
            /// <summary>
            /// Because this is a HashSet, a repeated path is stored only once.
            /// </summary>
            public HashSet<string> loadHistory = new HashSet<string>();
            public string poolName = string.Empty;
        }

        /// <summary>
        /// Keyed by group name; ClearHistoryRecord and Destroy empty it.
        /// </summary>
        private static Dictionary<string, RecordGroup> s_loadedHistoryRecord = new Dictionary<string, RecordGroup>();

        private static void ClearHistoryRecord()
        {
            s_loadedHistoryRecord.Clear();
        }

        /// <summary>
        /// Assigns GetFallbackResourcePath as AssetLoader's fallback hook, so the loader can ask
        /// this class for a substitute path; Load calls this on every invocation.
        /// </summary>
        private static void Create()
        {
            AssetLoader.GetFallbackResourcePathHookFunc = new AssetLoader.GetFallbackResourcePathHook(GetFallbackResourcePath);
        }

        /// <summary>
        /// Nulls the player table and empties the load history; a later Load invokes ResetAction
        /// again because the table is then null.
        /// </summary>
        public static void Destroy()
        {
            s_playerModelPathGroup = null;
            s_loadedHistoryRecord.Clear();
        }

        public static void Load()
        {
            Create();
            // ResetAction runs only when the table is absent, so repeated Load calls re-register
            // the hook without running it again.
            if (null == s_playerModelPathGroup)
            {
                ResetAction();
            }
        }

        /// <summary>
        /// Returns the per-career VFX group name; Broadsword and Undefine fall through every branch
        /// and yield null.
        /// </summary>
        private static string GetPlayerVFXGroupName(Career career)
        {
            string group = null;
            if (Career.Begin == career)
            {
                group = "qs";
            }
            else if (Career.Nether == career)
            {
                group = "mfs";
            }
            else if (Career.Cloud == career)
            {
                group = "ck";
            }
            else if (Career.Feather == career)
            {
                group = "ll";
            }

            return group;
        }

        /// <summary>
        /// Works as get-or-create: poolName is stored only when the entry is created, so a later
        /// call with a different pool name returns the existing entry unchanged.
        /// </summary>
        private static RecordGroup GetGroup(string groupName, string poolName = null)
        {
            RecordGroup group = null;
            if (!s_loadedHistoryRecord.TryGetValue(groupName, out group))
            {
                group = new RecordGroup();
                group.poolName = poolName;
                s_loadedHistoryRecord.Add(groupName, group);
            }
            return group;
        }

        /// <summary>
        /// Does a lookup only: it returns null when the group has no entry and never inserts one.
        /// </summary>
        private static RecordGroup TryGetGroup(string groupName, string poolName = null)
        {
            RecordGroup group = null;
            s_loadedHistoryRecord.TryGetValue(groupName, out group);
            return group;
        }

        /// <summary>
        /// Sorts a path into a pool and a group by its prefix and embedded substrings, and returns
        /// true only when both outputs are set. For example, a UI path without "/NewPanel" gets
        /// pool "UI" but a null group, so the result is false, while a Prefab-led path always gets
        /// a group because unmatched ones become "default".
        /// </summary>
        public static bool ClassifyResource(string filePath, out string poolName, out string groupName)
        {
            poolName = null;
            groupName = null;

            bool traversed = false;
            // leading is the prefix tested for Scene-pool paths; it starts as the Prefab prefix
            // and may be swapped for the replacement prefix from PrefabLoader.
            string leading = PrefabLeading;
            while (!traversed)
            {
                // The VFX prefix is checked before the Scene prefix, so a path starting with it is
                // never treated as a prefab.
                if (Common.StringUtils.StartsWith_Ordinal(filePath, VFXLeading))
                {
                    poolName = VFXLeading;
                    // Markers are matched as substrings anywhere after the prefix, and the first
                    // match in this order wins: "VFX/buff/scene_fire" becomes "buff" even though
                    // it also contains "/scene". Paths that match none of them fall to "default".
                    if (-1 != filePath.IndexOf("/buff", VFXLeadingLen))
                        groupName = "buff";
                    else if (-1 != filePath.IndexOf("/carrier", VFXLeadingLen))
                        groupName = "carrier";
                    else if (-1 != filePath.IndexOf("/jz", VFXLeadingLen))
                        groupName = "jz";
                    else if (-1 != filePath.IndexOf("/ym", VFXLeadingLen))
                        groupName = "ym";
                    else if (-1 != filePath.IndexOf("/ys", VFXLeadingLen))
                        groupName = "ys";
                    else if (-1 != filePath.IndexOf("/jy", VFXLeadingLen))
                        groupName = "jy";
                    else if (-1 != filePath.IndexOf("/cx", VFXLeadingLen))
                        groupName = "cx";
                    else if (-1 != filePath.IndexOf("/hm", VFXLeadingLen))
                        groupName = "hm";
                    else if (-1 != filePath.IndexOf("/ly", VFXLeadingLen))
                        groupName = "ly";
                    else if (-1 != filePath.IndexOf("/scene", VFXLeadingLen))
                        groupName = "scene";
                    else if (-1 != filePath.IndexOf("/equip", VFXLeadingLen))
                        groupName = "equip";
                    else if (-1 != filePath.IndexOf("/eternal", VFXLeadingLen))
                        groupName = "eternal";
                    else
                        groupName = "default";
                }
                else if (Common.StringUtils.StartsWith_Ordinal(filePath, leading))
                {
                    // remove leading in order to reduce comparator traversing length
                    int pos = leading.Length;
                    // Every path starting with the current leading prefix lands in the Scene pool,
                    // whatever group it gets.
                    poolName = "Scene";

                    int playerPos = -1;
                    // Order matters because matching is by substring: a path containing both
                    // "/role/monster" and "/other" becomes "monster".
                    if (-1 != filePath.IndexOf("/role/monster", pos))
                    {
                        groupName = "monster";
                    }
                    else if (-1 != (playerPos = filePath.IndexOf("/role/player_", pos)))
                    {
                        // newPos is the player prefix length, shifted by the difference between
                        // the current leading length and the Prefab length; with the Prefab prefix
                        // it is 19, so the substring starts right after "player_".
                        int newPos = PlayerPrefabLeadingLen;
                        newPos += pos - PrefabLeading.Length;
                        // For example, "Prefab/role/player_1/player_1_3" gives "1/player_1_3",
                        // which splits on '/' and '_' into [1, player, 1, 3];
                        // "Prefab/role/player_1/w_1_105" gives [1, w, 1, 105].
                        string[] parts = filePath.Substring(newPos).Split('/', '_');
                        // Only the four-part shape is classified; any other shape, a non-numeric
                        // last part, or a second part other than "player" or "w" leaves groupName
                        // null, which later becomes "default".
                        if (parts.Length == 4)
                        {
                            int plyInd = -1;
                            if (int.TryParse(parts[3], out plyInd))
                            {
                                // Body parts become "player_<n>" from the third part, so [1,
                                // player, 1, 3] gives "player_1".
                                if (parts[1].Equals("player"))
                                    groupName = string.Format("{0}_{1}", parts[1], parts[2]);
                                else if (parts[1].Equals("w"))
                                {
                                    // A weapon index below 100 is the right hand and 100 or above
                                    // is the left: [1, w, 1, 105] gives "w_left_1", and [1, w, 2,
                                    // 7] gives "w_right_2".
                                    if (plyInd < 100)
                                        groupName = string.Format("{0}_right_{1}", parts[1], parts[2]);
                                    else
                                        groupName = string.Format("{0}_left_{1}", parts[1], parts[2]);
                                }
                            }
                        }
                    }
                    else if (-1 != filePath.IndexOf("/role/mount", pos))
                    {
                        groupName = "mount";
                    }
                    else if (-1 != filePath.IndexOf("/role/wing", pos))
                    {
                        // The split starts at the leading offset, so "Prefab/role/wing/wing_3_2"
                        // gives ["", role, wing, wing, 3, 2] and the group "wing_3", while
                        // "wing_x_1" gives "wing_x"; shorter splits leave the group null.
                        string[] group = filePath.Substring(pos).Split('/', '_');
                        if (null != group && group.Length > 4)
                        {
                            groupName = string.Format("{0}_{1}", group[3], group[4]);
                        }
                    }
                    else if (-1 != filePath.IndexOf("/role/npc", pos))
                    {
                        groupName = "npc";
                    }
                    else if (-1 != filePath.IndexOf("/object", pos))
                    {
                        groupName = "object";
                    }
                    else if (-1 != filePath.IndexOf("/equipvfx", pos))
                    {
                        groupName = "equipvfx";
                    }
                    else if (-1 != filePath.IndexOf("/ring", pos) || -1 != filePath.IndexOf("/Halo", pos))
                    {
                        groupName = "ring";
                    }
                    else if (-1 != filePath.IndexOf("/role/magic", pos))
                    {
                        groupName = "magic";
                    }
                    else if (-1 != filePath.IndexOf("/role/totem", pos))
                    {
                        groupName = "totem";
                    }
                    else if (-1 != filePath.IndexOf("/other", pos))
                    {
                        groupName = "other";
                    }
                    // Any Scene path that matches none of the markers, or that was not parsed as a
                    // player or wing path, gets "default".
                    groupName = groupName ?? "default";
                }
                else if (Common.StringUtils.StartsWith_Ordinal(filePath, UILeading))
                {
                    // UI paths get a group only when they contain "/NewPanel"; otherwise groupName
                    // stays null and the method returns false.
                    poolName = UILeading;
                    if (-1 != filePath.IndexOf("/NewPanel", UILeadingLen))
                        groupName = "panel";
                }

                // just traverse once and simply replace path
                if (!traversed)
                {
                    traversed = true;
                    // && binds tighter than ||. A set pool with group "default" still satisfies
                    // the second clause, and a set pool with a null group satisfies the first, so
                    // the condition holds whenever a pool was assigned; only an unrecognised
                    // prefix goes on to the replacement lookup.
                    if (null != poolName && groupName != "default" || !string.IsNullOrEmpty(groupName))
                        break;
                    else
                    {
                        leading = PrefabLeading;
                        // leading takes the pair's value only when the key equals the Prefab
                        // prefix and the value is non-empty.
                        KeyValuePair<string, string> ioPair = PrefabLoader.GetReplacementPathPair();
                        if (!string.IsNullOrEmpty(ioPair.Key) && PrefabLeading.Equals(ioPair.Key) && !string.IsNullOrEmpty(ioPair.Value))
                            leading = ioPair.Value;
                        else
                            break;
                    }
                }
            }

            return null != poolName && null != groupName;
        }

        /// <summary>
        /// Create hands this hook to AssetLoader. It classifies the path and maps the group to a
        /// fixed default model or, for player and wing groups, to a path from
        /// s_playerModelPathGroup; LOD plays no part here.
        /// </summary>
        public static string GetFallbackResourcePath(string filePath)
        {
            string groupName = null;
            string poolName = null;

            string path = string.Empty;
            if (ClassifyResource(filePath, out poolName, out groupName))
            {
#region Process prefab group
                if ("monster" == groupName)
                {
                    path = DefaultMonsterModel;
                }
                else if (groupName == "wing_1" ||
                        groupName == "wing_2" ||
                        groupName == "wing_3" ||
                        groupName == "wing_4" ||
                        groupName == "wing_5")
                {
                    // The wing number indexes the player table directly, so "wing_3" reads
                    // s_playerModelPathGroup[3].baseWingModelPath; a suffix that does not parse
                    // leaves the path empty.
                    string strId = groupName.Substring(groupName.LastIndexOf('_') + 1);
                    int id = 0;
                    if (int.TryParse(strId, out id))
                        path = s_playerModelPathGroup[id].baseWingModelPath;
                }
                else if ("wing_x" == groupName)
                {
                    path = DefaultWingModel;
                }
                else if ("npc" == groupName)
                {
                    path = DefaultNpcModel;
                }
                else if ("mount" == groupName)
                {
                    path = DefaultMountModel;
                }
                else if ("object" == groupName)
                {
                    path = DefaultObjectModel;
                }
                else if ("other" == groupName)
                {
                    path = DefaultOtherModel;
                }
                else if ("equipvfx" == groupName)
                {
                    path = EmptyModelVFX;
                }
                else if ("ring" == groupName)
                {
                    path = EmptyModelVFX;
                }
                else if ("magic" == groupName)
                {
                    path = DefaultTalismanModel;
                }
                else if ("totem" == groupName)
                {
                    path = DefaultTotemModel;
                }
                else if ("player_1" == groupName)
                {
                    // player_1 through player_8 follow the model-id pairing: odd ids read the
                    // female body path and even ids read the male one, for the career of that
                    // pair.
                    path = s_playerModelPathGroup[(int)Career.Begin].baseFemaleBodyPath;
                }
                else if ("player_2" == groupName)
                {
                    path = s_playerModelPathGroup[(int)Career.Begin].baseMaleBodyPath;
                }
                else if ("player_3" == groupName)
                {
                    path = s_playerModelPathGroup[(int)Career.Feather].baseFemaleBodyPath;
                }
                else if ("player_4" == groupName)
                {
                    path = s_playerModelPathGroup[(int)Career.Feather].baseMaleBodyPath;
                }
                else if ("player_5" == groupName)
                {
                    path = s_playerModelPathGroup[(int)Career.Cloud].baseFemaleBodyPath;
                }
                else if ("player_6" == groupName)
                {
                    path = s_playerModelPathGroup[(int)Career.Cloud].baseMaleBodyPath;
                }
                else if ("player_7" == groupName)
                {
                    path = s_playerModelPathGroup[(int)Career.Nether].baseFemaleBodyPath;
                }
                else if ("player_8" == groupName)
                {
                    path = s_playerModelPathGroup[(int)Career.Nether].baseMaleBodyPath;
                }
                else if ("player_9" == groupName)
                {
                    path = s_playerModelPathGroup[(int)Career.Broadsword].baseMaleBodyPath;
                }
                else if ("player_10" == groupName)
                {
                    path = s_playerModelPathGroup[(int)Career.Broadsword].baseMaleBodyPath;
                }
                else if ("w_right_1" == groupName)
                {
                    // Right-hand weapon groups map their suffix to a career by this fixed table: 1
                    // Begin, 2 Nether, 3 Cloud, 4 Feather, 5 Broadsword.
                    path = s_playerModelPathGroup[(int)Career.Begin].baseWeaponPath;
                }
                else if ("w_right_2" == groupName)
                {
                    path = s_playerModelPathGroup[(int)Career.Nether].baseWeaponPath;
                }
                else if ("w_right_3" == groupName)
                {
                    path = s_playerModelPathGroup[(int)Career.Cloud].baseWeaponPath;
                }
                else if ("w_right_4" == groupName)
                {
                    path = s_playerModelPathGroup[(int)Career.Feather].baseWeaponPath;
                }
                else if ("w_right_5" == groupName)
                {
                    path = s_playerModelPathGroup[(int)Career.Broadsword].baseWeaponPath;
                }
                else if ("w_left_1" == groupName)
                {
                    // Left-hand groups use the same suffix-to-career table but read the offhand
                    // path.
                    path = s_playerModelPathGroup[(int)Career.Begin].baseOffhandPath;
                }
                else if ("w_left_2" == groupName)
                {
                    path = s_playerModelPathGroup[(int)Career.Nether].baseOffhandPath;
                }
                else if ("w_left_3" == groupName)
                {
                    path = s_playerModelPathGroup[(int)Career.Cloud].baseOffhandPath;
                }
                else if ("w_left_4" == groupName)
                {
                    path = s_playerModelPathGroup[(int)Career.Feather].baseOffhandPath;
                }
                else if ("w_left_5" == groupName)
                {
                    path = s_playerModelPathGroup[(int)Career.Broadsword].baseOffhandPath;
                }
#endregion
            }

            // The path stays empty when classification fails or the group has no entry here, for
            // example "default", "panel" or any VFX group.
            return path;
        }

        /// <summary>
        /// Returns the body model name for a career: the male name for Gender.Male and the female
        /// name for every other gender value. An Undefine career, or a career value at or past the
        /// table length, gives an empty string.
        /// </summary>
        public static string GetPlayerDefaultBodyModelName(Career career, Gender gender)
        {
            if (Career.Undefine != career)
            {
                if ((int)career >= s_playerModelPathGroup.Length)
                    return string.Empty;
                else
                {
                    if (Gender.Male == gender)
                        return s_playerModelPathGroup[(int)career].baseMaleBodyModelName;
                    return s_playerModelPathGroup[(int)career].baseFemaleBodyModelName;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Chooses what to load in place of filePath for the effective LOD. Scene groups return
        /// filePath at LOD0, a Default* model at LOD1 and an Empty* placeholder at LOD2, while the
        /// listed VFX groups return EmptyVFXModel above LOD0. The original path is turned into an
        /// empty string at the end, so an empty result means load as requested.
        /// </summary>
        public static string GetPlaceholderPath(string filePath, out ModelLODLevel lod, ModelLODLevel userLod)
        {
            string groupName = null;
            string poolName = null;

            string path = string.Empty;
            // lod stays LOD0 when classification fails or the pool is UI, since only the Scene and
            // VFX branches assign it.
            lod = ModelLODLevel.LOD0;
            if (ClassifyResource(filePath, out poolName, out groupName))
            {
                if ("Scene" == poolName)
                {
                    // The effective LOD comes from ResHolder.GetLower over the global model LOD
                    // and the caller's LOD; the caller also gets it back through lod.
                    lod = ResHolder.GetLower(s_curModelLOD, userLod);
                    if ("monster" == groupName)
                    {
                        // Only the three named levels assign path; any other level leaves it
                        // empty.
                        switch (lod)
                        {
                            case ModelLODLevel.LOD1:
                                path = DefaultMonsterModel;
                                break;
                            case ModelLODLevel.LOD2:
                                path = EmptyMonsterModel;
                                break;
                            case ModelLODLevel.LOD0:
                                path = filePath;
                                break;
                        }
                    }
                    else if ("npc" == groupName)
                    {
                        switch (lod)
                        {
                            case ModelLODLevel.LOD0:
                                path = filePath;
                                break;
                            case ModelLODLevel.LOD1:
                                path = DefaultNpcModel;
                                break;
                            case ModelLODLevel.LOD2:
                                path = EmptyNpcModel;
                                break;
                        }
                    }
                    else if ("mount" == groupName)
                    {
                        switch (lod)
                        {
                            case ModelLODLevel.LOD0:
                                path = filePath;
                                break;
                            case ModelLODLevel.LOD1:
                                path = DefaultMountModel;
                                break;
                            case ModelLODLevel.LOD2:
                                path = EmptyMount;
                                break;
                        }
                    }
                    else if ("magic" == groupName)
                    {
                        switch (lod)
                        {
                            case ModelLODLevel.LOD0:
                                path = filePath;
                                break;
                            case ModelLODLevel.LOD1:
                                path = DefaultTalismanModel;
                                break;
                            case ModelLODLevel.LOD2:
                                path = EmptyTalisman;
                                break;
                        }
                    }
                    else if ("totem" == groupName)
                    {
                        switch (lod)
                        {
                            case ModelLODLevel.LOD0:
                                path = filePath;
                                break;
                            case ModelLODLevel.LOD1:
                                path = DefaultTotemModel;
                                break;
                            case ModelLODLevel.LOD2:
                                path = EmptyTotem;
                                break;
                        }
                    }
                    else if (groupName == "wing_1" ||
                        groupName == "wing_2" ||
                        groupName == "wing_3" ||
                        groupName == "wing_4" ||
                        groupName == "wing_5")
                    {
                        switch (lod)
                        {
                            case ModelLODLevel.LOD0:
                                path = filePath;
                                break;
                            case ModelLODLevel.LOD1:
                                {
                                    // As in the fallback, the wing number indexes the player
                                    // table, so at LOD1 "wing_2" loads
                                    // s_playerModelPathGroup[2].baseWingModelPath.
                                    string strId = groupName.Substring(groupName.LastIndexOf('_') + 1);
                                    int id = 0;
                                    if (int.TryParse(strId, out id))
                                        path = s_playerModelPathGroup[id].baseWingModelPath;
                                }
                                break;
                            case ModelLODLevel.LOD2:
                                path = EmptyWing;
                                break;
                        }
                    }
                    else if ("wing_x" == groupName)
                    {
                        switch (lod)
                        {
                            case ModelLODLevel.LOD0:
                                path = filePath;
                                break;
                            case ModelLODLevel.LOD1:
                                path = DefaultWingModel;
                                break;
                            case ModelLODLevel.LOD2:
                                path = EmptyWing;
                                break;
                        }
                    }
                    else if (groupName == "player_0" ||
                        groupName == "player_1" ||
                        groupName == "player_2" ||
                        groupName == "player_3" ||
                        groupName == "player_4" ||
                        groupName == "player_5" ||
                        groupName == "player_6" ||
                        groupName == "player_7" ||
                        groupName == "player_8" ||
                        groupName == "player_9" ||
                        groupName == "player_10")
                    {
                        switch (lod)
                        {
                            case ModelLODLevel.LOD0:
                                path = filePath;
                                break;
                            case ModelLODLevel.LOD1:
                                {
                                    Gender gender = Gender.Undefine;
                                    Career career = Career.Undefine;
                                    // Career and gender come from the numeric suffix: "player_4"
                                    // gives Feather and Male, so LOD1 loads that career's base
                                    // male body.
                                    _FromGroup(groupName, out career, out gender);
                                    if (Gender.Female == gender)
                                        path = s_playerModelPathGroup[(int)career].baseFemaleBodyPath;
                                    else
                                        path = s_playerModelPathGroup[(int)career].baseMaleBodyPath;
                                }
                                break;
                            case ModelLODLevel.LOD2:
                                path = EmptyPlayerBody;
                                break;
                        }
                    }
                    else if (groupName == "w_right_1" ||
                        groupName == "w_right_2" ||
                        groupName == "w_right_3" ||
                        groupName == "w_right_4" ||
                        groupName == "w_right_5" ||
                        groupName == "w_right_6" ||
                        groupName == "w_right_7" ||
                        groupName == "w_right_8" ||
                        groupName == "w_right_9" ||
                        groupName == "w_right_10")
                    {
                        switch (lod)
                        {
                            case ModelLODLevel.LOD0:
                                path = filePath;
                                break;
                            case ModelLODLevel.LOD1:
                                {
                                    Gender gender = Gender.Undefine;
                                    Career career = Career.Undefine;
                                    // Here the career comes from the id pairing in _FromGroup, so
                                    // "w_right_3" reads the Feather weapon path.
                                    _FromGroup(groupName, out career, out gender);
                                    path = s_playerModelPathGroup[(int)career].baseWeaponPath;
                                }
                                break;
                            case ModelLODLevel.LOD2:
                                path = EmptyWeaponModel;
                                break;
                        }
                    }
                    else if (groupName == "w_left_1" ||
                        groupName == "w_left_2" ||
                        groupName == "w_left_3" ||
                        groupName == "w_left_4" ||
                        groupName == "w_left_5" ||
                        groupName == "w_left_6" ||
                        groupName == "w_left_7" ||
                        groupName == "w_left_8" ||
                        groupName == "w_left_9" ||
                        groupName == "w_left_10")
                    {
                        switch (lod)
                        {
                            case ModelLODLevel.LOD0:
                                path = filePath;
                                break;
                            case ModelLODLevel.LOD1:
                                {
                                    Gender gender = Gender.Undefine;
                                    Career career = Career.Undefine;
                                    // Uses the same suffix-to-career pairing as the right-hand
                                    // branch but reads the offhand path; both hands share
                                    // EmptyWeaponModel at LOD2.
                                    _FromGroup(groupName, out career, out gender);
                                    path = s_playerModelPathGroup[(int)career].baseOffhandPath;
                                }
                                break;
                            case ModelLODLevel.LOD2:
                                path = EmptyWeaponModel;
                                break;
                        }
                    }
                    else if ("object" == groupName)
                    {
                        switch (lod)
                        {
                            case ModelLODLevel.LOD0:
                                path = filePath;
                                break;
                            case ModelLODLevel.LOD1:
                                path = DefaultObjectModel;
                                break;
                            case ModelLODLevel.LOD2:
                                // The object and other groups reuse EmptyTalisman at LOD2, which
                                // holds the same string as EmptyObject and EmptyOther.
                                path = EmptyTalisman;
                                break;
                        }
                    }
                    else if ("other" == groupName)
                    {
                        switch (lod)
                        {
                            case ModelLODLevel.LOD0:
                                path = filePath;
                                break;
                            case ModelLODLevel.LOD1:
                                path = DefaultOtherModel;
                                break;
                            case ModelLODLevel.LOD2:
                                path = EmptyTalisman;
                                break;
                        }
                    }
                    else if ("equipvfx" == groupName)
                    {
                        switch (lod)
                        {
                            case ModelLODLevel.LOD0:
                                path = filePath;
                                break;
                            case ModelLODLevel.LOD1:
                            case ModelLODLevel.LOD2:
                                // Equipment effects and rings have no middle level: LOD1 and LOD2
                                // both give EmptyModelVFX.
                                path = EmptyModelVFX;
                                break;
                        }
                    }
                    else if ("ring" == groupName)
                    {
                        switch (lod)
                        {
                            case ModelLODLevel.LOD0:
                                path = filePath;
                                break;
                            case ModelLODLevel.LOD1:
                            case ModelLODLevel.LOD2:
                                path = EmptyModelVFX;
                                break;
                        }
                    }
                }
                else if (VFXLeading == poolName)
                {
                    // Effects use the global effect LOD instead of the model LOD.
                    lod = ResHolder.GetLower(s_curEffectLOD, userLod);
                    // Only these groups are reduced; every other VFX group keeps an empty result
                    // at all levels, which means the original is loaded.
                    if (groupName == "qs" || groupName == "mfs" || groupName == "ck" || groupName == "ll" || groupName == "buff" || groupName == "carrier")
                    {
                        switch (lod)
                        {
                            case ModelLODLevel.LOD0:
                                path = filePath;
                                break;
                            case ModelLODLevel.LOD1:
                            case ModelLODLevel.LOD2:
                                path = EmptyVFXModel;
                                break;
                        }
                    }
                }
            }

            // Equal paths mean no substitution, reported as an empty string; for example, a
            // monster path at LOD0 returns empty rather than itself.
            if (path == filePath)
                path = string.Empty;

            return path;
        }


        /// <summary>
        /// Starts an asynchronous load; when the callback gets a holder that tests true, it passes
        /// that holder's GameObject transform straight to PrefabLoader.Unload, so the caller
        /// receives no object.
        /// </summary>
        public static void AsyncRequireLoadForLua(string resourcesPath)
        {
            PrefabLoader.LoadModelFromFileAsync(resourcesPath, delegate (ResHolder resholder)
            {
                if (resholder)
                {
                    Transform objTrans = resholder.go.transform;
                    PrefabLoader.Unload(ref objTrans);
                }
            });
        }

        /// <summary>
        /// Returns null when index is at or past the table length.
        /// </summary>
        public static PlayerModelPathGroup GetPlayerModelPathGroup(int index)
        {
            if (index >= s_playerModelPathGroup.Length)
                return null;
            return s_playerModelPathGroup[index];
        }
    }
}
