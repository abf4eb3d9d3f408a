/*
 * Covers the graphics side of the program: the material effect state machine, its colour effects,
 * shader-variant naming, the material cache, and the upload of bone matrices for hardware
 * skinning. xUnit builds a new class instance for each test, so the constructor (P3Assets.Use) and
 * Dispose (P6AssetTests.ClearSetup) bracket every test, and state left by Setup.Initialize does
 * not leak into the next one. Model builds a one-renderer object with a ModelInfoCache. Fsm then
 * runs Setup.Initialize and adds a MaterialFSMProxy whose fsm drives that renderer's materials.
 * Time moves only through UpdateFSM(dt) or an explicit LateUpdate, so timer results are
 * deterministic.
 */
using System;
using Common.Graphics;
using IxriNix.ArcReactor;
using IxriNix.ArcReactor.Gfx.MatFX;
using IxriNix.Gfx.MatFX;
using PelroTo;
using UnityEngine;
using Xunit;
using ShaderFactory = IxriNix.ArcReactor.Gfx.MatFX.ShaderFactory;

namespace Program.Tests
{
    /// <summary>
    /// 006's graphics side: the material effect state machine on a model's cloned materials, its
    /// colour effects and shader-variant naming, the material cache and the bone-palette upload.
    /// </summary>
    public class P6GfxTests : IDisposable
    {
        public P6GfxTests()
        {
            P3Assets.Use();
        }

        public void Dispose()
        {
            P6AssetTests.ClearSetup();
        }

        // a model whose one renderer draws "Char/Standard_new" in white
        static MeshRenderer Model(out ModelInfoCache info)
        {
            var go = new GameObject("model");
            var renderer = go.AddComponent<MeshRenderer>();
            // Char/Standard_new is the shader whose fade and blend variants the effect states swap
            // in.
            var mat = new Material(Shader.Find("Char/Standard_new")) { name = "skin" };
            mat.color = Color.white;
            renderer.sharedMaterial = mat;
            info = go.AddComponent<ModelInfoCache>();
            // The state machines and caches find their renderers through m_mainRenderers, so it is
            // set by hand here.
            info.m_mainRenderers = new[] { new Common.Graphics.RendererInfo { renderer = renderer, enabled = true } };
            return renderer;
        }

        static IMaterialFSM Fsm(ModelInfoCache info)
        {
            // Setup.Initialize runs before the proxy is added; the assert then confirms the proxy
            // built an fsm.
            Setup.Initialize();
            var proxy = info.gameObject.AddComponent<MaterialFSMProxy>();
            Assert.NotNull(proxy.fsm);
            return proxy.fsm;
        }

        [Fact]
        public void FadeInRunsOnTheClonesThenFallsBackToTheOriginals()
        {
            EngineLoop.Reset();
            ModelInfoCache info;
            var renderer = Model(out info);
            var original = renderer.sharedMaterial;
            var fsm = Fsm(info);
            var state = (BaseMaterialFSM)fsm;
            // A new fsm starts in Simple, where the renderer still uses its original shared
            // material.
            Assert.Equal(StateId.MatFX_Simple, (StateId)state.GetCurrentState().GetId());

            Assert.True(fsm.TryTransTo(StateId.MatFX_FadeIn, null));
            // After 0.5 s of fade-in the clone's alpha is 0.5, so the fade rises linearly over one
            // second.
            fsm.UpdateFSM(0.5f);
            var clone = renderer.sharedMaterial;
            Assert.NotSame(original, clone);
            Assert.Equal(0.5f, clone.color.a, 3);
            // Fading swaps in the hidden _fade variant and sets _Status to the matching state id.
            Assert.Equal("Hidden/Char/Standard_new_fade", clone.shader.name);
            Assert.Equal((int)StateId.FadeIn, clone.GetInt("_Status"));
            // Only the clone changes; the original material keeps full alpha.
            Assert.Equal(1f, original.color.a);

            // after the fade: Normal (opaque again), then Simple gives the original back
            // (a timed state checks its timer before counting it down: it leaves one update late)
            fsm.UpdateFSM(0.6f);
            // Two zero-length updates let the finished fade hand over to Normal without adding
            // time.
            fsm.UpdateFSM(0f);
            fsm.UpdateFSM(0f);
            Assert.Equal(StateId.MatFX_Normal, (StateId)state.GetCurrentState().GetId());
            Assert.Equal("Char/Standard_new", renderer.sharedMaterial.shader.name);
            Assert.Equal(1f, renderer.sharedMaterial.color.a, 3);
            // A 5.1 s step outlasts Normal's timer; two more idle updates then return the fsm to
            // Simple.
            fsm.UpdateFSM(5.1f);
            fsm.UpdateFSM(0f);
            fsm.UpdateFSM(0f);
            Assert.Equal(StateId.MatFX_Simple, (StateId)state.GetCurrentState().GetId());
            Assert.Same(original, renderer.sharedMaterial);

            // Destroy is called before the entity check so this fsm does not stay active.
            fsm.Destroy();

            // entities get theirs from the hook Setup installed, resting in the simple state
            var entityFsm = Assert.IsType<IxriNix.ArcReactor.Gfx.MatFX.MaterialFSM>(EntitySkin.ImpCtorHook(null));
            Assert.Equal(StateId.MatFX_Simple, (StateId)entityFsm.GetCurrentState().GetId());
        }

