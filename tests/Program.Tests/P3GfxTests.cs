/*
 * Tests the camera effects, the depth-mode guard, the run-state copy and load-bracketed
 * instantiation by stepping EngineLoop frames by hand. xUnit builds a new instance for each test,
 * so each test runs after a fresh loop reset with P3Assets selected and gets its own camera.
 * Dispose runs twenty more frames before resetting again, so effects a test leaves running can
 * reach their end.
 */
using System;
using Globle;
using IxriNix.Gfx;
using SolriTra;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 003's camera effects and helpers (IxriNix.Gfx), GlobleRunState and ObjectEx. The renderer is a
    /// stand-in, so only the state the effects keep is checked.
    /// </summary>
    public class P3GfxTests : IDisposable
    {
        /// <summary>
        /// Each test gets a fresh camera here, so components one test adds never reach another.
        /// </summary>
        readonly Camera m_camera;

        public P3GfxTests()
        {
            EngineLoop.Reset();
            P3Assets.Use();
            var proxies = new object[] { PreUpdateProxy.sharedInstance, LateUpdateProxy.sharedInstance };
            m_camera = new GameObject("cam").AddComponent<Camera>();
        }

        public void Dispose()
        {
            // Effects a test started, such as the fading blur, get twenty more frames to finish
            // before the reset.
            EngineLoop.Run(20);
            EngineLoop.Reset();
        }

        [Fact]
        public void OneShotMotionBlurHoldsThenFadesAway()
        {
            // Going by the checks, the blur is held at its default for 0.3 s and then fades. At
            // the stated 0.2 s per six frames, twelve frames is 0.4 s, 0.1 s into the fade, so the
            // amount has to lie strictly between zero and the default.
            MotionBlur.OneShot(m_camera, 0.3f, 0.5f);
            var blur = m_camera.GetComponent<MotionBlur>();
            Assert.Equal(MotionBlur.Default_BlurAmount, blur.m_blurAmount);
            EngineLoop.Run(6);                  // 0.2 s: still held
            Assert.Equal(MotionBlur.Default_BlurAmount, blur.m_blurAmount);
            EngineLoop.Run(6);
            Assert.InRange(blur.m_blurAmount, 0.01f, MotionBlur.Default_BlurAmount - 0.01f);
            // After forty-two frames the hold and fade are over, and the effect removes its
            // component from the camera.
            EngineLoop.Run(30);
            Assert.Null(m_camera.GetComponent<MotionBlur>());
        }

        [Fact]
        public void DepthTextureModeGuardKeepsTheWidestRequest()
        {
            var guard = m_camera.gameObject.AddComponent<CameraDepthTextureModeGuard>();
            // SetMode returns a handle for each request, and the camera keeps the union of the
            // live requests.
            int depth = guard.SetMode(0, DepthTextureMode.Depth);
            int normals = guard.SetMode(0, DepthTextureMode.DepthNormals);
            // Only the DepthNormals bit is compared, because the Depth request is still live
            // alongside it.
            Assert.Equal(DepthTextureMode.DepthNormals, m_camera.depthTextureMode & DepthTextureMode.DepthNormals);
            Assert.True(guard.RevertMode(normals));
            Assert.Equal(DepthTextureMode.Depth, m_camera.depthTextureMode);
            // A handle that has already been reverted is refused and changes nothing.
            Assert.False(guard.RevertMode(normals));
            Assert.True(guard.RevertMode(depth));
            Assert.Equal(DepthTextureMode.None, m_camera.depthTextureMode);
        }

        [Fact]
        public void PostEffectsStartOnACamera()
        {
            // Get creates the component when it is missing; with false it only returns an existing
            // one, which must be the same instance.
            var dof = DepthOfFiled.Get(m_camera);
            Assert.Same(dof, DepthOfFiled.Get(m_camera, false));
            var target = new GameObject("target").transform;
            dof.Open(target, 12f, 2);
            Assert.True(dof.enabled);
            Assert.Equal(12f, dof.focalDistance);
            dof.Hiddent();
            Assert.False(dof.enabled);

            var radial = m_camera.gameObject.AddComponent<RadialMotionBlur>();
            var color = m_camera.gameObject.AddComponent<ColorCorrectionSimple>();
            var ripple = m_camera.gameObject.AddComponent<RippleGen>();
            // The three frames let the newly added effects run their start-up, which sets their
            // default values.
            EngineLoop.Run(3);
            Assert.Equal(RadialMotionBlur.Default_BlurAmount, radial.m_blurAmount);
            Assert.Equal(1f, color.m_saturation);
            Assert.True(ripple.enabled);
        }

        [Fact]
        public void RunStateCopiesTheEngineState()
        {
            // InitState copies the Application values into static fields, and each one must match
            // the engine's value.
            GlobleRunState.InitState();
            Assert.Equal(Application.isPlaying, GlobleRunState.ApplicationisPlaying);
            Assert.Equal(Application.platform, GlobleRunState.ApplicationPlatform);
            Assert.Equal(Application.dataPath, GlobleRunState.ApplicationDataPath);
        }

        [Fact]
        public void InstantiateIsBracketedAsALoad()
        {
            int begun = 0, ended = 0;
            // The loading hooks are static, so each one counts its calls, and the finally block
            // clears them for later tests.
            ABMApi.Func_BeginLoading = () => { begun++; return true; };
            ABMApi.Func_EndLoading = () => { ended++; return true; };
            try
            {
                var original = new GameObject("orig");
                // A single Instantiate must call the begin hook once and the end hook once, and
                // place the copy at the given position.
                var copy = (GameObject)ObjectEx.Instantiate(original, Vector3.one, Quaternion.identity);
                Assert.Equal(Vector3.one, copy.transform.position);
                Assert.Equal(1, begun);
                Assert.Equal(1, ended);
            }
            finally
            {
                ABMApi.Func_BeginLoading = null;
                ABMApi.Func_EndLoading = null;
            }
        }
    }
}
