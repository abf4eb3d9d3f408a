/*
 * Character skin tests plus the P1Engine helper that resets engine-wide state before each test.
 * Each test constructor resets the engine loop, selects the test assets and re-registers the
 * global update proxies and asset cache; Dispose drops frame-time statistics. Loading tests drive
 * frames by calling Update on the skin and then EngineLoop.Frame, for at least two iterations and
 * at most 30, stopping once isLoading is false. Static callbacks set on EntitySkin, EquipTool,
 * RoleSkin and SkinUtils are cleared in finally blocks so they don't reach other tests.
 */
using System;
using System.Collections.Generic;
using PelnoTra;
using PelroTo;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Used by this class and by P1ServicesTests to reset state that outlives a single test.
    /// </summary>
    static class P1Engine
    {
        /// <summary>
        /// As the launcher does: the global update proxies take registrations, and the asset
        /// cache (a plain singleton that registered with the proxies of an earlier test's scene)
        /// starts again and registers its tick.
        /// </summary>
        public static void StartGlobalUpdates()
        {
            // All three update phases get their registers before the asset cache is recreated,
            // because Create registers the cache's tick.
            Common.UnityUtils.SetGlobalPreUpdateRegister(PreUpdateProxy.GetRegs());
            Common.UnityUtils.SetGlobalUpdateRegister(UpdateProxy.GetRegs());
            Common.UnityUtils.SetGlobalLateUpdateRegister(LateUpdateProxy.GetRegs());
            // Destroy before Create, so the tick registered is that of a new instance rather than
            // the earlier test's.
            Singleton<SolriTra.AssetManager>.Destroy();
            Singleton<SolriTra.AssetManager>.Create();
            // work an earlier test's scene left queued would keep the queue from registering again
            foreach (var field in new[] { "m_excActions", "m_excDeferredActions" })
                foreach (var list in (System.Collections.IList[])typeof(SolriTra.DeferredActionQueue)
                    .GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null))
                    list.Clear();
            // pools of an earlier test's scene are gone with it
            foreach (var name in new List<string>(PoolManager.Pools.Keys))
                if (PoolManager.Pools[name] == null)
                    PoolManager.Pools.Remove(name);
            // the prefab loader keeps its scene pool; this scene's one takes its place
            Assert.NotNull(PrefabLoader.pool);
        }

        /// <summary>
        /// Leaves no frame-time statistics behind: they would go on measuring from this test's
        /// frames when a later test starts them again.
        /// </summary>
        public static void Finish()
        {
            Singleton<SolriTra.FrameTimeStat>.Destroy();
        }
    }

    /// <summary>
    /// 001's character skins: equipment attach, model path rules, the role skin loading its body,
    /// weapon and mount from Resources, the UI variants, preload pins and the VFX limits.
    /// </summary>
    public class P1CharacterTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this runs before every test, in this
        /// order: loop reset, asset selection, then global updates.
        /// </summary>
        public P1CharacterTests()
        {
            EngineLoop.Reset();
            P3Assets.Use();
            P1Engine.StartGlobalUpdates();
        }

        public void Dispose()
        {
            P1Engine.Finish();
        }

        /// <summary>
        /// Records the EquipType of each visual change and counts the "just done" notifications; it
        /// supplies no resource paths of its own.
        /// </summary>
        sealed class Plugin : IEntitySkinPlugin
        {
            public readonly List<int> visualChanges = new List<int>();
            public int done;
            public void OnEquipChanged(EntitySkin.EquipInfoData e) { }
            public void OnEquipVisualChanged(EntitySkin.EquipInfoData e) { visualChanges.Add(e.type); }
            public void OnEquipVisualChangeJustDone() { ++done; }
            public string GetEquipResourcePath(EntitySkin.EquipInfoData e) { return ""; }
        }

        /// <summary>
        /// A bare body with the five slot children the equip code looks up by name.
        /// </summary>
        static Transform Body()
        {
            var body = new GameObject("body").transform;
            foreach (var name in new[] { "slot_r", "slot_l", "slot_hit", "slot_origin", "slot_p" })
                new GameObject(name).transform.SetParent(body, false);
            return body;
        }

        [Fact]
        public void EquipToolHangsWeaponsOnTheirSlotsAndTakesThemOff()
        {
            var body = Body();
            // The slot's layer 9 lets the test check that the weapon takes the layer of the slot
            // it hangs on.
            body.Find("slot_r").gameObject.layer = 9;
            var weapon = new GameObject("sword").AddComponent<ModelInfoCache>().transform;
            weapon.localScale = new Vector3(3, 3, 3);

            Assert.True(EquipTool.AddWeapon(body, weapon, RoleSkin.EquipType.Weapon, SlotTool.Slot.Weapon, Career.Begin, 1.5f));
            Assert.Same(body.Find("slot_r"), weapon.parent);
            Assert.Equal(9, weapon.gameObject.layer);
            // The requested scale 1.5 replaces the weapon's own 3 rather than multiplying it.
            Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), weapon.localScale);
            string tagged = weapon.name;
            Assert.StartsWith("sword", tagged);
            // Adding the same weapon again succeeds and leaves its name as the first add set it.
            Assert.True(EquipTool.AddWeapon(body, weapon, RoleSkin.EquipType.Weapon, SlotTool.Slot.Weapon, Career.Begin));
            Assert.Equal(tagged, weapon.name);

            // A body with no slot children gives false.
            Assert.False(EquipTool.AddWeapon(new GameObject("bare").transform, new GameObject("axe").transform,
                RoleSkin.EquipType.Weapon, SlotTool.Slot.Weapon, Career.Begin));

            // The test runs one frame before checking, so the child may leave the slot on that
            // frame rather than at once.
            Assert.True(EquipTool.UnloadSlotItem(body, SlotTool.Slot.Weapon, RoleSkin.EquipType.Weapon));
            EngineLoop.Frame();
            Assert.Equal(0, body.Find("slot_r").childCount);

            // The folder number is the number after the first underscore: "w_1_1" goes to player_1
            // and "x_12_y" to player_12.
            Assert.Equal("Prefab/role/player_1/w_1_1", EquipTool.MakeResourcePath("w_1_1"));
            Assert.Equal("Prefab/role/player_12/x_12_y", EquipTool.MakeResourcePath("x_12_y"));

            // UI usage puts the whole hierarchy on the UIRole layer, checked here on a slot child.
            EquipTool.MakeGOSuitForUsage(body, EquipTool.Usage.UI);
            Assert.Equal(LayerUtils.UIRole, body.Find("slot_p").gameObject.layer);
        }

        [Fact]
        public void ModelPathRulesSortResourcesIntoPoolsAndFallbacks()
        {
            string pool, group;
            // A player body goes to pool "Scene", grouped by its folder. "w_2_105" in player_2 is
            // grouped as "w_left_2". A VFX path uses pool "VFX" with the third segment as group,
            // another Prefab path falls into group "default", and a UI path is not classified.
            Assert.True(ModelPathMan.ClassifyResource("Prefab/role/player_1/player_1_2", out pool, out group));
            Assert.Equal("Scene", pool);
            Assert.Equal("player_1", group);
            Assert.True(ModelPathMan.ClassifyResource("Prefab/role/player_2/w_2_105", out pool, out group));
            Assert.Equal("w_left_2", group);
            Assert.True(ModelPathMan.ClassifyResource("VFX/skill/buff/fire", out pool, out group));
            Assert.Equal("VFX", pool);
            Assert.Equal("buff", group);
            Assert.True(ModelPathMan.ClassifyResource("Prefab/misc/box", out pool, out group));
            Assert.Equal("default", group);
            Assert.False(ModelPathMan.ClassifyResource("UI/Login/panel", out pool, out group));

            // Monster and mount paths fall back to their default models; a path no rule covers
            // gets "".
            Assert.Equal(ModelPathMan.DefaultMonsterModel, ModelPathMan.GetFallbackResourcePath("Prefab/role/monster/m_99"));
            Assert.Equal(ModelPathMan.DefaultMountModel, ModelPathMan.GetFallbackResourcePath("Prefab/role/mount/mount_7"));
            Assert.Equal("", ModelPathMan.GetFallbackResourcePath("UI/Login/panel"));

            // a missing body falls back to its career's, by model id: 3-4 are Feather, 7-8 Nether
            var groups = ModelPathMan.s_playerModelPathGroup;
            try
            {
                // The static table is replaced with known strings and restored in finally, so the
                // expected body paths can be spelled out.
                ModelPathMan.s_playerModelPathGroup = new ModelPathMan.PlayerModelPathGroup[(int)Career.Count];
                for (int i = 0; i < (int)Career.Count; i++)
                    ModelPathMan.s_playerModelPathGroup[i] = new ModelPathMan.PlayerModelPathGroup { baseFemaleBodyPath = "f" + i, baseMaleBodyPath = "m" + i };
                // Model 3 resolves to its career's female body and model 8 to the male one.
                Assert.Equal("f" + (int)Career.Feather, ModelPathMan.GetFallbackResourcePath("Prefab/role/player_3/player_3_1"));
                Assert.Equal("m" + (int)Career.Nether, ModelPathMan.GetFallbackResourcePath("Prefab/role/player_8/player_8_1"));
            }
            finally
            {
                ModelPathMan.s_playerModelPathGroup = groups;
            }

            ModelLODLevel lod;
            // full detail needs no placeholder
            Assert.Equal("", ModelPathMan.GetPlaceholderPath("Prefab/role/monster/m_9", out lod, ModelLODLevel.LOD0));
            // At LOD1 a monster gets the default monster model and lod reports LOD1; at LOD2 it
            // gets the empty monster model.
            Assert.Equal(ModelPathMan.DefaultMonsterModel, ModelPathMan.GetPlaceholderPath("Prefab/role/monster/m_9", out lod, ModelLODLevel.LOD1));
            Assert.Equal(ModelLODLevel.LOD1, lod);
            Assert.Equal(ModelPathMan.EmptyMonsterModel, ModelPathMan.GetPlaceholderPath("Prefab/role/monster/m_9", out lod, ModelLODLevel.LOD2));
        }

        [Fact]
        public void RoleSkinLoadsBodyThenHangsTheWeaponAndMounts()
        {
            // Id 1 maps to the body model and id 2 to the weapon; every mount hangs its rider on
            // slot_p.
            EntitySkin.SetLoadModeCallback(RoleSkin.LoadModelAsync);
            EntitySkin.GetLoadModelRealPathCallback = RoleSkin.GetModelRealPathToLoad;
            EquipTool.GetEquipModelFunc = (id, sex) => id == 1 ? "player_1_1" : id == 2 ? "w_1_1" : "";
            RoleSkin.GetMountResourcePathFun = id => "Prefab/role/mount/mount_" + id;
            RoleSkin.InitMountVisualInfoFun = (info, id) => new RoleSkin.MountVisualInfo("slot_p", "idle", "run", 1f);
            try
            {
                var plugin = new Plugin();
                var skin = new RoleSkin(Career.Begin, plugin, UserAssetUsageScopeMask.Default, Gender.Female);
                var placeholder = new GameObject("placeholder");
                // The skin starts on the placeholder object at full detail.
                Assert.True(skin.Initialize(0, new ResHolder(ModelLODLevel.LOD0, placeholder)));
                Assert.True(skin.Equip(1, RoleSkin.EquipType.Body));
                Assert.True(skin.Equip(2, RoleSkin.EquipType.Weapon));

                // At least two rounds run, because isLoading can still be false before loading has
                // begun; 30 rounds is the cap.
                for (int i = 0; i < 30 && (i < 2 || skin.isLoading); ++i)
                {
                    skin.Update();
                    EngineLoop.Frame();
                }
                Assert.False(skin.isLoading);
                // The loaded body replaces the placeholder as owner, the weapon sits on its
                // slot_r, and the plugin heard of the weapon change.
                Assert.StartsWith("player_1_1", skin.owner.name);
                var slot = skin.owner.Find("slot_r");
                Assert.Equal(1, slot.childCount);
                Assert.StartsWith("w_1_1", slot.GetChild(0).name);
                Assert.Contains((int)RoleSkin.EquipType.Weapon, plugin.visualChanges);

                Assert.True(skin.MakeSuitForUsage(EquipTool.Usage.Cutscene));
                // Cutscene usage moves the owner onto the CutsceneActor layer.
                Assert.Equal(LayerUtils.CutsceneActor, skin.owner.gameObject.layer);

                Assert.True(skin.UnEquip(RoleSkin.EquipType.Weapon));
                for (int i = 0; i < 5; ++i)
                {
                    skin.Update();
                    EngineLoop.Frame();
                }
                // After unequipping and five more frames, the weapon slot is empty.
                Assert.Equal(0, slot.childCount);

                Assert.True(skin.Mount(1));
                for (int i = 0; i < 30 && (i < 2 || skin.isLoading); ++i)
                {
                    skin.Update();
                    EngineLoop.Frame();
                }
                // Mounted, the root is the loaded mount and the body hangs on the mount's slot_p,
                // as the mount info set up above asks.
                Assert.StartsWith("mount_1", skin.root.name);
                Assert.Same(skin.root.Find("slot_p"), skin.owner.parent);

                Assert.True(skin.DisMount());
                for (int i = 0; i < 3; ++i)
                {
                    skin.Update();
                    EngineLoop.Frame();
                }
                // After dismounting, the body is its own root again.
                Assert.Same(skin.owner, skin.root);
            }
            finally
            {
                EntitySkin.SetLoadModeCallback(null);
                EntitySkin.GetLoadModelRealPathCallback = null;
                EquipTool.GetEquipModelFunc = null;
                RoleSkin.GetMountResourcePathFun = null;
                RoleSkin.InitMountVisualInfoFun = null;
            }
        }
    
        [Fact]
        public void RoleSkinUILoadsItsBodyAtOnceAndSitsOnTheAnchor()
        {
            EntitySkin.SetLoadModeCallback(RoleSkin.LoadModelAsync);
            EquipTool.GetEquipModelFunc = (id, sex) => id == 1 ? "player_1_1" : id == 2 ? "w_1_1" : "";
            try
            {
                // the placeholder body shows at once, the real one replaces it once loaded
                var ui = new RoleSkinUI(Career.Begin, 2, 0, 1);
                // The owner is a placeholder on the UIRole layer right after construction.
                Assert.StartsWith("PlaceHolder_player", ui.owner.name);
                Assert.Equal(LayerUtils.UIRole, ui.owner.gameObject.layer);
                for (int i = 0; i < 30 && (i < 2 || ui.isLoading); ++i)
                {
                    ui.Update();
                    EngineLoop.Frame();
                }
                Assert.StartsWith("player_1_1", ui.owner.name);
                // The body loaded with the weapon already on slot_r.
                Assert.Equal(1, ui.owner.Find("slot_r").childCount);

                var uiRoot = new GameObject("UI Root").AddComponent<UIRoot>();
                // With a manual height of 720, the size 2 becomes 1 and scales by 720 / 2 = 360 on
                // each axis.
                uiRoot.manualHeight = 720;
                SkinUtils.GetUIRoot = () => uiRoot;
                var anchor = new GameObject("anchor").transform;
                anchor.SetParent(uiRoot.transform, false);
                // half the asked size, in units of half the UI height
                ui.SetSkinUIBySize(anchor, 2f, "idle");
                Assert.Same(anchor, ui.root.parent);
                Assert.Equal(new Vector3(360, 360, 360), ui.root.localScale);
            }
            finally
            {
                EntitySkin.SetLoadModeCallback(null);
                EquipTool.GetEquipModelFunc = null;
                SkinUtils.GetUIRoot = null;
            }
        }

        /// <summary>
        /// Names a monster model from the equip id, so id 3 loads "Prefab/role/monster/m_3".
        /// </summary>
        sealed class MonsterPlugin : IEntitySkinPlugin
        {
            public void OnEquipChanged(EntitySkin.EquipInfoData e) { }
            public void OnEquipVisualChanged(EntitySkin.EquipInfoData e) { }
            public void OnEquipVisualChangeJustDone() { }
            public string GetEquipResourcePath(EntitySkin.EquipInfoData e) { return "Prefab/role/monster/m_" + e.id; }
        }

        [Fact]
        public void MonsterSkinSwapsInTheModelItsPluginNames()
        {
            EntitySkin.SetLoadModeCallback(RoleSkin.LoadModelAsync);
            try
            {
                var skin = new MonsterSkin(new MonsterPlugin(), UserAssetUsageScopeMask.Scene);
                Assert.True(skin.Initialize(0, new ResHolder(ModelLODLevel.LOD0, new GameObject("placeholder"))));
                Assert.True(skin.SetEquipData((int)RoleSkin.EquipType.Body, 3));
                for (int i = 0; i < 30 && (i < 2 || skin.isLoading); ++i)
                {
                    skin.Update();
                    EngineLoop.Frame();
                }
                // The owner is replaced by the model the plugin named.
                Assert.StartsWith("m_3", skin.owner.name);
            }
            finally
            {
                EntitySkin.SetLoadModeCallback(null);
            }
        }

        [Fact]
        public void PreloadPinsThePrefabPoolUntilDisposed()
        {
            var cache = new AssetsPreloadCache();
            cache.Add(new ScenePrefabCacheItem("Prefab/role/monster/m_3"));
            // The null item doesn't keep the cache from becoming fully loaded below.
            cache.Add(null);
            Assert.False(cache.IsAllLoaded());
            // Runs up to 30 frames, stopping as soon as everything is loaded.
            EngineLoop.Run(30, () => cache.IsAllLoaded());
            Assert.True(cache.IsAllLoaded());
            var pool = PrefabLoader.pool.GetPrefabPool("Prefab/role/monster/m_3");
            PrefabLoader.pool.UnlockPrefabPoolsRef();
            // While the cache holds the item, the pool has one immortal entry; Clear releases it,
            // and an empty cache counts as loaded.
            Assert.Equal(1, pool.immortalCount);

            cache.Clear();
            Assert.Equal(0, pool.immortalCount);
            Assert.True(cache.IsAllLoaded());
        }

        [Fact]
        public void PreloadOfASoundCountsAsLoaded()
        {
            try
            {
                var cache = new AssetsPreloadCache();
                cache.Add(new SoundPrefabCacheItem("click"));
                // A sound item counts as loaded at once, with no frames run.
                Assert.True(cache.IsAllLoaded());
                cache.Clear();
            }
            finally
            {
                // Sound setup is closed even when an assertion fails.
                UniSound.UniSoundSetup.Close();
            }
        }

        [Fact]
        public void VFXLimitFollowsTheFrameRate()
        {
            // Setting -1 reads back as MaxSkillVFX_Max, and setting 4 reads back as
            // MaxSkillVFX_Min.
            VFXLimit.countLimitMax = -1;
            Assert.Equal(VFXLimit.MaxSkillVFX_Max, VFXLimit.countLimitMax);
            VFXLimit.countLimitMax = 4;
            Assert.Equal(VFXLimit.MaxSkillVFX_Min, VFXLimit.countLimitMax);

            // each slow second (10 fps) lowers the skill cap one step, down to the minimum
            for (int i = 0; i < 80; ++i)
                VFXLimit.Update(0.1f);
            // The cap already sat at the minimum, so eight slow seconds show that it stays there
            // and goes no lower.
            Assert.Equal(VFXLimit.MaxSkillVFX_Min, VFXLimit.countLimitMax);
            // each fast second raises it one step again
            for (int i = 0; i < 61; ++i)
                VFXLimit.Update(1f / 60);
            // 61 frames of 1/60 s rather than 60, so the summed time is surely past one second
            // despite float rounding.
            Assert.Equal(VFXLimit.MaxSkillVFX_Min + 1, VFXLimit.countLimitMax);

            // Tag 70 is limited; the SkillVFX tag is not.
            Assert.True(VFXLimit.IsVFXTagLimited(70));
            Assert.False(VFXLimit.IsVFXTagLimited((int)VFXLimit.VFXTag.SkillVFX));
            // Puts the cap back to the maximum for later tests.
            VFXLimit.countLimitMax = -1;
        }
    }
}