        [Fact]
        public void PetrifactionStaysOnItsFinishedFrame()
        {
            EngineLoop.Reset();
            ModelInfoCache info;
            var renderer = Model(out info);
            var original = renderer.sharedMaterial;
            var fsm = Fsm(info);
            var state = (BaseMaterialFSM)fsm;

            Assert.True(fsm.TryTransTo(StateId.MatFX_Petrifaction, null));
            // 1.2 s of updates plus two idle ones finish petrifaction, but the state stays put and
            // keeps the clone.
            fsm.UpdateFSM(0.6f);
            fsm.UpdateFSM(0.6f);
            fsm.UpdateFSM(0f);
            fsm.UpdateFSM(0f);
            Assert.Equal(StateId.MatFX_Petrifaction, (StateId)state.GetCurrentState().GetId());
            Assert.NotSame(original, renderer.sharedMaterial);
        }

        [Fact]
        public void ColourEffectsModulateTheCloneAndStopCleanly()
        {
            EngineLoop.Reset();
            ModelInfoCache info;
            var renderer = Model(out info);
            var fsm = Fsm(info);
            var state = (BaseMaterialFSM)fsm;

            // StartColorFX returns a nonzero handle; starting the same effect again returns 0.
            int id = fsm.StartColorFX(ColorFX.Frozen);
            Assert.NotEqual(0, id);
            Assert.Equal(0, fsm.StartColorFX(ColorFX.Frozen));
            // A colour effect needs a clone to tint, so it moves the fsm from Simple to Normal.
            Assert.Equal(StateId.MatFX_Normal, (StateId)state.GetCurrentState().GetId());
            var color = renderer.sharedMaterial.color;
            // Frost turns white into (0.5, 0.7, 1).
            Assert.Equal(new Color(0.5f, 0.7f, 1f, 1f), color);

            // poison sorts after frost and both write each frame
            fsm.StartColorFX(ColorFX.Poisoned);
            fsm.UpdateFSM(0.1f);
            // With poison added after frost and one update run, the written colour is (0.6, 1,
            // 0.16).
            Assert.Equal(new Color(0.6f, 1f, 0.16f, 1f), renderer.sharedMaterial.color);
            Assert.True(state.Exists(ColorFX.Poisoned));

            // Stopping by handle removes frost. StopAllColorFX still returns true because poison
            // remains, and the clone goes back to white with no addons left.
            Assert.True(state.StopColorFX(id));
            Assert.True(state.StopAllColorFX());
            Assert.Equal(Color.white, renderer.sharedMaterial.color);
            Assert.Equal(0, state.addonsCount);
        }

        [Fact]
        public void ShaderNamesCarryGroupTechniqueAndState()
        {
            // Name layout: "Hidden/" for non-Normal states, then the path, "/", the group plus
            // "^", the technique plus "#", the mode plus "_new", and a state suffix such as
            // "_fade" for FadeOut.
            Assert.Equal("Hidden/Char/xray^skinning#Standard_new_fade",
                ShaderFactory.ShaderUsageInfo.MakeFullName("Char", "Standard", StateId.FadeOut, "xray", "skinning"));
            Assert.Equal("Char/Standard_new", ShaderFactory.ShaderUsageInfo.MakeFullName("Char", "Standard", StateId.Normal));
            // An empty mode gives an empty name, not a partial one.
            Assert.Equal(string.Empty, ShaderFactory.ShaderUsageInfo.MakeFullName("Char", "", StateId.Normal));
            Assert.Equal(StateId.Dissolving, ShaderFactory.StringToStateId("dissolving"));
            // An empty state string maps to Normal.
            Assert.Equal(StateId.Normal, ShaderFactory.StringToStateId(""));
            Assert.Equal("xray", ShaderFactory.ShaderGroupToName(Group.xray));
            Assert.Equal("skinning", ShaderFactory.ShaderTechniqueToName(Technique.T1));

            // a name parses back into its usage; the state comes from _Status
            var mat = new Material(Shader.Find("Hidden/Char/xray^Standard_new_fade"));
            mat.SetInt("_Status", (int)StateId.FadeOut);
            // GetUsageInfo splits the shader name into path, group and mode, but reads the state
            // from _Status, not from the suffix.
            var usage = ShaderFactory.GetUsageInfo(mat);
            Assert.Equal("Char", usage.path);
            Assert.Equal("xray", usage.group);
            Assert.Equal("Standard", usage.mode);
            Assert.Equal(StateId.FadeOut, usage.state);

            // group change to none picks the plain variant; property writes count the materials
            Assert.True(ShaderFactory.ChangeShaderGroup(mat, ""));
            Assert.Equal("Hidden/Char/Standard_new_fade", mat.shader.name);
            // PropSetter returns whether the material has the property; the float 2 written into
            // _Status reads back as the int 2.
            Assert.True(ShaderFactory.PropSetter<float>.Invoke(mat, Shader.PropertyToID("_Status"), 2f));
            Assert.False(ShaderFactory.PropSetter<float>.Invoke(mat, Shader.PropertyToID("_None"), 2f));
            Assert.Equal(2, ShaderFactory.PropGetter<int>.Invoke(mat, Shader.PropertyToID("_Status")));
        }

