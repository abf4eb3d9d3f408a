/*
 * These tests drive UI and graphics components through EngineLoop frames and then check the state
 * they leave behind: label text, widget alpha and position, sprite fill, blit counts, material
 * parameters, global shader keywords and values, and voice-center flags. The constructor resets
 * the loop and points the engine at the repository Assets folder, and Dispose calls
 * P1Engine.Finish, so each test starts from a fresh loop. Post effects are driven by calling their
 * OnRenderImage through reflection, and the result is read from Graphics.blitCount or
 * Graphics.lastBlitMaterial. The timing numbers in the assertions work out at one frame per 1/30
 * s.
 */
using System;
using System.Reflection;
using Common;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 001's NGUI text and tween helpers, screen post effects and global shader parameters (state
    /// only: the engine stand-in draws nothing), and voice chat over the plain GCloud Voice stand-in.
    /// </summary>
    public class P1UIGraphicsTests : IDisposable
    {
        public P1UIGraphicsTests()
        {
            // Reset comes first. Use then reconfigures the engine only when its data path is not
            // already the repository Assets folder.
            EngineLoop.Reset();
            P3Assets.Use();
        }

        /// <summary>
        /// xUnit calls this after every test, whether the test passed or failed.
        /// </summary>
        public void Dispose()
        {
            P1Engine.Finish();
        }

        /// <summary>
        /// OnRenderImage is looked up on the runtime type, including non-public members, so the
        /// helper works for any effect class. Each call passes two new 64x64 render textures with a
        /// 24-bit depth buffer as source and destination.
        /// </summary>
        static void RenderImage(Component effect)
        {
            var src = new RenderTexture(64, 64, 24);
            var dst = new RenderTexture(64, 64, 24);
            effect.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(effect, new object[] { src, dst });
        }

        [Fact]
        public void TypeWriterTypesOneCharacterAFrameAndPausesAfterAStop()
        {
            var label = new GameObject("label").AddComponent<UILabel>();
            var writer = label.gameObject.AddComponent<UITypeWriter>();
            writer.charsPerSecond = 30;
            writer.SetText("Hi. Yo");
            // At 30 characters a second and 1/30 s a frame, three frames show exactly the three
            // characters "Hi.".
            EngineLoop.Run(3);
            Assert.Equal("Hi.", label.text);
            // a full stop holds the next character for four characters' time
            EngineLoop.Run(2);
            Assert.Equal("Hi.", label.text);
            // Ten more frames cover what is left of the four-character pause and then the three
            // characters " Yo". After that the writer disables itself.
            EngineLoop.Run(10);
            Assert.Equal("Hi. Yo", label.text);
            Assert.False(writer.enabled);
        }

        [Fact]
        public void AlphaPosTweenFadesAndMovesThenCallsBack()
        {
            var widget = new GameObject("w").AddComponent<UIWidget>();
            var tween = widget.gameObject.AddComponent<UIAlphaPosTween>();
            tween.fromAlp = 1f;
            tween.toAlp = 0f;
            tween.fromPos = Vector3.zero;
            tween.toPos = new Vector3(0, 30, 0);
            tween.duringTime = 1f;
            int done = 0;
            tween.Play(() => ++done);
            // Fifteen frames are half of the 1 s tween, so alpha sits near 0.5 (checked to one
            // decimal) and y near 15 (half of 30).
            EngineLoop.Run(15);
            Assert.Equal(0.5f, widget.alpha, 1);
            Assert.Equal(15f, widget.transform.localPosition.y, 0);
            // Twenty more frames take the total to about 1.17 s, past the end. The values must
            // then equal the targets exactly, not overshoot them.
            EngineLoop.Run(20);
            Assert.Equal(0f, widget.alpha);
            Assert.Equal(new Vector3(0, 30, 0), widget.transform.localPosition);
            // Exactly one callback shows that frames after the end do not fire it again.
            Assert.Equal(1, done);
            Assert.False(tween.enabled);
        }

        [Fact]
        public void NumberRollRoundsUpAndEndsOnTheTarget()
        {
            var label = new GameObject("n").AddComponent<UILabel>();
            var roll = label.gameObject.AddComponent<UILabelNumberRollTween>();
            roll.fromNum = 0;
            roll.toNum = 100.5;
            roll.duringTime = 1f;
            roll.Play();
            // Play writes the start value to the label straight away, before any frame runs.
            Assert.Equal("0", label.text);
            EngineLoop.Run(15);
            // Mid-roll the text parses as a whole number. Half of 100.5 is 50.25, and the range 49
            // to 53 allows for rounding up and frame timing.
            Assert.InRange(int.Parse(label.text), 49, 53);
            EngineLoop.Run(20);
            // The final text is the exact target, fraction included, not a rounded value.
            Assert.Equal("100.5", label.text);
        }

        [Fact]
        public void BloodBarDrainsDecreasesAndJumpsOnIncreases()
        {
            var sprite = new GameObject("hp").AddComponent<UISprite>();
            var blood = sprite.gameObject.AddComponent<BloodTweenEff>();
            // Assigning the first value sets fillAmount at once; there is no tween from zero.
            blood.SetCurValue = 1f;
            Assert.Equal(1f, sprite.fillAmount);
            blood.SetCurValue = 0.5f;
            // holds for 0.3 s, then drains down to the target and no further
            EngineLoop.Run(9);
            Assert.Equal(1f, sprite.fillAmount);
            // Nine frames are the 0.3 s hold. Three more frames start the drain, so the fill lies
            // strictly between the new target and the old value.
            EngineLoop.Run(3);
            Assert.InRange(sprite.fillAmount, 0.51f, 0.99f);
            EngineLoop.Run(30);
            // Thirty more frames finish the drain, which stops exactly at 0.5.
            Assert.Equal(0.5f, sprite.fillAmount);

            // An increase, here with false as the second argument, is applied within the call
            // rather than tweened.
            blood.SetCurValueEffect(0.9f, false);
            Assert.Equal(0.9f, sprite.fillAmount);
            blood.SetCurValue = 1f;
            // The property setter also jumps straight up on an increase.
            Assert.Equal(1f, sprite.fillAmount);
        }

        [Fact]
        public void CustomDataHoldersKeepOneSlotPerObject()
        {
            var go = new GameObject("holder");
            UICustomDataHolder.Get(go).data = 7;
            Assert.Equal(7, UICustomDataHolder.Get(go).data);
            // A second Get returns the component the first call added instead of adding another.
            Assert.Single(go.GetComponents<UICustomDataHolder>());
            UICustomDataHolderEx.Get(go).data = "x";
            Assert.Equal("x", UICustomDataHolderEx.Get(go).data);
            // The two holder types keep separate data, so setting the Ex holder leaves the plain
            // holder's 7 in place.
            Assert.Equal(7, UICustomDataHolder.Get(go).data);
        }

        [Fact]
        public void PostEffectsBlitThroughTheirMaterials()
        {
            var cam = new GameObject("cam").AddComponent<Camera>();
            var go = cam.gameObject;
            // All six effects sit on the same camera object and are rendered one after another.
            foreach (var type in new[] { typeof(FxBloom), typeof(Sketch), typeof(RenderDepth), typeof(VignettingSimple), typeof(FloorJump), typeof(PostEffect3DUI) })
            {
                var effect = (Behaviour)go.AddComponent(type);
                int before = Graphics.blitCount;
                RenderImage(effect);
                // Each OnRenderImage must add at least one blit. The type name is the failure
                // message, so a failure names the effect that broke.
                Assert.True(Graphics.blitCount > before, type.Name);
                // The effect must still be enabled after rendering.
                Assert.True(effect.enabled, type.Name);
            }
        }

        [Fact]
        public void CameraEffectsRunTheirPassesAndRestoreTheCamera()
        {
            // The log collects every line written during the test. The check at the end fails the
            // test if any line mentions an exception, including ones raised inside message
            // handlers.
            using (var log = new CommonLog())
            {
                var depthCam = new GameObject("depth").AddComponent<Camera>();
                depthCam.clearFlags = CameraClearFlags.Skybox;
                depthCam.gameObject.AddComponent<DepthRenderer>();
                // the depth of field follows the main camera with a depth camera of its own
                new GameObject("main") { tag = "MainCamera" }.AddComponent<Camera>();
                var dof = new GameObject("dof").AddComponent<FxDepthOfField>();
                var ui3d = new GameObject("ui3d").AddComponent<Camera>().gameObject.AddComponent<IxriNix.Gfx.UI3DPostProcessing>();
                ui3d.m_texture = new GameObject("uitex").AddComponent<UITexture>();
                var box = new GameObject("box").AddComponent<Camera>().gameObject.AddComponent<BlackBox>();
                // Three frames let the new components start and run their replacement passes at
                // least once.
                EngineLoop.Run(3);
                // the replacement passes put the camera back as they found it
                Assert.Equal(CameraClearFlags.Skybox, depthCam.clearFlags);

                int before = Graphics.blitCount;
                RenderImage(dof);
                RenderImage(ui3d);
                // At least one blit each is expected from the depth of field and from the 3D UI
                // pass.
                Assert.True(Graphics.blitCount >= before + 2);
                // The 3D UI pass hands its result to the UITexture assigned above.
                Assert.NotNull(ui3d.m_texture.mainTexture);
                box.SendMessage("OnPostRender");

                // the step blur renders the scene a few times a second into a small texture
                var stepCam = new GameObject("step").AddComponent<Camera>();
                // The step blur type is fetched by name from the assembly that holds Blink.
                // Further down it is also found by its name string.
                stepCam.gameObject.AddComponent(typeof(Blink).Assembly.GetType("CameraStepBlur"));
                Assert.NotNull(stepCam.targetTexture);
                // The target texture's height is the screen height shifted right by three; for
                // example, 720 gives 90.
                Assert.Equal(Screen.height >> 3, stepCam.targetTexture.height);
                before = Graphics.blitCount;
                stepCam.SendMessage("OnPostRender");
                // One post-render makes four blits and then disables the camera until its next
                // scheduled render.
                Assert.Equal(before + 4, Graphics.blitCount);
                Assert.False(stepCam.enabled);
                EngineLoop.Run(8);
                // After eight frames, about 0.27 s, the schedule turns the camera back on.
                Assert.True(stepCam.enabled);
                // turned off between scheduled renders, the effect gives the scene its camera back
                stepCam.SendMessage("OnPostRender");
                ((Behaviour)stepCam.GetComponent("CameraStepBlur")).enabled = false;
                Assert.True(stepCam.enabled);

                var dying = new GameObject("dying").AddComponent<Camera>().gameObject.AddComponent<DyingEffect>();
                dying.SendMessage("OnPostRender");
                // A post-render starts the pulse and leaves the effect enabled.
                Assert.True(dying.enabled);
                // Forty frames, about 1.33 s, must be longer than one pulse for the assertion
                // below to hold.
                EngineLoop.Run(40);
                // one pulse of the configured length, then it turns itself off
                Assert.False(dying.enabled);

                Assert.DoesNotContain(log.lines, l => l.Contains("Exception"));
            }
        }

        [Fact]
        public void GrayScaleFadesFromColourToGray()
        {
            var gray = new GameObject("cam").AddComponent<Camera>().gameObject.AddComponent<GrayScale>();
            int before = Graphics.blitCount;
            // SetEnable(false) starts the fade. One frame then lets the effect update before it is
            // rendered.
            gray.SetEnable(false);
            EngineLoop.Frame();
            RenderImage(gray);
            var mat = Graphics.lastBlitMaterial;
            Assert.NotNull(mat);
            var p = mat.GetVector("_Parameter");
            // After one render, x is 2 - 2/30 ≈ 1.933 and w is 2/30 ≈ 0.067, both checked to three
            // decimals.
            Assert.Equal(2f - 2f / 30f, p.x, 3);
            Assert.Equal(2f / 30f, p.w, 3);
            for (int i = 0; i < 20; ++i) RenderImage(gray);
            p = mat.GetVector("_Parameter");
            // The same material is read again, so the effect reuses one material across renders.
            // After twenty more renders its parameter settles at all ones.
            Assert.Equal(new Vector4(1, 1, 1, 1), p);
        }

        [Fact]
        public void BlinkPingPongsItsParameter()
        {
            var cam = new GameObject("cam").AddComponent<Camera>();
            var blink = Blink.Get(cam, Blink.BlinkType.Once);
            // Get returns the existing effect for the same camera and blink type.
            Assert.Same(blink, Blink.Get(cam, Blink.BlinkType.Once));
            blink.StartBlink(0.2f, 0f, Blink.BlinkTransType.Hide_To_Show);
            EngineLoop.Frame();
            RenderImage(blink);
            // 1/6 ≈ 0.167 matches one 1/30 s step over the 0.2 s blink time.
            Assert.Equal(1f / 6f, Graphics.lastBlitMaterial.GetFloat("_Parameter"), 3);
            // Nine renders in total are more than the six steps that 1/6 per step needs.
            for (int i = 0; i < 8; ++i) RenderImage(blink);
            // a single fade then stops and turns the effect off
            Assert.False(blink.enabled);
        }

        [Fact]
        public void FloorJumpRisesFallsAndCallsBack()
        {
            var jump = new GameObject("cam").AddComponent<Camera>().gameObject.AddComponent<FloorJump>();
            bool done = false;
            jump.Reset(() => done = true);
            EngineLoop.Run(5);
            // Five frames in, the jump factor has risen above zero.
            Assert.True(jump.m_factor > 0f);
            // The loop is given the completion flag as its condition. The assertions that follow
            // require the callback to have fired and the effect to have turned itself off.
            EngineLoop.Run(200, () => done);
            Assert.True(done);
            Assert.False(jump.enabled);
        }

        [Fact]
        public void FogAndColourLutSetGlobalShaderState()
        {
            var fog = new GameObject("fog").AddComponent<FogManager>();
            // Adding the component is enough to set the keyword and both global values below; no
            // frame is run.
            Assert.True(Shader.IsKeywordEnabled("ASYS_HEIGHT_FOG_ENABLED"));
            Assert.Equal(0.65f, Shader.GetGlobalFloat("_HeightFogDensity"), 4);
            Assert.Equal(new Vector4(0.3f, 30f, 0f, 120f), Shader.GetGlobalVector("_HeightFogParams"));
            FogManager.OpenFog(false);
            Assert.False(Shader.IsKeywordEnabled("ASYS_HEIGHT_FOG_ENABLED"));
            FogManager.OpenFog(true);
            Assert.True(Shader.IsKeywordEnabled("ASYS_HEIGHT_FOG_ENABLED"));

            var lutGo = new GameObject("lut");
            // The object is made inactive before the component is added, so the component's
            // enable-time code runs at SetActive(true) rather than inside AddComponent.
            lutGo.SetActive(false);
            var lut = lutGo.AddComponent<NGUIColorLut>();
            lutGo.SetActive(true);
            // no table to look colours up in: the effect switches itself off
            Assert.False(lut.enabled);
            lut.m_lut = new Texture2D(16, 16);
            // With a table assigned, enabling the component sets the global keyword, and disabling
            // it clears the keyword.
            lut.enabled = true;
            Assert.True(Shader.IsKeywordEnabled("USE_COLOR_LUT"));
            lut.enabled = false;
            Assert.False(Shader.IsKeywordEnabled("USE_COLOR_LUT"));
        }

        [Fact]
        public void GlobalAmbientPulsesAndSettlesBack()
        {
            var ambient = GlobalAmbientModifier.sharedInstance;
            // The instance is shared across tests, so it is reset before anything is checked.
            ambient.Reset();
            int id = ambient.PlayOneShot(1f);
            EngineLoop.Run(10);
            var mid = Shader.GetGlobalVector("_GlobalAmbient");
            Assert.NotEqual(Vector4.zero, mid);
            // Fifty frames in total, about 1.67 s, outlast the 1 s one-shot. The ambient value is
            // back at zero and the modifier has turned itself off.
            EngineLoop.Run(40);
            Assert.Equal(Vector4.zero, Shader.GetGlobalVector("_GlobalAmbient"));
            Assert.False(ambient.enabled);
            // By then the finished one-shot is gone, so removing its id reports false.
            Assert.False(ambient.Remove(id));
        }

        [Fact]
        public void FxQuadsCoverTheScreen()
        {
            // The meshes are static state, so they are cleared first to make the HasMeshes check
            // independent of other tests.
            FxQuads.Cleanup();
            Assert.False(FxQuads.HasMeshes());
            var meshes = FxQuads.GetMeshes(8, 4);
            Assert.NotEmpty(meshes);
            Assert.True(FxQuads.HasMeshes());
            // Cleared again so the built meshes do not leak into later tests.
            FxQuads.Cleanup();
        }

        [Fact]
        public void VoiceRecordingWithoutAServerEndsThroughItsFinishCallback()
        {
            var voice = GVoiceCenter.Instance;
            Assert.NotNull(voice.gvoice);
            bool started = false, finished = false;
            // StartRecording reports true even though no server answers.
            Assert.True(voice.StartRecording("rec.amr", () => started = true, () => finished = true));
            // The loop stops early once the finish callback fires; ten iterations is the limit.
            for (int i = 0; i < 10 && !finished; ++i)
            {
                voice.Update();
                EngineLoop.Frame();
            }
            Assert.True(finished);
            // The start callback never fires. The finish callback alone ends the attempt.
            Assert.False(started);
            Assert.False(voice.isInRoom);
            // The static volume handler only has to run without throwing.
            GVoiceCenter.OnVolumeChanged(80);
        }

        [Fact]
        public void VoiceRoomJoinWithoutAServerLeavesTheRoomFlagOff()
        {
            var voice = GVoiceCenter.Instance;
            voice.OpenFM();
            for (int i = 0; i < 10; ++i)
            {
                voice.Update();
                EngineLoop.Frame();
            }
            // the message key is refused, so the join ends at its start and the room is not entered
            Assert.False(voice.isInRoom);
            // CloseFM must be callable after a join that never entered the room.
            voice.CloseFM();
        }
    }
}
