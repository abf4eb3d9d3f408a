/*
 * Tests for model-side engine code: legacy animation playback and animation events delivered to
 * the current FSM state, and a skin swapping its model through load callbacks that are completed
 * by hand. Also covered are slot lookup and layer propagation on model info, effects played from
 * the VFX pool with placeholders below full detail, and the prefab and UI pools. Tests that need
 * files build them with TempAssets inside a using block, so the engine's data path is put back and
 * the folder deleted even when an assertion fails. Static callbacks on EntitySkin are set and
 * reset within a try/finally for the same reason.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CalraBex;
using PelroTo;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 003 core, models: animation playback and animation events, skins swapping their model,
    /// effects from the VFX pool, and the prefab and UI pools.
    /// </summary>
    public class P3CoreModelTests
    {
        /// <summary>
        /// A temporary Assets folder (with the project's layers) holding the given Resources files;
        /// the engine is pointed back at the real one on Dispose.
        /// </summary>
        internal sealed class TempAssets : IDisposable
        {
            /// <summary>
            /// Read when the instance is created, before the constructor repoints the engine, so
            /// Dispose can restore it.
            /// </summary>
            readonly string m_oldDataPath = Application.dataPath;
            /// <summary>
            /// The GUID in "N" format (no dashes) gives each instance its own folder.
            /// </summary>
            public readonly string root = Path.Combine(Path.GetTempPath(), "p3core-assets-" + Guid.NewGuid().ToString("N"));

            public TempAssets(params string[] pathAndText)
            {
                // the data roots are fixed on first use: fix them on the real Assets folder
                Common.ProjectPath.GetAssetRoot();
                Directory.CreateDirectory(root + "/Assets/Resources");
                Directory.CreateDirectory(root + "/ProjectSettings");
                string layers = Path.Combine(m_oldDataPath, "..", "ProjectSettings", "Layers.txt");
                // The layers file is copied only if it exists beside the real Assets folder.
                if (File.Exists(layers)) File.Copy(layers, root + "/ProjectSettings/Layers.txt");
                // Arguments come in pairs: a path under Resources, then its text. Four arguments
                // give two files; a trailing unpaired argument is ignored because the loop needs i
                // + 1 inside the array.
                for (int i = 0; i + 1 < pathAndText.Length; i += 2)
                {
                    string file = root + "/Assets/Resources/" + pathAndText[i];
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllText(file, pathAndText[i + 1]);
                }
                // From here on, resource loads resolve against the temporary Assets folder.
                EngineLoop.Configure(root + "/Assets");
            }

            public void Dispose()
            {
                // The path is restored before the folder is deleted, and the delete removes
                // everything recursively.
                EngineLoop.Configure(m_oldDataPath);
                Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// A legacy clip with one linear curve running over the given length, so its reported
        /// length equals the argument: Clip(2f) gives the length 2 asserted for "idle".
        /// </summary>
        static AnimationClip Clip(float length)
        {
            var clip = new AnimationClip { legacy = true };
            clip.SetCurve("", typeof(Transform), "localPosition.x", AnimationCurve.Linear(0, 0, length, 1));
            return clip;
        }

        /// <summary>
        /// Registered under the _Begin id, so it is the current state after initialization and
        /// receives the dispatched animation events.
        /// </summary>
        sealed class HitState : EntityFState
        {
            public readonly List<string> log = new List<string>();
            public HitState() : base(EntityState._Begin) { }
            public override void OnAnimEvent_Hit(int index) { log.Add("hit " + index); }
            public override void OnAnimEvent_PlaySFX(string name) { log.Add("sfx " + name); }
        }

        /// <summary>
        /// Uses whatever model the test assigns, and adds only HitState to the base FSM.
        /// </summary>
        sealed class AnimEntity : Entity
        {
            public HitState state = new HitState();
            public GameObject model;

            protected override EntitySkin LoadSkin(EntityInitInfo baseInfo)
            {
                var skin = new EntitySkin(this);
                skin.Initialize(1, new ResHolder(ModelLODLevel.Default, model, "m"));
                return skin;
            }

            protected override bool SetupFSM()
            {
                base.SetupFSM();
                m_fsm.AddState(state);
                return m_fsm.Init(this);
            }
        }

        [Fact]
        public void AnimationPlaysAndItsEventsReachTheCurrentState()
        {
            EngineLoop.Reset();
            var model = new GameObject("model");
            var anim = model.AddComponent<Animation>();
            AnimationClip attack = Clip(1f);
            // Two events at 0.1 s and 0.2 s; the log later shows them arriving as
            // OnAnimEvent_Hit(2) and OnAnimEvent_PlaySFX("swing").
            attack.AddEvent(new AnimationEvent { time = 0.1f, functionName = "OnHit", intParameter = 2 });
            attack.AddEvent(new AnimationEvent { time = 0.2f, functionName = "OnPlaySFX", stringParameter = "swing" });
            anim.AddClip(attack, "attack");
            anim.AddClip(Clip(2f), "idle");
            model.AddComponent<AnimEventDispatcher>();

            var e = new AnimEntity { model = model };
            Assert.True(e.Initialize(new P3CoreEntityTests.TestScene(), new P3CoreEntityTests.Info { m_code = 3 }));
            AnimationPlayer player = e.animation;
            Assert.NotNull(player);
            Assert.Equal(2f, player.GetClipLength("idle"));
            // An unknown clip name makes Play return false.
            Assert.False(player.Play("run"));

            // the first update gives the dispatcher its target (the current FSM state)
            e.Update(0f);
            Assert.True(e.Play("attack", WrapMode.Once, 0f));
            Assert.True(player.IsPlaying());
            Assert.Equal("attack", player.GetCurrentPlayingAnimation());

            // half speed doubles the length
            player.SetSpeed(0.5f);
            // At speed 0.5 the 1 s clip reports 1 / 0.5 = 2 s.
            Assert.Equal(2f, player.GetClipLength("attack"));
            player.SetSpeed(1f);

            EngineLoop.Run(10);
            // Ten engine frames alone deliver nothing to the state; the entity update of 0.3 s,
            // past both event times, delivers them in time order.
            Assert.Empty(e.state.log);
            e.Update(0.3f);
            Assert.Equal(new[] { "hit 2", "sfx swing" }, e.state.log);

            // frozen, the clip stands still
            e.FreezeAnimation(true);
            float t = anim["attack"].time;
            EngineLoop.Run(5);
            // Over five frames the frozen clip's time does not move.
            Assert.Equal(t, anim["attack"].time);
            e.FreezeAnimation(false);
            EngineLoop.Run(40);
            // After unfreezing, the Once clip has stopped by the end of 40 frames.
            Assert.False(player.IsPlaying());
        }

        /// <summary>
        /// Records each skin callback; the resource path is "body" plus the equip id, so equip 2
        /// loads "body2".
        /// </summary>
        sealed class Plugin : IEntitySkinPlugin
        {
            public readonly List<string> log = new List<string>();
            public void OnEquipChanged(EntitySkin.EquipInfoData e) { log.Add("changed " + e.id); }
            public void OnEquipVisualChanged(EntitySkin.EquipInfoData e) { log.Add("visual " + e.res); }
            public void OnEquipVisualChangeJustDone() { log.Add("done"); }
            public string GetEquipResourcePath(EntitySkin.EquipInfoData e) { return "body" + e.id; }
        }

        [Fact]
        public void SkinSwapsItsModelWhenTheBodyChangesAndKeepsItsParts()
        {
            EngineLoop.Reset();
            var loads = new List<string>();
            var pending = new List<Action>();
            // Each load is recorded and a new model with a "slot_hit" child is built, but
            // completion is deferred into pending. The holder returned at once has no object.
            EntitySkin.LoadModeCallback = (path, placeholder, lod, done, mask) =>
            {
                loads.Add(path);
                var go = new GameObject(path);
                var slot = new GameObject("slot_hit");
                slot.transform.parent = go.transform;
                pending.Add(() => done(new ResHolder(lod, go, path)));
                return new ResHolder(lod, null, path, true, 0);
            };
            // The real path is the path itself, so the loads list shows plugin paths unchanged.
            EntitySkin.GetLoadModelRealPathCallback = (path, placeholder, lod) => path;
            try
            {
                var first = new GameObject("first");
                first.layer = LayerUtils.Role;
                var holder = new GameObject("holder");
                first.transform.parent = holder.transform;
                // With the Collider and AnimEvt flags, the model gets a CharacterController and an
                // AnimEventDispatcher, as the next two lines check.
                PrefabLoader.InitCommonWithLayer(first.transform, LayerUtils.Role, ModelComponent.Collider | ModelComponent.AnimEvt);
                Assert.NotNull(first.GetComponent<CharacterController>());
                Assert.NotNull(first.GetComponent<AnimEventDispatcher>());

                var plugin = new Plugin();
                var skin = new EntitySkin(plugin);
                Assert.True(skin.Initialize(1, new ResHolder(ModelLODLevel.Default, first, "body1")));
                // Moved off the origin so the swap can be shown to keep the local position.
                skin.root.localPosition = new Vector3(1, 0, 0);
                Assert.NotNull(skin.animEventDispatcher);
                Assert.False(skin.isLoading);

                // The plugin hears of the change at once, but the load is only requested on the
                // next Update.
                Assert.True(skin.SetEquipData(EntitySkin.MainEquipTypeId, 2));
                Assert.Equal(new[] { "changed 2" }, plugin.log);
                skin.Update();
                Assert.Equal(new[] { "body2" }, loads);
                Assert.True(skin.isLoading);
                // While loading, the old model stays the root.
                Assert.Same(first.transform, skin.root);

                // Completing the first deferred load swaps the model in. It takes the old parent,
                // local position and layer, gets a collider and dispatcher again, and reports the
                // visual change.
                pending[0]();
                Transform second = skin.root;
                Assert.Equal("body2", second.name);
                Assert.Same(holder.transform, second.parent);
                Assert.Equal(new Vector3(1, 0, 0), second.localPosition);
                Assert.Equal(LayerUtils.Role, second.gameObject.layer);
                // the new model is given the parts the first one had
                Assert.NotNull(second.GetComponent<CharacterController>());
                Assert.NotNull(skin.animEventDispatcher);
                Assert.Contains("visual body2", plugin.log);
                Assert.Same(second.Find("slot_hit"), SlotTool.GetSlotTransform(second, SlotTool.Slot.Hit));
                // On this model both the Hit and Mid lookups return the single "slot_hit" child.
                Assert.Same(second.Find("slot_hit"), SlotTool.GetSlotTransform(second, SlotTool.Slot.Mid));

                skin.Update();
                Assert.False(skin.isLoading);
                // The Update after the swap ends loading and makes "done" the last callback.
                Assert.Equal("done", plugin.log[plugin.log.Count - 1]);

                // a result that arrives after a newer request is dropped, not swapped in
                skin.SetEquipData(EntitySkin.MainEquipTypeId, 3);
                skin.Update();
                skin.SetEquipData(EntitySkin.MainEquipTypeId, 4);
                skin.Update();
                // pending[1] is the load for body3, which was superseded by body4, so the root
                // stays the second model; pending[2] is body4 and is swapped in.
                pending[1]();
                Assert.Same(second, skin.root);
                pending[2]();
                Assert.Equal("body4", skin.root.name);
            }
            finally
            {
                // The static callbacks are cleared here so later tests do not load through the
                // stubs.
                EntitySkin.LoadModeCallback = null;
                EntitySkin.GetLoadModelRealPathCallback = null;
            }
        }

        [Fact]
        public void ModelInfoFindsItsSlotsAndCarriesLayersIntoSubModels()
        {
            EngineLoop.Reset();
            var body = new GameObject("body");
            var hand = new GameObject("slot_rh");
            hand.transform.parent = body.transform;
            var back = new GameObject("slot_wing");
            back.transform.parent = body.transform;
            var bodyInfo = body.AddComponent<ModelInfoCache>();
            bodyInfo.m_subSlots = new[] { hand.transform, back.transform };
            // The two slots are listed on the body's cache before its fields are initialized.
            bodyInfo.InitSerializeFields(body.transform, AxisMask.None);

            var weapon = new GameObject("weapon");
            weapon.transform.parent = hand.transform;
            var weaponInfo = weapon.AddComponent<ModelInfoCache>();
            var cape = new GameObject("cape");
            cape.transform.parent = back.transform;

            Assert.Same(hand.transform, bodyInfo.GetSlot(SlotTool.Slot.RightHand));
            // Two slot enum names both resolve to "slot_rh"; a name string works too, and a slot
            // the body lacks gives null.
            Assert.Same(hand.transform, bodyInfo.GetSlot(SlotTool.Slot.HandR));
            Assert.Same(back.transform, bodyInfo.GetSlot("slot_wing"));
            Assert.Null(bodyInfo.GetSlot(SlotTool.Slot.Head));

            // the layer reaches sub-models hung on the slots, not plain children
            bodyInfo.SetLayerRecursively(LayerUtils.Role);
            Assert.Equal(LayerUtils.Role, body.layer);
            Assert.Equal(LayerUtils.Role, weapon.layer);
            // The cape hangs on a slot but has no ModelInfoCache, and it keeps layer 0.
            Assert.Equal(0, cape.layer);

            var subs = new List<ModelInfoCache>();
            // The return value is 2, and the weapon's cache is among the entries filled.
            Assert.Equal(2, bodyInfo.FillSubsTo(ref subs));
            Assert.Contains(weaponInfo, subs);
        }

        /// <summary>
        /// A text prefab: {0} is the object name, with one non-looping particle system whose start
        /// lifetime is 0.2 s.
        /// </summary>
        const string FxPrefab = "GameObject {0}\n  Component ParticleSystem\n    main.loop: false\n    main.startLifetime: 0.2\n";

        [Fact]
        public void EffectsPlayFromTheirPoolTickAndReturnWhenDone()
        {
            EngineLoop.Reset();
            using (new TempAssets("VFX/p3fx.prefab", string.Format(FxPrefab, "p3fx")))
            {
                var vfx = Singleton<VFXManager>.sharedInstance;
                // The manager is initialized before any play call.
                vfx.Initialize();
                uint id = vfx.PlayAt("p3fx", new Vector3(1, 2, 3));
                // A nonzero id means the effect was started.
                Assert.NotEqual(0u, id);
                Assert.True(vfx.Contains(id));
                VFXBase fx = vfx.Get(id);
                Assert.Equal(new Vector3(1, 2, 3), fx.transform.position);
                Assert.True(vfx.ExistsInPool("p3fx"));

                // the system emits for its 5 s and its last particles live 0.2 s more
                Assert.Equal(5.2f, fx.duration, 3);
                // The loop is capped at 200 frames and ends as soon as the effect leaves the
                // manager. Each frame feeds the engine's delta time into the VFX update.
                for (int i = 0; i < 200 && vfx.Contains(id); ++i)
                {
                    EngineLoop.Frame();
                    vfx.Update(Time.deltaTime);
                }
                Assert.False(vfx.Contains(id));

                // the next play reuses the pooled instance; Remove ends it at once
                uint id2 = vfx.PlayAt("p3fx", Vector3.zero);
                Assert.Same(fx, vfx.Get(id2));
                Assert.True(vfx.Remove(id2));
                // After Remove, the id is gone once an update of zero time has run.
                vfx.Update(0f);
                Assert.False(vfx.Contains(id2));
            }
        }

        [Fact]
        public void PlayersBindEffectsToTheirSlotsAndStopThem()
        {
            EngineLoop.Reset();
            using (new TempAssets("VFX/p3hit.prefab", string.Format(FxPrefab, "p3hit"),
                                  "Default/PlaceHolder/VFX/PlaceHolder_VFXffect.prefab", string.Format(FxPrefab, "PlaceHolder_VFXffect")))
            {
                var vfx = Singleton<VFXManager>.sharedInstance;
                vfx.Initialize();

                var model = new GameObject("model");
                var slot = new GameObject("slot_hit");
                slot.transform.parent = model.transform;
                slot.transform.localPosition = new Vector3(0, 1, 0);
                var player = model.AddComponent<VFXPlayer>();

                var par = new PelroTo.VFX.VFXPlayParams("p3hit", PelroTo.VFX.VFXBindType.True, slot.transform);
                // Binding to the slot parents the effect under the slot's transform.
                uint id = player.Play(ref par);
                Assert.NotEqual(0u, id);
                VFXBase fx = vfx.Get(id);
                Assert.Same(slot.transform, fx.transform.parent);
                Assert.True(player.player.HasId(id));
                // StopAll returns how many effects it stopped, here one.
                Assert.Equal(1, player.StopAll());
                vfx.Update(0f);
                Assert.False(vfx.Contains(id));

                // an entity whose effect level is not the full one gets the placeholder effect
                var e = new SlotEntity { model = model };
                Assert.True(e.Initialize(new P3CoreEntityTests.TestScene(), new P3CoreEntityTests.Info { m_code = 5 }));
                // Loading is not async, so the effect can be fetched right after the call returns.
                var ep = new PelroTo.VFX.VFXEntityPlayParams(e, "p3hit", SlotTool.Slot.Hit, 0, PelroTo.VFX.VFXBindType.True,
                    async: PelroTo.VFX.VFXUseAsyncLoad.False);
                uint eid;
                Assert.True(PelroTo.VFX.VFXHelper.PlayEntitySlotVFX(ref ep, out eid));
                Assert.StartsWith("PlaceHolder_VFXffect", vfx.Get(eid).name);
                ep.lodOverride = ModelLODLevel.Default;
                Assert.True(PelroTo.VFX.VFXHelper.PlayEntitySlotVFX(ref ep, out eid));
                Assert.StartsWith("p3hit", vfx.Get(eid).name);
                Assert.Same(slot.transform, vfx.Get(eid).transform.parent);
            }
        }

        [Fact]
        public void EffectsBelowFullDetailGetTheShippedPlaceholderOfTheirKind()
        {
            EngineLoop.Reset();
            P3Assets.Use();
            Singleton<VFXManager>.sharedInstance.Initialize();
            var model = new GameObject("model");
            new GameObject("slot_hit").transform.parent = model.transform;
            model.AddComponent<VFXPlayer>();
            var e = new SlotEntity { model = model };
            Assert.True(e.Initialize(new P3CoreEntityTests.TestScene(), new P3CoreEntityTests.Info { m_code = 5 }));
            // no effect "p3none" ships: below full detail only the placeholder of the asked kind loads
            var ep = new PelroTo.VFX.VFXEntityPlayParams(e, "p3none", SlotTool.Slot.Hit, 0, PelroTo.VFX.VFXBindType.True,
                async: PelroTo.VFX.VFXUseAsyncLoad.False);
            // Each effect type asked for gets the placeholder named after that type.
            Assert.StartsWith("PlaceHolder_VFXffect", Placeholder<VFXffect>(ref ep));
            Assert.StartsWith("PlaceHolder_VFXMissile", Placeholder<VFXMissile>(ref ep));
            Assert.StartsWith("PlaceHolder_VFXEffectTraction", Placeholder<VFXEffectTraction>(ref ep));
            Assert.StartsWith("PlaceHolder_VFXiTweenSplicer", Placeholder<VFXiTweenSplicer>(ref ep));
            // The shared manager is uninitialized at the end of this test.
            Singleton<VFXManager>.sharedInstance.Uninitialize();
        }

        /// <summary>
        /// Plays the effect as type T through PlayMissileVFX, asserts it is a placeholder, and
        /// returns its name for the prefix checks.
        /// </summary>
        static string Placeholder<T>(ref PelroTo.VFX.VFXEntityPlayParams ep) where T : VFXBase
        {
            uint id;
            T fx = PelroTo.VFX.VFXHelper.PlayMissileVFX<T>(ref ep, out id);
            Assert.True(fx.isPlaceholder);
            return fx.name;
        }

        /// <summary>
        /// Uses the model the test assigns and keeps the base FSM setup.
        /// </summary>
        sealed class SlotEntity : Entity
        {
            public GameObject model;
            protected override EntitySkin LoadSkin(EntityInitInfo baseInfo)
            {
                var skin = new EntitySkin(this);
                skin.Initialize(1, new ResHolder(ModelLODLevel.Default, model, "m"));
                return skin;
            }
        }

        [Fact]
        public void PrefabAndUiPoolsHandOutAndTakeBackInstances()
        {
            EngineLoop.Reset();
            using (new TempAssets("Prefab/p3box.prefab", "GameObject p3box\n  Component BoxCollider\n",
                                  "UI/p3panel.prefab", "GameObject p3panel\n"))
            {
                // Paths are given without the ".prefab" extension; the holder converts to bool,
                // GameObject and Transform, as the lines below use.
                ResHolder a = PrefabLoader.LoadModelFromFile("Prefab/p3box");
                Assert.True(a);
                Assert.Equal("Prefab/p3box", a.prefabPath);
                Assert.NotNull(((GameObject)a).GetComponent<BoxCollider>());
                Assert.True(PrefabLoader.ExistsInPool("Prefab/p3box"));
                Transform ta = a;
                // Unloading deactivates the instance and keeps it pooled, so the next load hands
                // back the same transform.
                PrefabLoader.Unload(ref a);
                Assert.False(ta.gameObject.activeSelf);
                ResHolder b = PrefabLoader.LoadModelFromFile("Prefab/p3box");
                Assert.Same(ta, (Transform)b);
                // A path with no file gives a holder that converts to false.
                Assert.False(PrefabLoader.LoadModelFromFile("Prefab/none"));

                Transform panel = UILoader.LoadPrefabFromPool("UI/p3panel");
                Assert.NotNull(panel);
                // UILoader draws from the UI pool of the shared GameObjectPool, and Release
                // deactivates the panel.
                Assert.Same(GameObjectPool.sharedInstance.GetPool(PoolName.UI), UILoader.pool);
                UILoader.Release(panel);
                Assert.False(panel.gameObject.activeSelf);
            }
        }
    }
}