        [Fact]
        public void MaterialsCacheClonesOnPreserveAndRevertsToOriginals()
        {
            EngineLoop.Reset();
            Setup.Initialize();
            ModelInfoCache info;
            var renderer = Model(out info);
            var original = renderer.sharedMaterial;
            // Require without a type name gives a MaterialsCache, which starts clean.
            var cache = Assert.IsType<MaterialsCache>(BaseMaterialsCache.Require(info.gameObject));
            Assert.False(cache.dirty);

            // Reading materials clones lazily: the pair holds the original in _1 and the clone in
            // _2, the clone goes on the renderer, and the cache turns dirty.
            var pair = cache.allRenderers[0].materials[0];
            Assert.True(cache.dirty);
            Assert.Same(original, pair._1);
            Assert.NotSame(original, pair._2);
            Assert.Same(pair._2, renderer.sharedMaterial);

            cache.Revert();
            Assert.False(cache.dirty);
            Assert.Same(original, renderer.sharedMaterial);
            // Revert destroys the clone, and a destroyed Unity object tests false.
            Assert.False(pair._2);

            // the prop cache takes only the renderers whose material has _Alpha
            var prop = new GameObject("prop");
            var mr = prop.AddComponent<MeshRenderer>();
            mr.sharedMaterial = new Material(Shader.Find("Prop/Alpha"));
            mr.sharedMaterial.SetFloat("_Alpha", 1f);
            new GameObject("other").AddComponent<MeshRenderer>().transform.parent = prop.transform;
            prop.AddComponent<ModelInfoCache>();
            // The type name selects the cache class. This one keeps only renderers whose material
            // has _Alpha, so the bare child renderer is left out.
            var propCache = BaseMaterialsCache.Require(prop, "IxriNix.ArcReactor.Gfx.PropAlphaMaterialsCache");
            Assert.Single(propCache.allRenderers);
            Assert.Same(mr, propCache.allRenderers[0].renderer);
        }

        [Fact]
        public void SkinnedRendererUploadsOneMatrixPerBone()
        {
            EngineLoop.Reset();
            var go = new GameObject("skinned");
            var bones = new[] { new GameObject("b0").transform, new GameObject("b1").transform };
            var skin = go.AddComponent<SkinnedMeshRenderer>();
            skin.bones = bones;
            // Identity bind poses make each expected palette entry equal to its bone's world
            // transform.
            skin.sharedMesh = new Mesh { bindposes = new[] { Matrix4x4.identity, Matrix4x4.identity } };
            var mesh = new GameObject("static").AddComponent<MeshRenderer>();
            mesh.sharedMaterial = new Material(Shader.Find("Char/Standard_new"));
            bones[1].position = new Vector3(0, 1, 0);

            var hw = go.AddComponent<HWSkinnedMeshRenderer>();
            hw.m_skinnedMeshInfo = new SkinnedMeshInfo
            {
                skinnedMeshRenderer = skin,
                staticMeshRenderer = mesh,
                boneNum = 2,
                bonePaletteSize = 2,
                bones = new SkinnedMeshBones[1],
            };
            // LateUpdate is called directly so the palette upload happens without an engine frame.
            hw.LateUpdate();
            // Material.GetMatrixArray(int), the engine's reader of the uploaded array
            var getMatrixArray = typeof(Material).GetMethod("GetMatrixArray", new[] { typeof(int) });
            Assert.NotNull(getMatrixArray);
            var palette = (Matrix4x4[])getMatrixArray.Invoke(mesh.sharedMaterial, new object[] { SolriTra.ShaderCache.PropId_MatrixPalette });
            Assert.Equal(2, palette.Length);
            Assert.Equal(Matrix4x4.identity, palette[0]);
            Assert.Equal(Matrix4x4.Translate(new Vector3(0, 1, 0)), palette[1]);
        }

