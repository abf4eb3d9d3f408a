/*
 * Drives the game's motion and rendering helpers frame by frame through EngineLoop and checks the
 * resulting positions, counts and flags. Each test builds its own GameObjects and sets fields
 * directly, or calls non-public setup methods through reflection. It then runs EngineLoop.Frame or
 * EngineLoop.Run for a number of frames, some runs ending early on a condition, and asserts on
 * transforms, meshes and renderer states. xUnit creates a fresh instance per test, so the
 * constructor and Dispose bracket every test. Static switches such as ABTreeViewer.Current,
 * OctTreeViewer.Enabled, Input keys and the gyro rate are restored in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CalraBex.Graphics;
using PelnoTra;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 001's motion: missile curves and the curve library, skill warning areas, grass sway, render
    /// culling, the ISO tiled backdrop, camera helpers and gyro tilt.
    /// </summary>
    public class P1MotionTests : IDisposable
    {
        public P1MotionTests()
        {
            EngineLoop.Reset();
            P3Assets.Use();
        }

        public void Dispose()
        {
            P1Engine.Finish();
        }

        // a unit cube drawn by a mesh renderer (the engine stand-in's primitives carry no mesh)
        static GameObject Box()
        {
            var go = new GameObject("box");
            var mesh = new Mesh();
            // The corners (-0.5, -0.5, -0.5) and (0.5, 0.5, 0.5) are among the vertices, so
            // RecalculateBounds yields 1 × 1 × 1 bounds centered on the object, which the culling
            // and tree tests rely on.
            mesh.vertices = new[] { new Vector3(-0.5f, -0.5f, -0.5f), new Vector3(0.5f, 0.5f, 0.5f), new Vector3(0.5f, -0.5f, 0.5f) };
            mesh.triangles = new[] { 0, 1, 2 };
            mesh.RecalculateBounds();
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>();
            return go;
        }

        /// <summary>
        /// Steps the curve by dt for at most steps calls and returns the last position reported
        /// while it was still running. The call that reports running false ends the loop, and its
        /// position is neither returned nor recorded. With no running step the result is
        /// Vector3.zero. The curve keeps its progress, so a second Run continues from where the
        /// first stopped.
        /// </summary>
        static Vector3 Run(EasyMath.ConstCurve curve, float dt, int steps, List<Vector3> path = null)
        {
            Vector3 last = Vector3.zero;
            for (int i = 0; i < steps; ++i)
            {
                bool running;
                var p = curve.UpdateCurvePosByDeltaTime(dt, out running);
                if (!running) break;
                last = p;
                if (path != null) path.Add(p);
            }
            return last;
        }

        [Fact]
        public void MissileCurvesStartAtTheSourceAndEndOnTheTarget()
        {
            var a = new Vector3(0, 1, 0);
            var b = new Vector3(20, 1, 0);
            for (int id = 1; id <= 4; ++id)
            {
                // Curve life is distance over speed, 20 / 10 = 2 seconds, so 30 steps of 0.1 s
                // outlast it.
                var curve = MissileCurveSelector.SelectCurve(id, a, b, 10);
                Assert.Equal(2f, curve.getCurveLifeTime, 3);
                var path = new List<Vector3>();
                Vector3 end = Run(curve, 0.1f, 30, path);
                Assert.True(Vector3.Distance(end, b) < 1e-3f, "curve " + id + " ends at " + end);
                // the shapes leave the straight line on the way
                Assert.Contains(path, p => Vector3.Distance(p, new Vector3(p.x, 1, 0)) > 1f);
                bool again;
                // A further step after the end reports that the curve is no longer running.
                curve.UpdateCurvePosByDeltaTime(0.1f, out again);
                Assert.False(again);
            }
        }

        [Fact]
        public void StraightMissilesFlyAtTheCallersSpeed()
        {
            var a = Vector3.zero;
            var b = new Vector3(20, 0, 0);
            foreach (int id in new[] { 0, 6 })
            {
                // For ids 0 and 6 the life is 20 / 20 = 1 second. Each Run of one 0.5 s step
                // continues the same curve, giving x = 10 and then x = 20.
                var curve = MissileCurveSelector.SelectCurve(id, a, b, 20);
                Assert.Equal(1f, curve.getCurveLifeTime, 3);
                Assert.Equal(10f, Run(curve, 0.5f, 1).x, 3);
                Assert.Equal(20f, Run(curve, 0.5f, 1).x, 3);
            }
        }

        [Fact]
        public void VFXMissileFliesToThePointAndFiresItsCallbacks()
        {
            var owner = new GameObject("owner").transform;
            var missile = new GameObject("missile").AddComponent<VFXMissile>();
            Assert.True(missile.SetVFXMissileInfo(null, 10, 0, 0f, owner, new Vector3(10, 0, 0)));
            var hits = new List<float>();
            // Three callbacks are requested; each gets a float, and the first value is below the
            // last.
            missile.SetInsertFunc(3, d => hits.Add(d));
            missile.Play();

            // The loop stops at Finished or after 40 ticks of 0.05 s, two seconds in all.
            for (int i = 0; i < 40 && missile.state == PelroTo.VFXState.Playing; ++i)
                missile.Tick(0.05f);

            Assert.Equal(PelroTo.VFXState.Finished, missile.state);
            Assert.Equal(3, hits.Count);
            Assert.True(hits[0] < hits[2]);

            var lazy = new GameObject("lazy").AddComponent<VFXMissile>();
            // This call differs from the first by passing 0 instead of 10 as the second argument
            // and Vector3.one as the point, and setup is refused.
            Assert.False(lazy.SetVFXMissileInfo(null, 0, 0, 0f, owner, Vector3.one));
        }

        [Fact]
        public void MixCurveChainsEasedCurvesAndScales()
        {
            var mix = new MixCurve();
            var up = new EasyMath.ComplexCurve(1f, Vector3.zero, new Vector3(4, 2, 0),
                EasyMath.ComplexCurve.iTweenType.linear, EasyMath.ComplexCurve.iTweenType.easeOutQuad, null);
            var home = new Vector3(8, 0, 0);
            var down = new EasyMath.ComplexCurve(1f, new Vector3(4, 2, 0), new Vector3(0, 0, 0),
                EasyMath.ComplexCurve.iTweenType.linear, EasyMath.ComplexCurve.iTweenType.easeOutBounce, () => home);
            // The second curve's scale runs from 0.5 to 1, which is where scale ends once the mix
            // is done.
            down.ResetScale(0.5f, 1f);
            mix.AddCurve(up);
            mix.AddCurve(down);

            Vector3 pos = Vector3.zero;
            float scale = 1f;
            // After these two 0.5 s calls pos is half way along the one-second up curve, so only
            // 0.5 s of movement has been applied; the third call reaches its end at (4, 2, 0).
            Assert.True(mix.UpdatePos(0.5f, ref pos, ref scale));
            Assert.True(mix.UpdatePos(0.5f, ref pos, ref scale));
            // half way up: x linear 2, y eased out 0.75 of 2
            Assert.Equal(new Vector3(2, 1.5f, 0), pos);
            Assert.True(mix.UpdatePos(0.5f, ref pos, ref scale));
            Assert.Equal(new Vector3(4, 2, 0), pos);
            int n = 0;
            // Stops as soon as UpdatePos reports the mix done, or after ten more calls.
            while (mix.UpdatePos(0.5f, ref pos, ref scale) && ++n < 10) { }
            // the second curve follows its target getter to the end
            Assert.Equal(home, pos);
            Assert.Equal(1f, scale);
        }

        [Fact]
        public void LocalAxisCurveFollowsTheTargetDirection()
        {
            var start = new Vector3(1, 0, 1);
            var curve = new LocalAxisCurve(1f, start, new Vector3(1, 0, 11), 0.785f);
            var path = new List<Vector3>();
            Run(curve, 0.25f, 10, path);
            // the step that would reach the end is skipped
            Assert.Equal(3, path.Count);
            // forward progress grows with the square of the time: a quarter at half time
            Assert.Equal(3.5f, path[1].z, 3);
            // Samples land at 0.25, 0.5 and 0.75 s of the one-second curve from z 1 to z 11; at
            // 0.5 s z = 1 + 10 × 0.25 = 3.5.
            Assert.True(path[0].z < path[1].z && path[1].z < path[2].z);
            curve.Clear();
        }

        [Fact]
        public void TractionLineGrowsToItsTargets()
        {
            var traction = new GameObject("traction").AddComponent<VFXEffectTraction>();
            // a VFX keeps running only with something to scale or a rotation lock, as its prefab sets
            traction.InitSerializeFields(traction.transform, 0f, false, CalraBex.AxisMask.Y);
            traction.m_tractionLine = new GameObject("line");
            var from = new GameObject("from").transform;
            var to = new GameObject("to").transform;
            to.position = new Vector3(0, 0, 4);

            traction.SetTractionType(VFXEffectTraction.TractionType.Penetrate);
            // Penetrate is not held to the maximum length of 2 set here: after ten frames Length
            // is past it, and the line's z scale equals Length / 11.
            traction.SetMaxLineLength(2f);
            traction.SetTarget(from, to);
            EngineLoop.Run(10);
            Assert.True(traction.Length > 2f);
            Assert.Equal(traction.Length / 11f, traction.m_tractionLine.transform.localScale.z, 4);
            // from sits at the origin and to at z 4, so the effect turns to face +z.
            Assert.Equal(Vector3.forward, traction.transform.forward);

            // unpenetrate is kept within the distance between its slots
            var hand = new GameObject("p_m_handr").transform;
            hand.SetParent(from, false);
            var hit = new GameObject("slot_hit").transform;
            // Both slots sit at their parents' origins, so their distance is the 4 units between
            // from and to, and Length grows from 0 to exactly that within 30 frames.
            hit.SetParent(to, false);
            traction.Length = 0f;
            traction.SetTractionType(VFXEffectTraction.TractionType.Unpenetrate);
            traction.SetTarget(from, to);
            EngineLoop.Run(30);
            Assert.Equal(4f, traction.Length, 4);
        }

        [Fact]
        public void WarningFieldDrawsItsShapeAndExpires()
        {
            var field = new GameObject("field").AddComponent<WarningField.TimeWarningField>();
            field.m_shapeType = WarningField.WarningFieldShape.SectorFrame;
            field.m_parameters = new float[] { 90f, 5f };
            field.exitTime = 0.5f;
            bool finished = false;
            field.finishAction = () => finished = true;
            field.SetPosition(new Vector3(1, 0, 1));
            // SetPosition puts the field at y 0.2, though the given point has y 0.
            Assert.Equal(0.2f, field.transform.position.y, 4);

            EngineLoop.Frame();
            var mesh = field.GetComponent<MeshFilter>().mesh;
            // a 90 degree pie drawn every 10 degrees: 11 edge points, twice over
            Assert.Equal(22, mesh.vertices.Length);
            Assert.Equal(1, field.transform.childCount);

            // exitTime is 0.5 s, and 30 frames are enough for finishAction to run and the object
            // to be destroyed; a destroyed object compares equal to null.
            EngineLoop.Run(30);
            Assert.True(finished);
            Assert.True(field == null);
        }

        [Fact]
        public void WarningFieldShapesBuildOutlineBands()
        {
            var circle = new Mesh();
            // 360 / 10 gives 36 points per ring. The outer ring has radius 3 and starts at vertex
            // 0; the inner ring has radius 3 − 1 = 2 and starts at vertex 36, making 72 vertices
            // in all.
            GraphicsTool.CircleFrame.DrawCircleMesh(circle, 3f, 10, 1);
            Assert.Equal(72, circle.vertices.Length);
            Assert.Equal(3f, circle.vertices[0].magnitude, 4);
            Assert.Equal(2f, circle.vertices[36].magnitude, 4);

            var rect = new Mesh();
            GraphicsTool.RectangleFrame.DrawRectangleMesh(rect, 2f, 6f, Vector3.zero, 0.5f);
            // Width 2 and length 6 put the outer far corner at x = 2 / 2 = 1, z = 6; the inner
            // band lies 0.5 in from it, at (0.5, 0, 5.5).
            Assert.Equal(new Vector3(1, 0, 6), rect.vertices[2]);
            Assert.Equal(new Vector3(0.5f, 0, 5.5f), rect.vertices[6]);

            var ring = new Mesh();
            GraphicsTool.SectorFrame.DrawNewSectorMesh(ring, 60f, 4f, 1f);
            Assert.Equal(28, ring.vertices.Length);
        }

        [Fact]
        public void GrassLeafBendsInTheWindAndSettles()
        {
            var grass = new GameObject("grass");
            var root = new GameObject("root").transform;
            root.SetParent(grass.transform, false);
            var leaf = new GameObject("leaf").transform;
            leaf.SetParent(root, false);
            // The leaf sits 2 units above root, so its rest position is (0, 2, 0) and its distance
            // from root is 2.
            leaf.localPosition = new Vector3(0, 2, 0);
            var sway = grass.AddComponent<SkinnedGrass>();
            // One frame runs before ApplyWind so the component has been through its start-up.
            EngineLoop.Frame();

            // Wind along +z starts motion, and within 20 frames the leaf has swung more than 0.3
            // toward +z.
            sway.ApplyWind(new Vector3(0, 0, 3));
            Assert.True(sway.motion);
            float maxZ = 0f;
            for (int i = 0; i < 20; ++i)
            {
                EngineLoop.Frame();
                maxZ = Mathf.Max(maxZ, leaf.localPosition.z);
            }
            Assert.True(maxZ > 0.3f);
            // the leaf stays on its sphere, a little shorter while bent
            Assert.True(leaf.localPosition.magnitude <= 2f + 1e-4f);
            // Runs up to 600 frames, stopping once motion ends, then checks the leaf is back
            // within 0.02 of rest.
            EngineLoop.Run(600, () => !sway.motion);
            Assert.False(sway.motion);
            Assert.True(Vector3.Distance(leaf.localPosition, new Vector3(0, 2, 0)) < 0.02f);
        }

        [Fact]
        public void EaseGrassBendsAwayFromWhatBrushesItAndSleeps()
        {
            var clump = new GameObject("clump");
            var blade = new GameObject("blade");
            blade.transform.SetParent(clump.transform, false);
            blade.AddComponent<SphereCollider>();
            // blade holds two bones of length 1, mid at y 1 and tip at y 2. The skinned renderer
            // on clump uses blade as its root bone, and blade's SphereCollider is where the
            // trigger message arrives.
            var mid = new GameObject("mid").transform;
            mid.SetParent(blade.transform, false);
            mid.localPosition = new Vector3(0, 1, 0);
            var tip = new GameObject("tip").transform;
            tip.SetParent(mid, false);
            tip.localPosition = new Vector3(0, 1, 0);
            clump.AddComponent<SkinnedMeshRenderer>().rootBone = blade.transform;
            clump.AddComponent<EaseGrassShakeManipulator>();
            blade.AddComponent<EaseGrassCollision>();

            var foot = new GameObject("foot");
            // The foot is on the −x side, so its push bends the tip toward +x.
            foot.transform.position = new Vector3(-1, 0, 0);
            var footCollider = foot.AddComponent<SphereCollider>();
            var force = foot.AddComponent<EaseGrassForceConfig>();
            force.Force = 5f;
            force.Duration = 0.5f;
            EngineLoop.Frame();

            // OnTriggerEnter is delivered directly through SendMessage with the foot's collider as
            // argument, with no physics step involved.
            blade.SendMessage("OnTriggerEnter", footCollider);
            float maxX = 0f;
            for (int i = 0; i < 15; ++i)
            {
                EngineLoop.Frame();
                maxX = Mathf.Max(maxX, tip.position.x);
            }
            Assert.True(maxX > 0.1f, "tip x " + maxX);
            // the bones keep their lengths
            Assert.Equal(1f, Vector3.Distance(mid.position, tip.position), 3);

            // Run stops once the tip is exactly back at (0, 2, 0), or after 600 frames.
            EngineLoop.Run(600, () => tip.position == new Vector3(0, 2, 0));
            Assert.Equal(new Vector3(0, 2, 0), tip.position);
        }

        [Fact]
        public void RendererTreeSplitsSceneIntoOctants()
        {
            var scene = new GameObject("scene").transform;
            // Six boxes cluster near (−29, −20, −29) and two near (29, 20, 29), so only two
            // octants of the root hold anything.
            var positions = new[] {
                new Vector3(-30, -20, -30), new Vector3(-28, -20, -30), new Vector3(-30, -20, -28),
                new Vector3(-28, -20, -28), new Vector3(-29, -20, -29), new Vector3(-27, -20, -27),
                new Vector3(30, 20, 30), new Vector3(28, 20, 28) };
            foreach (var p in positions)
            {
                var box = Box();
                box.transform.SetParent(scene, false);
                box.transform.position = p;
            }
            var big = Box();
            big.transform.localScale = new Vector3(50, 1, 1);
            // SetParent with true keeps the 50-unit world width.
            big.transform.SetParent(scene, true);

            var root = RendererTree.Build(scene, RendererTree.BuildArgs.Default);
            Assert.NotNull(root);
            // The scene spans 61 units in x and z but 41 in y, yet the root box has equal sides.
            Assert.True(root.aabb.size.x == root.aabb.size.y && root.aabb.size.y == root.aabb.size.z);
            Assert.Equal(2, root.children.Count);
            int count = 0;
            // Walks every node with an explicit stack and sums the renderers stored in each.
            var stack = new Stack<RendererTree.Node>();
            stack.Push(root);
            while (stack.Count > 0)
            {
                var n = stack.Pop();
                if (n.renderers != null) count += n.renderers.Count;
                if (n.children != null) foreach (var c in n.children) stack.Push(c);
            }
            // the 50-unit box is past the size filter
            Assert.Equal(8, count);

            // A scene with no renderers produces no tree.
            Assert.Null(RendererTree.Build(new GameObject("empty").transform, RendererTree.BuildArgs.Default));
        }

        [Fact]
        public void ABTreeViewerHidesLeavesPastTheCullingDistance()
        {
            var cam = new GameObject("cam") { tag = "MainCamera" }.AddComponent<Camera>();
            var near = Box();
            near.transform.position = new Vector3(0, 0, 10);
            var far = Box();
            far.transform.position = new Vector3(0, 0, 60);

            var viewer = new GameObject("viewer").AddComponent<ABTreeViewer>();
            viewer.m_nodes = new[] {
                new ABTNode { aabb = new Bounds(new Vector3(0, 0, 35), new Vector3(2, 2, 52)), front = 1, back = 2 },
                new ABTNode { aabb = new Bounds(near.transform.position, Vector3.one), front = -1, back = -1, target = near.transform },
                new ABTNode { aabb = new Bounds(far.transform.position, Vector3.one), front = -1, back = -1, target = far.transform },
            };
            // InitExtraInfo is not public, so it is called through reflection after m_nodes is
            // filled.
            typeof(ABTreeViewer).GetMethod("InitExtraInfo", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(viewer, null);
            ABTreeViewer.Current = viewer;
            try
            {
                // With the camera at the origin, the near box is about 9.5 away and the far one
                // about 59.5, on either side of the pushed distance of 30.
                ABTreeViewer.PushCullingParams(30f, 5f);
                Assert.Equal(30f, viewer.m_cullingDistance);
                viewer.LateUpdate();
                Assert.True(near.GetComponent<Renderer>().enabled);
                Assert.False(far.GetComponent<Renderer>().enabled);

                ABTreeViewer.PopCullingParams();
                // Popping restores the default distance, and from z 0.5 the far box is shown
                // again.
                Assert.Equal(ABTreeViewer.Default_CullingDistance, viewer.m_cullingDistance);
                cam.transform.position = new Vector3(0, 0, 0.5f);
                viewer.LateUpdate();
                Assert.True(far.GetComponent<Renderer>().enabled);

                // disabling puts every renderer back as it was captured
                ABTreeViewer.PushCullingParams(5f);
                // With the camera back at the origin, a distance of 5 hides even the near box,
                // about 9.5 away.
                cam.transform.position = Vector3.zero;
                viewer.LateUpdate();
                Assert.False(near.GetComponent<Renderer>().enabled);
                viewer.enabled = false;
                Assert.True(near.GetComponent<Renderer>().enabled);
                ABTreeViewer.PopCullingParams();
            }
            finally
            {
                // Current is static and is cleared whatever the outcome.
                ABTreeViewer.Current = null;
            }
        }

        [Fact]
        public void ABTreeViewerWithNoCullingDistanceKeepsDynamicObjectsShown()
        {
            new GameObject("cam") { tag = "MainCamera" }.AddComponent<Camera>();
            var scene = new GameObject("scene").transform;
            var viewer = new GameObject("viewer").AddComponent<ABTreeViewer>();
            viewer.transform.SetParent(scene, false);
            // The root's name is built from DynamicRootNodeNameTag, and walker with its
            // CullingBounds sits under it at z 10.
            var dynamicRoot = new GameObject("objs" + ABTreeViewer.DynamicRootNodeNameTag).transform;
            dynamicRoot.SetParent(scene, false);
            var walker = new GameObject("walker").AddComponent<CullingBounds>();
            walker.transform.SetParent(dynamicRoot, false);
            walker.m_bounds = new Bounds(new Vector3(0, 0, 10), new Vector3(0.5f, 0.5f, 0.5f));

            viewer.m_nodes = new[] {
                new ABTNode { aabb = new Bounds(new Vector3(0, 0, 10), Vector3.one), front = -1, back = -1 },
            };
            // A culling distance of 0 is the case under test; with it the walker stays active
            // after LateUpdate.
            viewer.m_cullingDistance = 0f;
            typeof(ABTreeViewer).GetMethod("InitExtraInfo", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(viewer, null);
            typeof(ABTreeViewer).GetMethod("InitDynamicObjectsNode", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(viewer, null);
            viewer.LateUpdate();
            Assert.True(walker.gameObject.activeSelf);
        }

        [Fact]
        public void OctTreeViewerCullsSmallFarRenderers()
        {
            var cam = new GameObject("cam") { tag = "MainCamera" }.AddComponent<Camera>();
            var scene = new GameObject("scene").transform;
            var near = Box();
            near.transform.SetParent(scene, false);
            near.transform.position = new Vector3(0, 0, 5);
            var far = Box();
            far.transform.SetParent(scene, false);
            far.transform.position = new Vector3(0, 0, 400);
            var behind = Box();
            behind.transform.SetParent(scene, false);
            behind.transform.position = new Vector3(0, 0, -5);

            var viewerGo = new GameObject("octviewer");
            // The object is inactive while the component is added, so m_root is set before the
            // component's Awake and OnEnable run on SetActive(true).
            viewerGo.SetActive(false);
            var viewer = viewerGo.AddComponent<OctTreeViewer>();
            viewer.m_root = scene;
            viewerGo.SetActive(true);
            OctTreeViewer.Enabled = true;
            try
            {
                // The camera sits at the origin looking along +z. The box at z 5 stays shown,
                // while the one at z 400 and the one at z −5, behind the camera, are hidden.
                EngineLoop.Frame();
                Assert.True(near.GetComponent<Renderer>().enabled);
                Assert.False(far.GetComponent<Renderer>().enabled);
                Assert.False(behind.GetComponent<Renderer>().enabled);
            }
            finally
            {
                OctTreeViewer.Enabled = false;
            }
        }

        [Fact]
        public void ISOTiledMapBuildsOneQuadPerTile()
        {
            // info.json is read only through the bundle system (AssetLoader.Exists); without it the
            // renderer takes the map info the game hands it
            Assert.Null(ISOTiledMapRenderer.ISOMapInfo.Load("Demo"));
            var info = new ISOTiledMapRenderer.ISOMapInfo
            {
                m_name = "Demo", m_numX = 2, m_numY = 1, m_viewSize = 32f, m_farClipPlane = 100f,
                m_original = new Vector3(0, 50, -50), m_viewBounds = new Vector2(64, 32),
                m_viewMatrix = Matrix4x4.identity, m_projMatrix = Matrix4x4.identity,
            };

            // Global updates are started before the renderer's shared instance is fetched.
            P1Engine.StartGlobalUpdates();

            var renderer = ISOTiledMapRenderer.sharedInstance;
            renderer.m_cameraRef = new GameObject("isocam").AddComponent<Camera>();
            renderer.m_cameraRef.orthographic = true;
            renderer.m_cameraRef.orthographicSize = 100f;
            renderer.m_info = info;
            // Load builds a [Tiles] child holding one tile per cell, 2 × 1 = 2 here.
            renderer.Load();
            var tiles = renderer.transform.Find("[Tiles]");
            Assert.Equal(2, tiles.childCount);
            var tile = tiles.GetChild(1).GetComponent<ISOMapTile>();
            Assert.Equal("ISOMap/Demo/0_1.png", tile.m_path);
            // a tile's renderer is on until the tile wakes up, is turned off, then on again with its image
            EngineLoop.Run(30, () => tile.gameObject.activeSelf && tile.GetComponent<MeshRenderer>().enabled);
            // the tiles in view are turned on and show once their image has loaded
            Assert.True(tile.gameObject.activeSelf);
            Assert.True(tile.GetComponent<MeshRenderer>().enabled);

            renderer.Unload();
            Assert.True(renderer.transform.Find("[Tiles]") == null);
        }

        [Fact]
        public void CameraLookAtSwingsToFaceTheTargetAndBack()
        {
            var ccGo = new GameObject("cc");
            var cc = ccGo.AddComponent<PelroTo.CameraController>();
            var cam = new GameObject("cam").AddComponent<Camera>();
            cam.transform.SetParent(ccGo.transform, false);
            cc.newCamera = cam;

            var holder = new GameObject("holder").transform;
            var target = new GameObject("target").transform;
            target.SetParent(holder, false);
            target.position = new Vector3(0, 0, 10);

            var look = new GameObject("look").AddComponent<CameraLookAt>();
            // A second StartLookAt while the first is in progress is refused.
            Assert.True(look.StartLookAt(cc, target, 2f, 5f, 0f, 0.5f));
            Assert.False(look.StartLookAt(cc, target, 2f, 5f, 0f, 0.5f));
            EngineLoop.Run(30);
            // 5 units out along the target's heading and 2 up, turned to look back at it
            Assert.True(Vector3.Distance(cam.transform.position, new Vector3(0, 2, 15)) < 1e-3f, cam.transform.position.ToString());

            // ResetCamera fails for a transform other than the one being looked at. For the target
            // it returns the camera to its parent's origin, after which a new look can start.
            Assert.False(look.ResetCamera(new GameObject("other").transform, 0.5f));
            Assert.True(look.ResetCamera(target, 0.5f));
            EngineLoop.Run(30);
            Assert.True(Vector3.Distance(cam.transform.localPosition, Vector3.zero) < 1e-3f);
            Assert.True(look.StartLookAt(cc, target, 2f, 5f, 0f, 0.5f));
        }

        [Fact]
        public void BillboardsAndFollowersTrackTheirTargets()
        {
            var cam = new GameObject("cam") { tag = "MainCamera" }.AddComponent<Camera>();
            cam.transform.position = new Vector3(0, 10, -10);
            var board = new GameObject("board").AddComponent<LookAtCamera>();
            var yOnly = new GameObject("yonly").AddComponent<LookAtCameraAxisY>();
            yOnly.transform.position = new Vector3(10, 0, -10);

            var target = new GameObject("target").transform;
            target.position = new Vector3(1, 2, 3);
            target.rotation = Quaternion.Euler(0, 90, 0);
            var follower = new GameObject("follower").AddComponent<TransformFollower>();
            follower.m_target = target;
            var pusher = new GameObject("pusher").AddComponent<TransformSync>();
            var pushed = new GameObject("pushed").transform;
            pusher.m_target = pushed;
            pusher.transform.position = new Vector3(4, 5, 6);
            var follow = new GameObject("follow").AddComponent<IxriNix.Scripts.FollowCamera>();
            follow.m_target = cam.transform;

            EngineLoop.Frame();

            // The camera sits at (0, 10, −10). board faces it fully, while yOnly at (10, 0, −10)
            // sees it along (−10, 10, 0), which flattened to the ground gives a forward of (−1, 0,
            // 0).
            Assert.True(Vector3.Angle(board.transform.forward, cam.transform.position - board.transform.position) < 0.1f);
            Assert.Equal(0f, yOnly.transform.forward.y, 4);
            Assert.Equal(-1f, yOnly.transform.forward.x, 4);
            // TransformFollower copies its target's position and rotation, TransformSync pushes
            // its own position onto its target, and FollowCamera moves onto the camera's position.
            Assert.Equal(target.position, follower.transform.position);
            Assert.True(Quaternion.Angle(target.rotation, follower.transform.rotation) < 0.01f);
            Assert.Equal(new Vector3(4, 5, 6), pushed.position);
            Assert.Equal(cam.transform.position, follow.transform.position);
        }

        [Fact]
        public void MoveScriptWalksAwayFromTheCameraOnW()
        {
            var cam = new GameObject("cam") { tag = "MainCamera" }.AddComponent<Camera>();
            cam.transform.localPosition = new Vector3(0, 5, -10);
            var mover = new GameObject("mover").AddComponent<MoveScript>();
            // W is held through the static Input.SetKey for 30 frames and released in finally.
            Input.SetKey(KeyCode.W, true);
            try
            {
                EngineLoop.Run(30);
            }
            finally
            {
                Input.SetKey(KeyCode.W, false);
            }
            // With the camera behind at z −10 looking along +z, the mover ends 5 units along +z
            // with no sideways drift.
            Assert.Equal(5f, mover.transform.position.z, 2);
            Assert.Equal(0f, mover.transform.position.x, 3);
        }

        [Fact]
        public void CameraManagerSwitchesBetweenItsChildCameras()
        {
            var manager = new GameObject("cameras").AddComponent<CameraManager>();
            var first = new GameObject("Camera01").AddComponent<Camera>();
            first.transform.SetParent(manager.transform, false);
            var second = new GameObject("Camera02").AddComponent<Camera>();
            second.transform.SetParent(manager.transform, false);
            manager.Initialize();

            // An unknown camera name is refused, and a switch without blending turns the other
            // camera off at once.
            Assert.False(manager.ChangeCamera(1f, 1f, 0, 0, 0, "Camera09"));
            Assert.True(manager.ChangeCamera(1f, 1f, 0, 0, 0, "Camera01", false));
            Assert.Same(first, manager.CurCamera);
            Assert.False(second.gameObject.activeSelf);

            // a blended switch keeps the old camera alive until the fade is over
            Assert.True(manager.ChangeCamera(1f, 1f, 0, 0, 0, "Camera02", true, 0.5f));
            Assert.Same(second, manager.CurCamera);
            Assert.True(first.gameObject.activeSelf);
            EngineLoop.Run(30);
            Assert.False(first.gameObject.activeSelf);

            var target = new GameObject("target").transform;
            target.position = new Vector3(0, 0, 10);
            // The current camera starts at the origin; for a target at z 10, LookTransform puts it
            // at z 5.
            manager.LookTransform(target);
            Assert.Equal(new Vector3(0, 0, 5), second.transform.position);
        }

        [Fact]
        public void WingSwitchesToRunWhenItsOwnerMoves()
        {
            var wing = new GameObject("wing");
            var anim = wing.AddComponent<Animation>();
            foreach (var name in new[] { "idle", "run", "idle_rest" })
                anim.AddClip(new AnimationClip { name = name, wrapMode = WrapMode.Loop }, name);
            wing.AddComponent<WingAnimationController>();
            EngineLoop.Frame();
            Assert.True(anim.IsPlaying("idle"));

            // Moving 0.5 along x each frame for 12 frames switches the wing to run at a speed
            // above 1; 15 still frames later it is back to idle.
            for (int i = 0; i < 12; ++i)
            {
                wing.transform.position += new Vector3(0.5f, 0, 0);
                EngineLoop.Frame();
            }
            Assert.True(anim.IsPlaying("run"));
            Assert.True(anim["run"].speed > 1f);

            EngineLoop.Run(15);
            Assert.True(anim.IsPlaying("idle"));
        }

        [Fact]
        public void GyroTiltIsClampedAroundTheRestPose()
        {
            var go = new GameObject("sensed");
            // The rest pose is 30 degrees about y, and the x and y rates below are both 0.5.
            go.transform.localRotation = Quaternion.Euler(0, 30, 0);
            var sensor = go.AddComponent<Sense.Sensor>();
            Assert.True(Input.gyro.enabled);
            Input.gyro.rotationRateUnbiased = new Vector3(0.5f, 0.5f, 0);
            try
            {
                EngineLoop.Frame();
                var e = go.transform.localRotation.eulerAngles;
                // After one frame x has moved 10 × 0.5 / 30 ≈ 0.167 degrees.
                Assert.Equal(10f * 0.5f / 30f, e.x, 3);
                EngineLoop.Run(30);
                e = go.transform.localRotation.eulerAngles;
                // After 30 more frames both axes are held 2 degrees from rest: x has risen from 0
                // to 2 and y has fallen from 30 to 28.
                Assert.Equal(2f, e.x, 3);
                Assert.Equal(28f, e.y, 3);
            }
            finally
            {
                Input.gyro.rotationRateUnbiased = Vector3.zero;
            }

            var zoom = new GameObject("zoom").AddComponent<Sense.Zoomer>();
            EngineLoop.Run(50);
            // With no gyro rate the zoomer stays at local z 0 after 50 frames.
            Assert.Equal(0f, zoom.transform.localPosition.z, 3);
        }
    }
}
