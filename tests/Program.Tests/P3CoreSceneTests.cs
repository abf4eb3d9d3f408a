/*
 * Exercises the path-grid, navigation, scene, map-data, XML serializer and messaging code end to
 * end. Each test builds small Unity object trees, saves them to memory or temporary files, loads
 * them back and asserts on the result. MakeGrid is the shared fixture: it bakes a 40 by 4 grid
 * with a walled column and round-trips it through the runtime format, and several tests feed that
 * grid to a Navigator or to a scene. Most tests begin with EngineLoop.Reset(). Tests that touch
 * files, the current directory, the culture or EngineLoop.isPlaying undo those changes in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PelroTo;
using SceneElement;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 003 core, scenes and maps: path grids (file, A*, blockers), map bodies, scene objects from
    /// XML, waypoint and patrol graphs, triggers and the scene message bus.
    /// </summary>
    public class P3CoreSceneTests
    {
        // A 40 x 4 grid of 1 m cells at the origin with a wall at column 20, rows 0..2 (row 3 is
        // the gap), heights 1.234 m; returned in the runtime ("RATH") format.
        internal static PathGridDataRunTime MakeGrid(bool wall = true)
        {
            // The GameObject only carries the components whose data Save reads; it is destroyed
            // once the bytes are in the stream, and the later Load works from the stream alone.
            var go = new GameObject("grid");
            var grid = go.AddComponent<PathGridComponent>();
            grid.m_numberOfRows = 4;
            grid.m_numberOfColumns = 40;
            grid.m_cellSize = 1f;
            var pb = go.AddComponent<PathBlockComponent>();
            // Runs before the loops below, which index m_heightMap and m_bakePathGridOutput as
            // [row, column] up to 4 x 40, after the row and column counts were set on the
            // PathGridComponent.
            pb.UpdatePathGridData();
            for (int r = 0; r < 4; ++r)
                for (int c = 0; c < 40; ++c)
                    pb.m_heightMap[r, c] = 1.234f;
            // A false entry in the bake output is what the loaded grid reports as blocked: rows
            // 0..2 of column 20 become wall, and row 3 is left open so a path across still exists.
            if (wall)
                for (int r = 0; r < 3; ++r)
                    pb.m_bakePathGridOutput[r, 20] = false;

            // The header fields here must match the component's 4 rows by 40 columns, since Save
            // takes the header from this object and the cells from pb.
            var data = new PathGridDataRunTime { numberOfRows = 4, numberOfColumns = 40, weightRadius = 1, levelName = "test" };
            data.SetCellSize(1f);
            var ms = new MemoryStream();
            data.Save(new BinaryWriter(ms), pb);
            UnityEngine.Object.DestroyImmediate(go);

            var loaded = new PathGridDataRunTime();
            // Save leaves the stream at its end, so it is rewound before Load reads it.
            ms.Position = 0;
            // Load reports success as a bool; asserting here makes a failed round-trip fail
            // whichever test called the fixture.
            Assert.True(loaded.Load(new BinaryReader(ms)));
            return loaded;
        }

        /// <summary>
        /// An empty subclass gives the tests a BaseScene instance to load with cached grid and
        /// object data.
        /// </summary>
        sealed class TestScene : BaseScene { }

        [Fact]
        public void PathGridFileKeepsWallsHeightsAndRefusesAnotherTag()
        {
            EngineLoop.Reset();
            var data = MakeGrid();

            Assert.Equal(40, data.numberOfColumns);
            Assert.Equal("test", data.levelName);
            // IsBlock_unsafe takes column then row: (20, 1) lies in the wall, (20, 3) in the gap
            // and (5, 1) on open floor.
            Assert.True(data.IsBlock_unsafe(20, 1));
            Assert.False(data.IsBlock_unsafe(20, 3));
            Assert.False(data.IsBlock_unsafe(5, 1));
            // The test expects the height stored as 1.234 m to come back as 1.23 when both are
            // rounded to three decimals, so the runtime file does not keep the height exactly.
            Assert.Equal(1.23f, data.GetHeight_unsafe(5, 1), 3);

            // an editor-format ("PATH") file is not a runtime grid
            var editor = new PathGridData { numberOfRows = 1, numberOfColumns = 1 };
            var go = new GameObject("g");
            var grid = go.AddComponent<PathGridComponent>();
            grid.m_numberOfRows = 1;
            grid.m_numberOfColumns = 1;
            var pb = go.AddComponent<PathBlockComponent>();
            pb.UpdatePathGridData();
            var ms = new MemoryStream();
            editor.Save(new BinaryWriter(ms), pb);
            ms.Position = 0;
            // The runtime loader answers an editor file with false instead of a grid, so callers
            // must check the result.
            Assert.False(new PathGridDataRunTime().Load(new BinaryReader(ms)));
        }

        [Fact]
        public void PathGridFilesSavedWithNoMergedGridLoad()
        {
            EngineLoop.Reset();
            var go = new GameObject("empty");
            var pb = go.AddComponent<PathBlockComponent>();
            // Neither save has a PathGridComponent, and UpdatePathGridData is never called on pb,
            // yet both formats must still write a file whose header loads back.
            foreach (var data in new[] { new PathGridData { numberOfRows = 2, numberOfColumns = 3, levelName = "none" }, new PathGridDataRunTime { numberOfRows = 2, numberOfColumns = 3, levelName = "none" } })
            {
                var ms = new MemoryStream();
                data.Save(new BinaryWriter(ms), pb);
                ms.Position = 0;
                // The loader type matches the saved type, because each loader accepts only its own
                // file tag.
                var loaded = data is PathGridDataRunTime ? new PathGridDataRunTime() : new PathGridData();
                Assert.True(loaded.Load(new BinaryReader(ms)));
                Assert.Equal("none", loaded.levelName);
                Assert.Equal(3, loaded.numberOfColumns);
            }
            UnityEngine.Object.DestroyImmediate(go);
        }

        [Fact]
        public void NavigatorFindsAPathRoundTheWallAndHonoursBlockers()
        {
            EngineLoop.Reset();
            var nav = new Navigator();
            // Initialize comes before SetPathData, and Uninitialize ends the test.
            nav.Initialize(null);
            Assert.True(nav.SetPathData(MakeGrid()));

            // Points are world metres with cell centres at .5: the start is column 0 row 1, the
            // goal column 39 row 1, on opposite sides of the wall.
            List<Vector2> path = nav.GetPath(new Vector2(0.5f, 1.5f), new Vector2(39.5f, 1.5f));
            Assert.NotNull(path);
            Assert.Equal(new Vector2(39.5f, 1.5f), path[path.Count - 1]);
            // it must pass the wall through the gap in row 3
            Assert.Contains(path, p => p.y > 3f);
            // Every pair of consecutive points must be directly walkable, so the path is a chain
            // of straight legs, not a list of every cell.
            for (int i = 1; i < path.Count; ++i)
                Assert.True(nav.CanGoDirect(path[i - 1], path[i]));
            // A straight line along row 1 from column 10 to column 30 crosses the wall at column
            // 20.
            Assert.False(nav.CanGoDirect(new Vector2(10.5f, 1.5f), new Vector2(30.5f, 1.5f)));

            // a blocker over the gap cuts the map in two; removing it opens the way again
            var gap = new Vector2(20.5f, 3.5f);
            // A 0.6 m circle on the centre of the gap cell; the blocker starts disabled, which is
            // why IsBlocked stays false until EnableBlocker.
            int id = nav.AddCircleBlocker(ref gap, 0.6f);
            Assert.NotEqual(0, id);
            Assert.False(nav.IsBlocked(gap));
            Assert.True(nav.EnableBlocker(id));
            Assert.True(nav.IsBlocked(gap));
            Assert.Null(nav.GetPath(new Vector2(0.5f, 1.5f), new Vector2(39.5f, 1.5f)));
            // RemoveBlocker clears the caller's id to 0 through ref, so the old handle cannot be
            // passed again.
            Assert.True(nav.RemoveBlocker(ref id));
            Assert.Equal(0, id);
            Assert.False(nav.IsBlocked(gap));
            Assert.NotNull(nav.GetPath(new Vector2(0.5f, 1.5f), new Vector2(39.5f, 1.5f)));

            // a cell unblocked that was never blocked stays free
            nav.SetBlock(5, 1, false);
            // SetBlock(5, 1, false) uses the same column-then-row order as IsBlock_unsafe.
            Assert.False(nav.IsBlocked(new Vector2(5.5f, 1.5f)));
            nav.Uninitialize();
        }

        [Fact]
        public void AnOpenDynamicBlockerOfTheSceneBarsThePathUntilClosed()
        {
            EngineLoop.Reset();
            var scene = new TestScene();
            // Grid and object data are cached under scene id 1 before Load, and Load(1, ...) picks
            // them up from that cache.
            scene.AddGridData(1, "k", MakeGrid());
            var objects = new GameObject("objs");
            // The scene finds dynamic blockers only as children of a node with this name under the
            // scene-object root.
            var blockers = new GameObject(BaseScene.DynamicBlockerRootName);
            blockers.transform.parent = objects.transform;
            var gate = new GameObject("gate");
            gate.transform.parent = blockers.transform;
            // World x and z map to grid x and y, so (20.5, 0, 3.5) sits on the gap cell (20, 3)
            // checked below.
            gate.transform.position = new Vector3(20.5f, 0, 3.5f);
            gate.AddComponent<DynamicBlocker>().m_openOnStart = true;
            scene.AddSceneObject(1, "o", new SceneGameObject("objs", objects));
            Assert.True(scene.Load(1, "town", "lv"));

            // opened with the scene, the gate over the gap in the wall cuts the map in two
            Vector2 from = new Vector2(0.5f, 1.5f), to = new Vector2(39.5f, 1.5f);
            // The lookup with "Gate" finds the object named "gate", so blocker names are matched
            // without regard to case.
            Assert.True(scene.FindDynamicBlockerByName("Gate").isOpen);
            Assert.True(scene.navigator.IsBlocked(new Vector2(20.5f, 3.5f)));
            Assert.Null(scene.navigator.GetPath(from, to));
            // Closes the gate even though m_openOnStart is true, and the route through the gap
            // opens again.
            scene.ResetDynamicBlocker();
            Assert.False(scene.FindDynamicBlockerByName("gate").isOpen);
            Assert.NotNull(scene.navigator.GetPath(from, to));
            scene.Unload();
        }

        [Fact]
        public void NavigatorLoadsTheGridFileOfALevel()
        {
            EngineLoop.Reset();
            string dir = Common.ProjectPath.GetAssetRoot() + "/PathGridRunTime";
            // The directory is deleted at the end only if this test created it.
            bool made = !Directory.Exists(dir);
            string file = dir + "/p3coretest_b_PathGrid.bytes";
            try
            {
                Directory.CreateDirectory(dir);
                var go = new GameObject("grid");
                var grid = go.AddComponent<PathGridComponent>();
                grid.m_numberOfRows = 2;
                grid.m_numberOfColumns = 3;
                var pb = go.AddComponent<PathBlockComponent>();
                pb.UpdatePathGridData();
                // Row 1, column 2 is blocked, which the loaded grid reports as IsBlock_unsafe(2,
                // 1).
                pb.m_bakePathGridOutput[1, 2] = false;
                var data = new PathGridDataRunTime { numberOfRows = 2, numberOfColumns = 3, weightRadius = 1 };
                data.SetCellSize(1f);
                using (var fs = new FileStream(file, FileMode.Create))
                    data.Save(new BinaryWriter(fs), pb);

                // The two arguments and the "_PathGrid.bytes" suffix form the file name written
                // above under the asset root's PathGridRunTime folder.
                PathGridDataRunTime loaded = Navigator.LoadPathGridData("p3coretest", "b");
                Assert.NotNull(loaded);
                Assert.True(loaded.IsBlock_unsafe(2, 1));
                Assert.False(loaded.IsBlock_unsafe(1, 1));
                // With only one argument no file is found, and the loader returns null rather than
                // a grid.
                Assert.Null(Navigator.LoadPathGridData("p3coretest"));
            }
            finally
            {
                File.Delete(file);
                if (made) Directory.Delete(dir);
            }
        }

        [Fact]
        public void SceneLoadsItsCachedDataTicksMessagesAndUnloads()
        {
            EngineLoop.Reset();
            var scene = new TestScene();
            scene.AddGridData(1, "k", MakeGrid());
            var objects = new GameObject("objs");
            new GameObject(BaseScene.WayPointRootName).transform.parent = objects.transform;
            scene.AddSceneObject(1, "o", new SceneGameObject("objs", objects));

            Assert.True(scene.Load(1, "town", "lv"));
            // Get2DSize gives columns by rows in metres: 40 x 4 cells of 1 m.
            Assert.Equal(new Vector2(40, 4), scene.navigator.Get2DSize());
            Assert.Equal("[SceneRoot]", scene.entityContainer.root.parent.name);
            // Load adopts the cached object root itself and renames it to SceneObjectsName.
            Assert.Same(objects.transform, scene.sceneObjectsRoot);
            Assert.Equal(BaseScene.SceneObjectsName, objects.name);

            // a message posted now reaches the scene's handler on the next tick
            bool heard = false;
            scene.msger.RegisterCallback(m => { heard = ((Message)m).msgId == MessageId.EnterScene; return true; });
            scene.msger.PostMessage(MessageId.EnterScene);
            // PostMessage only queues the message; the handler runs during the next scene Update.
            Assert.False(heard);
            scene.Update(0.1f);
            Assert.True(heard);

            // After Unload the scene is back to an empty name, id -1 and no navigator.
            scene.Unload();
            Assert.Equal(string.Empty, scene.name);
            Assert.Equal(-1, scene.id);
            Assert.Null(scene.navigator);
        }

        [Fact]
        public void MapBodySavedFromASceneTreeLoadsBack()
        {
            EngineLoop.Reset();
            // A fresh temp directory per run keeps saved maps from colliding; finally deletes it
            // with its contents.
            string dir = Path.Combine(Path.GetTempPath(), "p3core-map-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var root = new GameObject("root");
                var tgo = new GameObject("door");
                tgo.transform.parent = root.transform;
                tgo.transform.position = new Vector3(3, 0, 4);
                var trigger = tgo.AddComponent<Trigger>();
                // The message id is saved as a string and comes back as the enum value
                // MessageId.Teleport.
                trigger.m_inMessageId = "Teleport";
                trigger.m_inArgs = new List<string> { "a", "b", "3" };
                // Both waypoints share one name; the loaded body tells them apart with an index
                // suffix, as in "WayPoint_1" for the second.
                var w1 = new GameObject("WayPoint").AddComponent<WayPoint>();
                var w2 = new GameObject("WayPoint").AddComponent<WayPoint>();
                w1.transform.parent = root.transform;
                w2.transform.parent = root.transform;
                w1.m_neighbors.Add(w2);
                var npc = new GameObject("npc").AddComponent<NpcStub>();
                npc.transform.parent = root.transform;
                npc.m_name = "smith";
                npc.m_id = 7;

                // The map file is named after the scene file without folder or ".unity": here dir
                // + "/town" + FileExtName.
                Assert.True(MapInfoData.SaveScene(dir, "maps/town.unity", root));
                MapInfoData.MapBody body = MapInfoData.Load(dir + "/town" + MapInfoData.FileExtName);

                Assert.NotNull(body);
                Assert.Single(body.mapTriggers);
                Assert.Equal(MessageId.Teleport, body.mapTriggers[0].m_inMessageId);
                Assert.Equal(new List<string> { "a", "b", "3" }, body.mapTriggers[0].m_inArgs);
                // The trigger never had an id set, yet the loaded body gives it 1.
                Assert.Equal(1, body.mapTriggers[0].m_id);
                Assert.Equal(new Vector3(3, 0, 4), body.mapTriggers[0].m_pos);
                Assert.Equal(2, body.mapWayPoints.Count);
                Assert.Equal("WayPoint_1", body.mapWayPoints[1].m_name);
                Assert.Single(body.mapNpcStubs);
                Assert.Equal(7, body.mapNpcStubs[0].m_id);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void WaypointAndPatrolGraphsRoundTripAndPlanOverTheGraph()
        {
            EngineLoop.Reset();
            string dir = Path.Combine(Path.GetTempPath(), "p3core-wp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var wroot = new GameObject(BaseScene.WayPointRootName);
                var pts = new WayPoint[3];
                for (int i = 0; i < 3; ++i)
                {
                    pts[i] = new GameObject("W" + i).AddComponent<WayPoint>();
                    pts[i].transform.parent = wroot.transform;
                    // The waypoints lie on the x axis at 0, 10 and 20 m.
                    pts[i].transform.position = new Vector3(i * 10, 0, 0);
                }
                pts[0].m_neighbors.Add(pts[1]);
                pts[1].m_neighbors.Add(pts[0]);
                pts[1].m_neighbors.Add(pts[2]);
                pts[2].m_neighbors.Add(pts[1]);
                // The flag is read back on node 2 below, so waypoint flags are part of the saved
                // data.
                pts[2].m_flags = WayPointFlag.IngnoredBlocks;
                WayPointPlanData.SaveWayPointData(wroot, dir + "/w.bytes");

                var loadedRoot = new GameObject("loaded");
                WayPointPlanData.LoadWayPointData(loadedRoot, dir + "/w.bytes");
                var plan = loadedRoot.GetComponent<WayPointPlanData>();
                Assert.Equal(3, plan.GetNumNodes());
                Assert.Equal(2, plan.GetMaxNeighborNumber());
                // Neighbours are stored as node indices, so node 1 lists 0 and 2.
                Assert.Equal(new List<int> { 0, 2 }, plan.m_pointInfo[1].neighbors);
                Assert.Equal(WayPointFlag.IngnoredBlocks, plan.m_pointInfo[2].flags);
                Assert.Equal("W2", plan.m_pointInfo[2].name);
                var near = new Vector2(18, 1);
                // (18, 1) is about 2.2 m from node 2 at x 20 and about 8.1 m from node 1 at x 10,
                // so index 2 wins.
                Assert.Equal(2, plan.GetNearestIndexBypos(ref near));

                // A* over the waypoint graph: 0 -> 1 -> 2, listed from the goal back
                var planner = new SimpleAI.Planning.AStarPlanner();
                planner.Awake(4);
                planner.Start(plan);
                planner.StartANewPlan(0, 2);
                planner.Update(100);
                Assert.True(planner.HasPlanSucceeded());
                // The solution lists nodes from the goal back to the start, so a caller walking
                // the path reads it in reverse.
                Assert.Equal(new[] { 2, 1, 0 }, planner.Solution.ConvertAll(n => n.Index).ToArray());

                var proot = new GameObject(BaseScene.PatrolPointRootName);
                var p0 = new GameObject("P0").AddComponent<PatrolPoint>();
                var p1 = new GameObject("P1").AddComponent<PatrolPoint>();
                p0.transform.parent = proot.transform;
                p1.transform.parent = proot.transform;
                // Placed 2 m up, the point loads back with y 0: the patrol file keeps only x and
                // z.
                p1.transform.position = new Vector3(5, 2, 6);
                p0.m_neighbors.Add(p1);
                PatrolPathData.Save(proot, dir + "/p.bytes");
                var ploaded = new GameObject("ploaded");
                PatrolPathData.Load(ploaded, dir + "/p.bytes");
                var patrol = ploaded.GetComponent<PatrolPathData>();
                Assert.Equal(2, patrol.GetNumNodes());
                Assert.Equal(new Vector3(5, 0, 6), patrol.GetPosByIndex(1));
                // The link from P0 to P1 was added one way only, and it loads back that way.
                Assert.Equal(new List<int> { 1 }, patrol.m_pointInfo[0].neighbors);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void SceneObjectsComeBackFromTheirXmlTreeWithWaypointsAndPatrolRoots()
        {
            EngineLoop.Reset();
            string dir = Path.Combine(Path.GetTempPath(), "p3core-xml-" + Guid.NewGuid().ToString("N"));
            string cwd = Directory.GetCurrentDirectory();
            Directory.CreateDirectory(dir + "/" + MapInfoData.MapInfoPath_Editor);
            try
            {
                // LoadScene finds its file through MakeMapInfoFilePath, so the current directory
                // is moved into the temp tree that holds the MapInfoPath_Editor folder.
                Directory.SetCurrentDirectory(dir);
                // Serialization here runs with isPlaying false; finally sets it back to true.
                EngineLoop.isPlaying = false;

                var root = new GameObject("R");
                // Every object in the saved tree, the root included, carries an ObjectSerializer.
                root.AddComponent<ObjectSerializer>();
                var tgo = new GameObject("[Trigger]");
                tgo.AddComponent<ObjectSerializer>();
                tgo.transform.parent = root.transform;
                var door = new GameObject("door");
                door.AddComponent<ObjectSerializer>();
                door.transform.parent = tgo.transform;
                door.transform.position = new Vector3(1.5f, 0, -2);
                var trigger = door.AddComponent<Trigger>();
                trigger.m_inMessageId = "Jump";
                trigger.m_inArgs = new List<string> { "1", "2", "3", "0.5" };
                trigger.m_totalTriggerCount = 2;
                ObjectSerializer.SerializeTree(root, MapInfoData.MakeMapInfoFilePath("town"));

                // The loaded root is named "[SceneObjects]" and gains "[WayPoint]" and
                // "[PatrolPoint]" children, although the saved tree had neither.
                GameObject loaded = MapInfoData.LoadScene("town", null);
                Assert.Equal("[SceneObjects]", loaded.name);
                Assert.NotNull(loaded.transform.Find("[WayPoint]"));
                Assert.NotNull(loaded.transform.Find("[PatrolPoint]"));
                Transform d = loaded.transform.Find("[Trigger]/door");
                Assert.NotNull(d);
                Assert.Equal(new Vector3(1.5f, 0, -2), d.position);
                var t = d.GetComponent<Trigger>();
                Assert.Equal("Jump", t.m_inMessageId);
                Assert.Equal(new List<string> { "1", "2", "3", "0.5" }, t.m_inArgs);
                Assert.Equal(2, t.m_totalTriggerCount);
                // the loaded trigger had no id, so it is numbered from 1
                Assert.Equal(1, t.m_id);
            }
            finally
            {
                EngineLoop.isPlaying = true;
                Directory.SetCurrentDirectory(cwd);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void SceneObjectsSavedUnderACommaDecimalCultureLoadTheirNumbersBack()
        {
            EngineLoop.Reset();
            string path = Path.Combine(Path.GetTempPath(), "p3core-culture-" + Guid.NewGuid().ToString("N") + ".xml");
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                EngineLoop.isPlaying = false;
                var root = new GameObject("R");
                root.AddComponent<ObjectSerializer>();
                var door = new GameObject("door");
                door.AddComponent<ObjectSerializer>();
                door.transform.parent = root.transform;
                door.transform.position = new Vector3(1.5f, 0, -2);
                door.AddComponent<Trigger>().m_inDelayTime = 0.5f;
                // The German culture writes decimal commas. It is set after the tree is built and
                // stays in force while the tree is saved and read back, so 1.5 and 0.5 must
                // survive both steps.
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                ObjectSerializer.SerializeTree(root, path);

                Transform d = ObjectSerializer.DeserializeTree(path).transform.Find("door");
                Assert.Equal(new Vector3(1.5f, 0, -2), d.position);
                Assert.Equal(0.5f, d.GetComponent<Trigger>().m_inDelayTime);
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
                EngineLoop.isPlaying = true;
                File.Delete(path);
            }
        }

        [Fact]
        public void MessageParametersAreParsedByTheirFormat()
        {
            var p = new Message.Params();
            // Spaces after the commas are allowed; the first two parameters are strings and the
            // third reads back as the int 3.
            Assert.Equal(MessageId.Teleport, Message.Parse(ref p, "Teleport", "a, b, 3"));
            Assert.Equal(3, p.Count);
            Assert.True(p.CheckType(Message.DataType.String, 0));
            int n;
            Assert.True(p.TryGet(out n, 2));
            Assert.Equal(3, n);

            // "..." infers the remaining types
            Assert.Equal(MessageId.CameraAdjust, Message.Parse(ref p, "CameraAdjust", "10,20,5,0.5,true"));
            // From "10,20,5,0.5,true" the first and fourth values are typed Float and the fifth
            // Bool.
            Assert.Equal(Message.DataType.Float, p[0].Key);
            Assert.Equal(Message.DataType.Float, p[3].Key);
            Assert.Equal(Message.DataType.Bool, p[4].Key);

            // a single "s" keeps separators inside the string
            Assert.Equal(MessageId.ShowObject, Message.Parse(ref p, "ShowObject", "a b,c"));
            Assert.Single(p);
            Assert.Equal("a b,c", p[0].Value);

            // a bad integer stops the parse after the good ones; unknown names parse nothing
            Assert.Equal(MessageId.Planeprogress, Message.Parse(ref p, "Planeprogress", "4,x"));
            Assert.Single(p);
            // An unknown message name gives MessageId.UnDefine.
            Assert.Equal(MessageId.UnDefine, Message.Parse(ref p, "NoSuchMessage", "1"));
        }

        [Fact]
        public void MessengerDeliversAfterTheDelayWithItsParameters()
        {
            var msger = new Messenger();
            var heard = new List<string>();
            msger.RegisterCallback(b =>
            {
                var m = (Message)b;
                // Each Read<float> takes the next parameter in order, so 90 comes before 0.5.
                heard.Add(m.msgId + ":" + m.Read<float>() + ":" + m.Read<float>());
                return true;
            });
            var p = new Message.Params();
            Message.Parse(ref p, "CameraYaw", "90,0.5");
            // Posted with a 0.25 s delay and filled with SendParams before any tick. Ticks of 0.1
            // then 0.2 make 0.3 s, so it is delivered on the second tick only.
            Message msg = msger.PostMessage(MessageId.CameraYaw, 0.25f);
            Message.SendParams(msg, p);

            msger.Tick(0.1f);
            Assert.Empty(heard);
            msger.Tick(0.2f);
            Assert.Equal(new[] { "CameraYaw:90:0.5" }, heard);

            // Call delivers at once with what the filler wrote
            heard.Clear();
            // Call delivers at once and returns true; the filler writes raw floats through
            // m.writer, which the handler reads back as 1 and 2.
            Assert.True(msger.Call(MessageId.CameraPitch, m => { m.writer.Write(1f); m.writer.Write(2f); }));
            Assert.Equal(new[] { "CameraPitch:1:2" }, heard);
        }
    }
}