        [Fact]
        public void ASubmeshWithoutItsWorkingMaterialStillTakesItsBoneRange()
        {
            EngineLoop.Reset();
            var go = new GameObject("skinned");
            var bones = new[] { new GameObject("b0").transform, new GameObject("b1").transform };
            var skin = go.AddComponent<SkinnedMeshRenderer>();
            skin.bones = bones;
            // Two submeshes with a palette size of 1: submesh 0 takes bone 0 and submesh 1 takes
            // bone 1.
            skin.sharedMesh = new Mesh { bindposes = new[] { Matrix4x4.identity, Matrix4x4.identity }, subMeshCount = 2 };
            var mesh = new GameObject("static").AddComponent<MeshRenderer>();
            var mat = new Material(Shader.Find("Char/Standard_new"));
            bones[1].position = new Vector3(0, 1, 0);
            var smesh = new SkinnedMeshInfo
            {
                skinnedMeshRenderer = skin,
                staticMeshRenderer = mesh,
                boneNum = 2,
                bonePaletteSize = 1,
                bones = new SkinnedMeshBones[2],
            };
            // EnableSMesh must succeed before bones can be pushed per submesh.
            Assert.True(smesh.EnableSMesh(true));

            // the first submesh has no working material; the second still takes bone 1
            HWSkinnedMeshRenderer.UpdateSkinnedMeshBones(new BaseMaterialsCache.RendererInfo
            {
                renderer = mesh,
                materials = new[] { new BaseMaterialsCache.MaterialPair(mat, null), new BaseMaterialsCache.MaterialPair(mat, mat) },
                skinnedMeshInfo = smesh,
            });
            var getMatrixArray = typeof(Material).GetMethod("GetMatrixArray", new[] { typeof(int) });
            var palette = (Matrix4x4[])getMatrixArray.Invoke(mat, new object[] { SolriTra.ShaderCache.PropId_MatrixPalette });
            // mat therefore holds a one-entry palette: bone 1's translation, not bone 0's
            // identity.
            Assert.Equal(new[] { Matrix4x4.Translate(new Vector3(0, 1, 0)) }, palette);
        }

        [Fact]
        public void OlderStateMachineFadesAndTintsThroughItsTicker()
        {
            EngineLoop.Reset();
            Setup.Initialize();
            var go = new GameObject("npc");
            var renderer = go.AddComponent<MeshRenderer>();
            var mat = new Material(Shader.Find("Char/Standard_simple"));
            mat.SetColor("_TintColor", Color.white);
            renderer.sharedMaterial = mat;
            var info = go.AddComponent<ModelInfoCache>();
            info.m_mainRenderers = new[] { new Common.Graphics.RendererInfo { renderer = renderer, enabled = true } };
            // Adding the ticker builds its fsm, which starts in Normal rather than Simple.
            var fsm = go.AddComponent<PelroTo.MaterialEffect.MaterialFSMTicker>().fsm;
            Assert.Equal((uint)PelroTo.MaterialEffect.MaterialFX.Normal, fsm.GetCurrentState().GetId());

            Assert.True(fsm.TryTransTo(PelroTo.MaterialEffect.MaterialFX.FadeIn));
            // A quarter second of fade-in gives a _TintColor alpha of 0.25 on a blend-variant
            // clone.
            fsm.Update(0.25f);
            var clone = renderer.sharedMaterial;
            Assert.NotSame(mat, clone);
            Assert.Equal("Hidden/Char/Standard_blend", clone.shader.name);
            Assert.Equal(0.25f, clone.GetColor("_TintColor").a, 3);

            // the colour addons are the MaterialAddon kind of ColorModAddon
            Assert.NotEqual(0, fsm.StartAddonEffect(PelroTo.MaterialEffect.ColorModAddonType.Frozen));
            var tint = clone.GetColor("_TintColor");
            Assert.Equal(0.5f, tint.r, 3);
            Assert.Equal(0.7f, tint.g, 3);
            Assert.Equal(0.25f, tint.a, 3);
            // StopAllAddonEffects reports success and leaves no addons behind.
            Assert.True(fsm.StopAllAddonEffects());
            Assert.Equal(0, fsm.addonsCount);
        }
    }
}
