/*
 * Exercises the project's components, one scenario per test: tweens, NGUI geometry and widgets,
 * localization, binder hooks, saved render and lightmap data, LOD helpers, shader lookup and scene
 * behaviours. Most tests start with EngineLoop.Reset and then advance time in whole frames, using
 * RunSeconds to turn a duration into a frame count. Tests that read files use P4Env for a
 * temporary Assets folder. Static hooks and lists that a test changes are cleared in finally
 * blocks or at the end of the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalraBex;
using CalraBex.Graphics;
using Common;
using DG.Tweening;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 004's components: tweens, the project's NGUI parts, data binders, scene restore, LOD,
    /// shaders and scene behaviours.
    /// </summary>
    public class P4ComponentTests
    {
        static void RunSeconds(float seconds)
        {
            // The cast truncates, so two extra frames cover the remainder and let the last tween
            // step land. For example, 0.6 s at a 0.25 s step gives (int)2.4 = 2, plus 2, which is
            // 4 frames.
            EngineLoop.Run((int)(seconds / EngineLoop.frameStep) + 2);
        }

        [Fact]
        public void LabelNumbersAndRotationsTween()
        {
            EngineLoop.Reset();
            var count = new GameObject("count").AddComponent<UILabel>();
            count.text = "0";
            var ratio = new GameObject("ratio").AddComponent<UILabel>();
            ratio.text = "3/9";
            var wheel = new GameObject("wheel").transform;

            // DOTexNum tweens the number shown in the label. DOTexNumTow tweens only the part
            // before the slash, so "3/9" ends as "5/9".
            count.DOTexNum(10, 1f);
            ratio.DOTexNumTow(5, 9, 1f);
            wheel.DORotateZ(90f, 1f);
            RunSeconds(1.1f);

            Assert.Equal("10", count.text);
            Assert.Equal("5/9", ratio.text);
            // The angle is compared to three decimal places, because the tween's float result need
            // not be exact.
            Assert.Equal(90f, wheel.localEulerAngles.z, 3);
        }

        [Fact]
        public void APresetTweenPlaysFromItsStartPoseBackToTheStoredOne()
        {
            EngineLoop.Reset();
            var go = new GameObject("panel");
            // The component is added while the object is inactive, so the preset only takes effect
            // when the object is activated.
            go.SetActive(false);
            go.transform.localScale = new Vector3(2f, 2f, 2f);
            go.AddComponent<UserDefineDoTween>().type = DoTweenType.ScaleZeroToOne;
            // Activating applies the start pose at once, so the scale is zero before any frame
            // runs. The 2,2,2 scale set earlier is the pose the tween returns to.
            go.SetActive(true);
            Assert.Equal(Vector3.zero, go.transform.localScale);

            RunSeconds(0.6f);
            Assert.Equal(new Vector3(2f, 2f, 2f), go.transform.localScale);
        }

        [Fact]
        public void GeometryIsMovedIntoThePanelAndAppended()
        {
            var geometry = new UIGeometry(1);
            geometry.verts.Add(new Vector2(3f, 4f));
            geometry.uvs.Add(new Vector2(0.5f, 0.5f));
            geometry.cols.Add(new Color32(1, 2, 3, 4));
            Matrix4x4 m = Matrix4x4.identity;
            // The matrix scales by 2 and translates by (10, 5), so vertex (3, 4) becomes (2×3+10,
            // 2×4+5) = (16, 13).
            m.m00 = 2f; m.m11 = 2f; m.m03 = 10f; m.m13 = 5f;
            geometry.ApplyTransform(ref m);
            Assert.True(geometry.hasTransformed);

            var v = new BufferedValueList<Vector3>();
            var u = new BufferedValueList<Vector2>();
            var c = new BufferedValueList<Color32>();
            // One element is placed in each buffer first, so the write must append at index 1 and
            // leave a size of 2.
            v.Add(Vector3.one);
            u.Add(Vector2.one);
            c.Add(new Color32());
            geometry.WriteToBuffers(v, u, c);
            Assert.Equal(2, v.size);
            Assert.Equal(new Vector3(16f, 13f, 0f), v.buffer[1]);
            Assert.Equal(new Color32(1, 2, 3, 4), c.buffer[1]);
            // Release empties the geometry, so it reports no vertices afterwards.
            geometry.Release();
            Assert.False(geometry.hasVertices);
        }

        [Fact]
        public void TheProjectsNguiPartsReactToTheirEvents()
        {
            EngineLoop.Reset();
            var button = new GameObject("button");
            int clicks = 0;
            // Get adds the listener when it is missing and returns the existing one afterwards,
            // and OnClick sent as a message reaches the delegate.
            UIEventListenerEx.Get(button).onClick = go => clicks++;
            Assert.Same(UIEventListenerEx.Get(button), button.GetComponent<UIEventListenerEx>());
            button.SendMessage("OnClick");
            Assert.Equal(1, clicks);

            Assert.True(ScriptCustomTag.AddTag(button, ScriptCustomTag.UserTag.UITexture));
            // Adding the same tag twice still reports true, yet the object keeps a single
            // ScriptCustomTag.
            Assert.True(ScriptCustomTag.AddTag(button, ScriptCustomTag.UserTag.UITexture));
            Assert.Single(button.GetComponents<ScriptCustomTag>());
            Assert.True(ScriptCustomTag.DeleteTag(button, ScriptCustomTag.UserTag.UITexture));
            // Deleting a tag that is already gone reports false.
            Assert.False(ScriptCustomTag.DeleteTag(button, ScriptCustomTag.UserTag.UITexture));
            Assert.True(ScriptCustomTag.AddTag(button, ScriptCustomTag.UserTag.None));
            Assert.True(ScriptCustomTag.AddTag(button, ScriptCustomTag.UserTag.UITexture));
            Assert.True(ScriptCustomTag.DeleteTag(button, ScriptCustomTag.UserTag.UITexture));

            var bar = new GameObject("bar");
            // The sprite and thumb are set up while the object is inactive, so the thumb is
            // already assigned when the component starts.
            bar.SetActive(false);
            var sprite = bar.AddComponent<UISprite>();
            sprite.type = UIBasicSprite.Type.Filled;
            sprite.fillDirection = UIBasicSprite.FillDirection.Horizontal;
            sprite.width = 200;
            sprite.pivot = UIWidget.Pivot.Center;
            var thumb = new GameObject("thumb").transform;
            bar.AddComponent<SpriteFillAmountThumb>().thumb = thumb;
            bar.SetActive(true);
            // The sprite fills from 0 to 0.75 over 0.5 s.
            TweenSpriteFillAmount.Begin(sprite, 0.5f, 0f, 0.75f);
            RunSeconds(0.6f);
            Assert.Equal(0.75f, sprite.fillAmount, 3);
            // The sprite is 200 wide and centred, so its left edge is at -100, and 0.75 × 200 =
            // 150 puts the thumb at -100 + 150 = 50.
            Assert.Equal(50f, thumb.localPosition.x, 3);

            Assert.True(NGUITextSymblo.IsNonBeginningChar(0x3002));
            Assert.True(NGUITextSymblo.IsNonEndingChar('('));
            Assert.False(NGUITextSymblo.IsNonEndingChar('a'));
        }

        [Fact]
        public void LocalizedLabelsTakeTheirTextByKey()
        {
            EngineLoop.Reset();
            // The CSV header names the key column and the Chinese column, and the label's current
            // text is used as the key.
            Assert.True(Localization.LoadCSV("KEY,Chinese\nhello,你好\n"));
            Localization.language = "Chinese";
            var label = new GameObject("label").AddComponent<UILabel>();
            label.text = "hello";
            label.gameObject.AddComponent<UILocalize>();
            // One frame is enough for UILocalize to replace the text.
            EngineLoop.Frame();
            Assert.Equal("你好", label.text);
        }

        [Fact]
        public void ArrayTexturesMeasureTheirSprites()
        {
            EngineLoop.Reset();
            var atlas = new GameObject("atlas").AddComponent<UIAtlas>();
            atlas.spriteList.Add(new UISpriteData { name = "1", width = 10, height = 20 });
            atlas.spriteList.Add(new UISpriteData { name = "2", width = 12, height = 16 });
            var numbers = new GameObject("numbers").AddComponent<UIArrayTexture>();
            numbers.atlas = atlas;
            // The atlas has no "x" sprite.
            numbers.SetStrContent(new List<string> { "1", "2", "x" });
            numbers.SetFontSize(2f, 1f);
            // Reading drawingDimensions makes the widget measure itself before the size checks.
            _ = numbers.drawingDimensions;
            // These numbers fit (10 + 12) × 2 = 44 for the width and the taller sprite's 20 × 1
            // for the height.
            Assert.Equal(44, numbers.width);
            Assert.Equal(20, numbers.height);
            numbers.ClearAllSprite();
            Assert.True(numbers.isEmpty);

            var slots = new GameObject("slots").AddComponent<UIFixedArrayTexture>();
            slots.width = 30;
            slots.SetSpriteLength = 3;
            Assert.True(slots.SetSpritesContent(1, "1"));
            // With three slots, index 3 is out of range and the call is refused.
            Assert.False(slots.SetSpritesContent(3, "2"));
            Assert.Equal(30f, slots.spriteWidth);

            var widget = GeneralWidget.RequireGeneralWidget(new GameObject("holder").transform, 5);
            Assert.Equal(5, widget.depth);
            // Calling it again on the same transform returns the existing widget but applies the
            // new depth and width.
            Assert.Same(widget, GeneralWidget.RequireGeneralWidget(widget.transform, 7, 4, 6));
            Assert.Equal(7, widget.depth);
            Assert.Equal(4, widget.width);
        }

        [Fact]
        public void CamerasFitTheScreen()
        {
            EngineLoop.Reset();
            var go = new GameObject("camera");
            var cam = go.AddComponent<Camera>();
            go.AddComponent<UIOrthoCamera>();
            go.AddComponent<CameraAspectAutoFixer>();
            EngineLoop.Frame();
            Assert.True(cam.orthographic);
            // The orthographic size is half the screen height, and the aspect follows the screen's
            // width-to-height ratio.
            Assert.Equal(Screen.height * 0.5f, cam.orthographicSize, 3);
            Assert.Equal(Screen.width / (float)Screen.height, cam.aspect, 3);
        }

        [Fact]
        public void BindersHandTheirObjectToTheHookAndBlobsCopy()
        {
            EngineLoop.Reset();
            BaseMonoBehaviourBinder seen = null;
            // The hook receives the binder as soon as the component is added. It is static, so the
            // finally block clears it.
            VFXffectData.InitHook = b => { seen = b; return null; };
            try
            {
                var fx = new GameObject("fx").AddComponent<VFXffectData>();
                Assert.Same(fx, seen);
            }
            finally
            {
                VFXffectData.InitHook = null;
            }

            var root = new GameObject("root").transform;
            var leaf = new GameObject("level_3").transform;
            leaf.parent = new GameObject("group").transform;
            leaf.parent.parent = root;
            // The leaf's name gives level 3, while the group's name carries no level and gives 1.
            Assert.Equal(3, VFXffectData.ParseLOD(leaf, root));
            Assert.Equal(1, VFXffectData.ParseLOD(leaf.parent, root));

            var blob = new GameObject("blob").AddComponent<MonoBlob>();
            var data = new byte[] { 1, 2 };
            blob.SetData(data);
            // Changing the caller's array afterwards must not change the blob, so SetData keeps a
            // copy.
            data[0] = 9;
            Assert.Equal(new byte[] { 1, 2 }, blob.GetData());
            Assert.NotSame(blob.GetData(), blob.GetInstancedData());

            var tree = new GameObject("tree").AddComponent<ABTreeData>();
            var rock = new GameObject("rock");
            rock.AddComponent<MeshRenderer>();
            rock.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Rock_12_a3" };
            // Node 0 has nodes 1 and 2 as its front and back, and -1 marks a node with no child.
            // Only the rock has a mesh, so the root's total of 123 comes from the rock alone.
            tree.m_nodes = new[]
            {
                new ABTNode { front = 1, back = 2 },
                new ABTNode { front = -1, back = -1, target = rock.transform },
                new ABTNode { front = -1, back = -1, target = new GameObject("empty").transform },
            };
            Assert.Equal(123, tree.RecalculateTriangleCount());
            // The recount also stores the total on the root node.
            Assert.Equal(123, tree.m_nodes[0].triangles);
        }

        [Fact]
        public void SavedRenderSettingsAreRestoredOnlyWhenValid()
        {
            // P4Env gives the test a temporary Assets folder, and disposing it restores the engine
            // paths.
            using (var env = new P4Env())
            {
                File.WriteAllText(Path.Combine(env.assets, "Resources", "p4-render.prefab"),
                    "GameObject render\n  Component RenderSettingsSavedData\n    valid: true\n    fog: true\n    fogDensity: 0.25\n    ambientProbe.shg3: 2\n");
                RenderSettings.fog = false;
                UnityEngine.Object.Instantiate(Resources.Load<GameObject>("p4-render"));
                Assert.True(RenderSettings.fog);
                Assert.Equal(0.25f, RenderSettings.fogDensity);
                // The saved ambientProbe.shg3 value ends up at index [1, 3] of the probe.
                Assert.Equal(2f, RenderSettings.ambientProbe[1, 3]);

                RenderSettings.fog = false;
                // A component added in code was never marked valid, so setting its fog field
                // leaves the engine's fog off.
                new GameObject("not saved").AddComponent<RenderSettingsSavedData>().fog = true;
                Assert.False(RenderSettings.fog);
            }
        }

        [Fact]
        public void SceneEffectsFollowTheirLevelOfDetail()
        {
            EngineLoop.Reset();
            var root = new GameObject("vfx").AddComponent<SceneVFXRoot>();
            // The result is the ratio times the maximum, truncated, with a floor of 1: 0.25 × 10 =
            // 2.5 gives 2, while 0.1 and 0.25 both rise to 1.
            Assert.Equal(2, root.FixMaxParticle(0.25f, 10, null));
            Assert.Equal(1, root.FixMaxParticle(0.01f, 10, null));
            Assert.Equal(1, root.FixMaxParticle(0.25f, 1, null));

            var shaders = new GameObject("shaders").AddComponent<ShaderCollection>();
            Shader water = Shader.Find("p4/Water");
            shaders.m_shaders = new[] { water };
            Assert.Same(water, ShaderCollection.Find("p4/Water"));
            // A shader missing from the collection falls back to Shader.Find.
            Assert.Same(Shader.Find("p4/Other"), ShaderCollection.Find("p4/Other"));
            Assert.False(ShaderCollection.IsShaderInGroup(ShaderCollection.Shader_ReplacementTag + "=" + ShaderCollection.Shader_ReplacementTag_Value, water));
        }

        [Fact]
        public void SceneBehavioursFollowTheirTargetsAndFeedTheirShaders()
        {
            EngineLoop.Reset();
            var target = new GameObject("camera").transform;
            target.position = new Vector3(1f, 2f, 3f);
            var node = new GameObject("node").AddComponent<CameraSpaceNode>();
            node.m_target = target;
            node.m_offset = new Vector3(0f, 0f, 5f);
            // After one frame the node sits at the target plus its offset: (1, 2, 3) + (0, 0, 5) =
            // (1, 2, 8).
            EngineLoop.Frame();
            Assert.Equal(new Vector3(1f, 2f, 8f), node.transform.position);

            var water = new GameObject("water");
            var material = new Material(Shader.Find("p4/Water"));
            material.SetVector("_WaveSpeed", new Vector4(1f, 1f, 1f, 1f));
            material.SetFloat("_WaveScale", 2f);
            water.AddComponent<MeshRenderer>().sharedMaterial = material;
            water.AddComponent<SimpleWater>();
            // SimpleWater sets _WaveScale4 on the shared material from the properties set above.
            EngineLoop.Frame();
            Assert.Equal(new Vector4(2f, 2f, 0.8f, 0.9f), material.GetVector("_WaveScale4"));

            var sea = new GameObject("sea");
            sea.AddComponent<WaterBase>();
            var displace = sea.AddComponent<GerstnerDisplace>();
            // Enabling GerstnerDisplace turns the global ON keyword on, and disabling it swaps
            // that keyword for OFF.
            Assert.True(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_ON"));
            displace.enabled = false;
            Assert.True(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_OFF"));
            Assert.False(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_ON"));
        }

        [Fact]
        public void AVehicleStaysWhereNoTerrainIsHit()
        {
            EngineLoop.Reset();
            var car = new GameObject("car").AddComponent<VehicleCaster>();
            car.transform.position = new Vector3(5f, 1f, 5f);
            // Nothing lies below the vehicle, so a frame must leave its position unchanged.
            EngineLoop.Frame();
            Assert.Equal(new Vector3(5f, 1f, 5f), car.transform.position);
            // The mask has one bit for each of the two terrain layers.
            Assert.Equal((1 << LayerMask.NameToLayer("Terrain")) | (1 << LayerMask.NameToLayer("TerrainMesh")), VehicleCaster.TerrainPath_Mask);
        }

        [Fact]
        public void GrassPatternsNeverRepeatTwiceInARow()
        {
            // The pattern list is static, so the test clears it before and after use. An empty
            // list yields -1, and a single pattern yields 0.
            GrassCluster._patterns.Clear();
            Assert.Equal(-1, GrassCluster.GenNextSampleRandom());
            GrassCluster._patterns.Add(new GrassCluster.Pattern(0));
            Assert.Equal(0, GrassCluster.GenNextSampleRandom());
            GrassCluster._patterns.Add(new GrassCluster.Pattern(1));
            int last = GrassCluster.GenNextSampleRandom();
            // With two patterns every draw must differ from the previous one.
            for (int i = 0; i < 20; i++)
            {
                int next = GrassCluster.GenNextSampleRandom();
                Assert.NotEqual(last, next);
                last = next;
            }
            GrassCluster._patterns.Clear();
        }

        [Fact]
        public void ALoopScrollViewFillsItsItemsAfterTheWait()
        {
            EngineLoop.Reset();
            var view = new GameObject("view");
            view.AddComponent<UIPanel>();
            view.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
            var gridGo = new GameObject("grid");
            gridGo.transform.parent = view.transform;
            var grid = gridGo.AddComponent<UIGrid>();
            grid.cellHeight = 120f;
            new GameObject("a").transform.parent = gridGo.transform;
            new GameObject("b").transform.parent = gridGo.transform;
            var loop = gridGo.AddComponent<UILoopScrollViewBase>();
            var filled = new List<string>();
            loop.SetDelegate((item, index, isClear) => filled.Add(item.name + ":" + index + (isClear ? "!" : "")));

            // The loop view is set up for two items. Each entry records the item's name, its index
            // and whether the call was a clear, marked by "!".
            loop.Init(2, 0, null, 0f);
            EngineLoop.Run(3);
            // the scroll view's reset ends as a finished drag, which redraws the same window
            Assert.Equal(new[] { "0:0", "1:1!" }, filled.Distinct());
            // Item 1 is placed one cell height below item 0, at -120.
            Assert.Equal(new Vector3(0f, -120f, 0f), gridGo.transform.Find("1").localPosition);
        }

        [Fact]
        public void SavedLightmapsGoBackToTheirRenderers()
        {
            EngineLoop.Reset();
            var rock = new GameObject("rock").AddComponent<MeshRenderer>();
            var go = new GameObject("lightmaps");
            // The saved data is filled in while the object is inactive, and activating it writes
            // each renderer's lightmap index and scale-offset.
            go.SetActive(false);
            var saved = go.AddComponent<LightmapSavedData>();
            saved.m_RendererInfo = new List<LightmapSavedData.RendererInfo>
            {
                new LightmapSavedData.RendererInfo { renderer = rock, lightmapIndex = 2, lightmapOffsetScale = new Vector4(0.5f, 0.5f, 0f, 0.5f) },
            };
            go.SetActive(true);
            Assert.Equal(2, rock.lightmapIndex);
            Assert.Equal(new Vector4(0.5f, 0.5f, 0f, 0.5f), rock.lightmapScaleOffset);
            // The renderer list is still kept after it has been applied.
            Assert.NotNull(saved.m_RendererInfo);
        }
    }
}
