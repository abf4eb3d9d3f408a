/*
 * These tests build camera rigs, shakers, camera managers, shadow objects and small helpers on
 * plain GameObjects. They check positions, settings and shader-facing state after a number of
 * EngineLoop frames. There is no constructor, so each test calls EngineLoop.Reset itself. Several
 * values touched here are static: the default target offset, the total zoom, the global shadow
 * quality and the material cache. Tests reset or restore these where they change them. Times
 * follow the loop's frame step, so frame counts convert to seconds at roughly 1/30 s a frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using PelroTo;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 003 core: the camera rig and its config, shakes and zooms, shadow state, and the small
    /// helpers (layers, path pool, colours, collision forwarding, fading materials).
    /// </summary>
    public class P3CoreCameraTests
    {
        /// <summary>
        /// The hierarchy [Camera] &gt; CameraNode &gt; Camera exists before the controller is
        /// added, so the controller's start-up code finds its nodes. The target starts at (10, 0,
        /// 0).
        /// </summary>
        static CameraController MakeRig(out Transform target)
        {
            var rig = new GameObject("[Camera]");
            var node = new GameObject("CameraNode");
            node.transform.parent = rig.transform;
            new GameObject("Camera").transform.parent = node.transform;
            var cc = rig.AddComponent<CameraController>();
            target = new GameObject("target").transform;
            target.position = new Vector3(10, 0, 0);
            return cc;
        }

        [Fact]
        public void CameraRigFollowsItsTargetAtItsOrbit()
        {
            EngineLoop.Reset();
            Transform target;
            CameraController cc = MakeRig(out target);
            Assert.NotNull(cc.newCamera);
            var distances = new List<float>();
            cc.m_target = target;
            // A time of zero is passed to every destination setter.
            cc.SetDestYaw(90f, 0f);
            cc.SetDestPitch(30f, 0f);
            cc.SetDestDistance(100f, 0f);
            // A distance of 100 is clamped to the maximum orbit distance.
            Assert.Equal(cc.m_maxOrbitDistance, cc.m_orbitDistance);
            cc.SetDestDistance(12f, 0f);
            cc.SetTargetOffsetY(1f, 0f);
            // ResetCamera applies the destinations set just above.
            cc.ResetCamera();

            // A hundred frames, about 3.3 s, give the rig time to settle. The offset point then
            // sits at the target plus 1 m of height: (10, 1, 0).
            EngineLoop.Run(100);
            Vector3 offset = cc.OffetTransform.position;
            Assert.True((offset - new Vector3(10, 1, 0)).magnitude < 0.01f, offset.ToString());
            // the camera sits 12 m from the offset point, looking at it
            Transform cam = cc.newCamera.transform;
            Assert.Equal(12f, (cam.position - offset).magnitude, 2);
            Assert.True(Vector3.Dot(cam.forward, (offset - cam.position).normalized) > 0.999f);

            // the target moves; the rig catches up
            target.position = new Vector3(0, 0, 5);
            EngineLoop.Run(100);
            // The rig follows the target's move to (0, 0, 5), keeping the same 1 m height offset.
            Assert.True((cc.OffetTransform.position - new Vector3(0, 1, 5)).magnitude < 0.01f);
        }

        [Fact]
        public void CameraTakesItsSettingsFromTheConfigFile()
        {
            EngineLoop.Reset();
            string path = Path.Combine(Path.GetTempPath(), "p3core-cam-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<cfg>\n" +
                "  <n nodeType=\"childNode\" name=\"Root\">\n" +
                "    <n nodeType=\"childNode\" name=\"Camera\">\n" +
                "      <n nodeType=\"childNode\" name=\"DefaultCamera\">\n" +
                "        <p nodeType=\"nodeProperty\">\n" +
                "          <v name=\"followDistance\" type=\"float\" value=\"14\"/>\n" +
                "          <v name=\"followMinDistance\" type=\"float\" value=\"6\"/>\n" +
                "          <v name=\"followMaxDistance\" type=\"float\" value=\"30\"/>\n" +
                "          <v name=\"targetOffsetY\" type=\"float\" value=\"1.5\"/>\n" +
                "          <v name=\"curPitch\" type=\"float\" value=\"40\"/>\n" +
                "          <v name=\"yaw\" type=\"float\" value=\"45\"/>\n" +
                "          <v name=\"fov\" type=\"float\" value=\"50\"/>\n" +
                "          <v name=\"followMinPitch\" type=\"float\" value=\"20\"/>\n" +
                "          <v name=\"followMaxPitch\" type=\"float\" value=\"75\"/>\n" +
                "        </p>\n      </n>\n    </n>\n  </n>\n</cfg>\n");
            try
            {
                var cf = new ConfigFile();
                Assert.True(cf.Load(path));
                Transform target;
                CameraController cc = MakeRig(out target);

                // With no config, the call reports false and does nothing else checked here.
                Assert.False(cc.InitialFromConfig(null, 0, 0, 0));
                Assert.True(cc.InitialFromConfig(cf, 0, 0, 0));
                Assert.Equal(14f, cc.m_orbitDistance);
                Assert.Equal(6f, cc.m_minOrbitDistance);
                Assert.Equal(30f, cc.m_maxOrbitDistance);
                Assert.Equal(45f, cc.m_yaw);
                Assert.Equal(20f, cc.m_minPitch);
                Assert.Equal(50f, cc.newCamera.fieldOfView);
                // The file's targetOffsetY sets the static default, which is shared by all
                // controllers.
                Assert.Equal(1.5f, CameraController.KDefaultTargetOffsetY);
                // Reading the settings leaves the config's current path back at empty.
                Assert.Equal(string.Empty, cf.currentPath);

                // a distance passed in wins over the file
                Assert.True(cc.InitialFromConfig(cf, 0, 0, 20f));
                Assert.Equal(20f, cc.m_orbitDistance);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ShakesOffsetTheNodeForTheirTimeAndZoomsMoveAlongTheView()
        {
            EngineLoop.Reset();
            var go = new GameObject("cam");
            go.transform.localPosition = new Vector3(0, 5, 0);
            var shaker = go.AddComponent<Shaker>();
            var shake = new Shaker.ShakeTask(shaker)
            {
                totalTime = 0.3f,
                curve = AnimationCurve.Linear(0, 1, 1, 1),
                curveTime = 1f,
                power = 0.5f,
                type = (int)Shaker.ShakeTask.Type.Vertical,
            };
            shaker.AddTask(shake);
            EngineLoop.Frame();
            // A flat curve of 1 times power 0.5 lifts the node 0.5 on the first frame: 5 becomes
            // 5.5.
            Assert.Equal(5.5f, go.transform.localPosition.y, 3);
            EngineLoop.Run(15);
            // Fifteen frames pass the 0.3 s shake, and the node returns exactly to (0, 5, 0).
            Assert.Equal(new Vector3(0, 5, 0), go.transform.localPosition);

            // The running zoom total is static, so it is zeroed before this zoom.
            Shaker.ZoomTask.zoomDisTotal = 0;
            var zoom = new Shaker.ZoomTask(shaker) { totalTime = 0.5f, zoomDis = 2f, type = (int)Shaker.ZoomTask.ZoomType.LocalZoom };
            int id = shaker.AddTask(zoom);
            EngineLoop.Run(8);
            float z = go.transform.localPosition.z;
            // Eight frames, about 0.27 s, are about halfway through the 0.5 s zoom of 2 units, so
            // z lies between 0.5 and 1.9.
            Assert.InRange(z, 0.5f, 1.9f);
            Assert.True(shaker.Finish(id));
            EngineLoop.Run(2);
            // the last zoom holds the view where it ended until a reset zoom takes it back
            Assert.Equal(2f, go.transform.localPosition.z, 3);
            // Finishing by effect type starts the reset zoom, which brings the node back and sets
            // the total to zero.
            shaker.Finish(Shaker.Task.EffectType.Zoom);
            EngineLoop.Run(10);
            Assert.Equal(new Vector3(0, 5, 0), go.transform.localPosition);
            Assert.Equal(0f, Shaker.ZoomTask.zoomDisTotal);

            // a timeline shake follows the time it is given, not the frames
            var tgo = new GameObject("tl");
            var tl = tgo.AddComponent<TimelineShaker>();
            var task = new TimelineShaker.ShakeTask(tl) { totalTime = 1f, curve = AnimationCurve.Linear(0, 0, 1, 2), curveTime = 1f, power = 1f };
            int tid = tl.AddTask(task);
            Assert.True(tl.SetTimeline(tid, 0.5f));
            tl.SampleAll();
            // At time 0.5 the curve from 0 to 2 gives 1, and power 1 leaves it at 1.
            Assert.Equal(1f, tgo.transform.localPosition.y, 3);
            tl.SetTimeline(tid, 2f);
            tl.SampleAll();
            // A time past the 1 s total ends the task, and the offset is cleared.
            Assert.Equal(Vector3.zero, tgo.transform.localPosition);
            // Once ended, the task id is no longer accepted.
            Assert.False(tl.SetTimeline(tid, 0.1f));
        }

        [Fact]
        public void ARegradedCameraEndsItsFadeAndGetsItsGradingBack()
        {
            EngineLoop.Reset();
            var manager = new GameObject("cameras").AddComponent<CameraManager>();
            var first = new GameObject("Camera01").AddComponent<Camera>();
            first.transform.SetParent(manager.transform, false);
            var second = new GameObject("Camera02").AddComponent<Camera>();
            second.transform.SetParent(manager.transform, false);
            var curves = second.gameObject.AddComponent<IxriNix.Gfx.ColorCorrectionCurves>();
            manager.Initialize();
            // The cameras are found by their child names after Initialize.
            Assert.True(manager.ChangeCamera(1f, 1f, 0, 0, 0, "Camera01", false));

            // grading the new camera again ends the fade at once, and the first grading's
            // originals are the ones put back
            Assert.True(manager.ChangeCamera(2f, 0.5f, 0, 0, 0, "Camera02", true, 0.5f));
            Assert.True(manager.ChangeCamera(3f, 0.2f, 0, 0, 0, "Camera02", true, 0.5f));
            // Thirty frames outlast both 1 s fades, so the first camera ends up inactive and the
            // last contrast, 3, is applied.
            EngineLoop.Run(30);
            Assert.False(first.gameObject.activeSelf);
            Assert.Equal(3f, curves.contrast);
            second.GetComponent<CameraColorChange>().enabled = false;
            // Disabling the colour change puts back the values from before the first grading:
            // contrast 0 and saturation 1.
            Assert.Equal(0f, curves.contrast);
            Assert.Equal(1f, curves.saturation);
        }

        [Fact]
        public void ShadowQualityPicksTheShadowKindAndTheRendererKeepsItsState()
        {
            EngineLoop.Reset();
            ShadowRenderer sr = ShadowRenderer.sharedInstance;
            Assert.NotNull(sr);
            sr.SetShadowResolution(1000);
            // A requested resolution of 1000 comes back as 1024. Setting High later gives 2048.
            Assert.Equal(1024, sr.GetShadowResolution());
            sr.SetLayerMask(ShadowRenderer.GetPlayModeLayerMask());
            Assert.True(sr.DisableLocalLayer(true));
            sr.DisableLocalLayer(true);
            sr.DisableLocalLayer(false);
            // The disable requests are counted: two trues and one false still leave the layer
            // disabled, and a second false is needed to clear it.
            Assert.True(sr.localLayerDisabled);
            Assert.Equal(0, ShadowRenderer.GetPlayModeLayerMask() & LayerUtils.LayerToMask(LayerUtils.LocalPlayer));
            sr.DisableLocalLayer(false);
            Assert.False(sr.localLayerDisabled);
            sr.maxShadowCasterDistanceSq = 0;
            // Zero is not kept; the distance reads back as 900, which is 30 squared.
            Assert.Equal(900f, sr.maxShadowCasterDistanceSq);

            var model = new GameObject("model");
            var mic = model.AddComponent<ModelInfoCache>();
            var caster = model.AddComponent<ShadowCaster>();
            ShadowCaster.ShadowQuality old = ShadowCaster.globalQuality;
            try
            {
                ShadowCaster.globalQuality = ShadowCaster.ShadowQuality.Middle;
                // An owner with Auto quality follows the global level, so Middle gives a simple
                // shadow.
                caster.SetOwner(mic, ShadowCaster.ShadowQuality.Auto, false);
                Assert.Equal(ShadowCaster.ShadowType.Simple, caster.type);

                ShadowCaster.globalQuality = ShadowCaster.ShadowQuality.High;
                // Changing the global level updates the caster's type without another SetOwner
                // call.
                Assert.Equal(sr.isSupported ? ShadowCaster.ShadowType.RealTime : ShadowCaster.ShadowType.Simple, caster.type);
                Assert.Equal(2048, sr.GetShadowResolution());

                caster.quality = ShadowCaster.ShadowQuality.None;
                Assert.Equal(ShadowCaster.ShadowType.None, caster.type);
                // Better and Auto cannot be the global level
                ShadowCaster.globalQuality = ShadowCaster.ShadowQuality.Better;
                Assert.Equal(ShadowCaster.ShadowQuality.High, ShadowCaster.globalQuality);
            }
            finally
            {
                ShadowCaster.globalQuality = old;
            }
        }

        [Fact]
        public void SmallHelpersDoTheirSums()
        {
            EngineLoop.Reset();
            Assert.Equal(23, LayerUtils.Terrain);
            // ContainLayer checks a layer against a mask: Terrain is in the terrain mask, and Role
            // is not in the terrain path mask.
            Assert.True(LayerUtils.ContainLayer(LayerUtils.Terrain, LayerUtils.Terrain_Mask));
            Assert.False(LayerUtils.ContainLayer(LayerUtils.Role, LayerUtils.TerrainPath_Mask));
            // The main camera's culling mask leaves out the UI layer.
            Assert.Equal(0, LayerUtils.MainCameraCullingMask & LayerUtils.LayerToMask(LayerUtils.UI));

            Assert.Equal(Color.yellow, ColorTable.Index(14));

            List<Vector2> path = Path2dPool.sharedInstance.Allocate(10);
            // Allocate gives a list with at least the requested capacity.
            Assert.True(path.Capacity >= 10);
            path.Add(Vector2.one);
            Path2dPool.sharedInstance.Free(ref path);
            Assert.Null(path);
            // Free nulls the caller's reference and returns the list to the pool. The next
            // Allocate gets back an empty list, so the Vector2.one added earlier is gone.
            Assert.Empty(Path2dPool.sharedInstance.Allocate(10));

            var go = new GameObject("box");
            var box = go.AddComponent<BoxCollider>();
            CollisionListener listener = CollisionListener.Get(go);
            // Get returns the same listener on repeat calls.
            Assert.Same(listener, CollisionListener.Get(go));
            Collider entered = null;
            listener.onTriggerEnter = c => entered = c;
            // A trigger message sent to the object reaches the delegate with the same collider.
            go.SendMessage("OnTriggerEnter", (Collider)box);
            Assert.Same(box, entered);

            var rgo = new GameObject("wall");
            var renderer = rgo.AddComponent<MeshRenderer>();
            var original = new Material(Shader.Find("Standard"));
            original.SetColor("_Color", new Color(1, 0.5f, 0.2f, 1));
            renderer.sharedMaterial = original;
            // the fade works on the renderer's own material when no shader is given
            AlphaBlendChangeInfo info = AlphaBlendChangeInfo.Creat(renderer, 0.3f);
            Assert.Same(original, renderer.sharedMaterial);
            info.FadeOutColor(1f);
            // FadeOutColor(1) takes alpha all the way to the 0.3 target.
            Assert.Equal(0.3f, original.GetColor("_Color").a, 3);
            info.FadeInColor(0.5f);
            // FadeInColor(0.5) goes halfway back: 0.3 + 0.5 × (1 − 0.3) = 0.65.
            Assert.Equal(0.65f, original.GetColor("_Color").a, 3);
            info.RestMaterial();
            Assert.Equal(1f, original.GetColor("_Color").a, 3);
            // No new material was made, so the original was edited in place.
            Assert.False(info.IsNewMaterial);

            // a replacement material is shared by name and the original comes back on reset
            Shader fade = Shader.Find("Scene/transparent_build");
            Assert.True(MateralInfo.SetRenderMaterial(renderer, fade));
            Material replaced = renderer.sharedMaterial;
            Assert.Same(fade, replaced.shader);
            // The replacement is cached under the renderer object's name "wall" and the shader.
            Assert.Same(replaced, MateralInfo.GetMaterial("wall", fade));
            MateralInfo.ResetRenderMaterial(renderer);
            Assert.Same(original, renderer.sharedMaterial);
            // Clears the static material cache so later tests start empty.
            MateralInfo.ClearAll();
        }
    }
}
