/*
 * Checks graphics info types. SkinnedMeshInfo is saved to a file and loaded back, and it switches
 * between skinned and static renderers. VFX infos read their LOD from a level_ object between the
 * effect and the root, and copy the particle and trail settings.
 */
using System;
using System.IO;
using Common.Graphics;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class CommonGraphicsTests
    {
        [Fact]
        public void SkinnedMeshInfoSavesAndLoadsItsBones()
        {
            var info = new SkinnedMeshInfo()
            {
                bonePaletteSize = 24,
                boneNum = 30,
                maxPaletteSize = 32,
                maxVertexInfluences = 4,
                bones = new[]
                {
                    new SkinnedMeshBones() { boneIds = new byte[] { 4, 5, 6 } },
                    new SkinnedMeshBones() { boneIds = new byte[] { 9, 1 } },
                },
            };
            // The name is built from a new GUID so runs cannot collide, and the finally block
            // deletes the file even when an assert fails.
            string path = Path.Combine(Path.GetTempPath(), "common-" + Guid.NewGuid().ToString("N") + ".bin");
            try
            {
                info.Save(path);
                var loaded = new SkinnedMeshInfo();
                Assert.True(loaded.Load(path));

                Assert.Equal(24, loaded.bonePaletteSize);
                Assert.Equal(30, loaded.boneNum);
                Assert.Equal(32, loaded.maxPaletteSize);
                Assert.Equal(4, loaded.maxVertexInfluences);
                Assert.Equal(2, loaded.bones.Length);
                Assert.Equal(new byte[] { 4, 5, 6 }, loaded.bones[0].boneIds);
                Assert.True(loaded.bones[0].IsSequenced(4));
                // The clone keeps the loaded bone lists, with the second list checked here.
                Assert.Equal(new byte[] { 9, 1 }, ((SkinnedMeshInfo)loaded.Clone()).bones[1].boneIds);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void VfxInfoTakesLodFromTheHierarchyAndParticleSettings()
        {
            EngineLoop.Reset();
            var root = new GameObject("root").transform;
            var fx = new GameObject("fx").transform;
            fx.parent = root;
            var level = new GameObject("level_2").transform;
            level.parent = fx;
            var psGo = new GameObject("ps");
            psGo.transform.parent = level;
            var ps = psGo.AddComponent<ParticleSystem>();
            // MainModule is a struct that forwards its setters to the particle system, so setting
            // values through this local copy changes ps.
            var main = ps.main;
            main.maxParticles = 50;
            // Two constants give the TwoConstants mode: the info keeps 6 as startSpeed and 2 as
            // minStartSpeed.
            main.startSpeed = new ParticleSystem.MinMaxCurve(2f, 6f);
            main.startSize = 1.5f;

            // ps sits under level_2, so its LOD is 2. fx has no level_ object between it and root
            // and gets 1.
            Assert.Equal(2, VFXInfo_Utils.ParseLOD(psGo.transform, root));
            Assert.Equal(1, VFXInfo_Utils.ParseLOD(fx, root));

            var info = new VFXInfo_PS();
            info.Init(3, ps, root);
            Assert.Equal(2, info.GetLOD());
            Assert.Equal(50, info.maxParticle);
            Assert.Equal(ParticleSystemCurveMode.TwoConstants, info.GetStartSpeedMode());
            Assert.Equal(6f, info.startSpeed);
            Assert.Equal(2f, info.minStartSpeed);
            Assert.Equal(ParticleSystemCurveMode.Constant, info.GetStartSizeMode());
            Assert.Equal(1.5f, info.minStartSize);

            var tr = psGo.AddComponent<TrailRenderer>();
            tr.time = 0.7f;
            var trInfo = new VFXInfo_TR();
            trInfo.Init(1, tr, root);
            // The trail sits on the same object as ps, so it gets the same LOD 2.
            Assert.Equal(2, trInfo.GetLOD());
            Assert.Equal(0.7f, trInfo.time);
        }

        [Fact]
        public void RendererInfoAndStaticMeshSwitch()
        {
            EngineLoop.Reset();
            var go = new GameObject("model");
            go.layer = 9;
            var skinned = go.AddComponent<SkinnedMeshRenderer>();
            var still = new GameObject("static").AddComponent<MeshRenderer>();

            var ri = new RendererInfo();
            ri.Init(skinned);
            Assert.Equal(9, ri.layer);
            Assert.True(ri.enabled);

            var info = new SkinnedMeshInfo() { skinnedMeshRenderer = skinned, staticMeshRenderer = still };
            // true turns the skinned renderer off and the static one on, and false reverses this.
            // Both calls return true while a static renderer is set.
            Assert.True(info.EnableSMesh(true));
            Assert.False(skinned.enabled);
            Assert.True(still.enabled);
            Assert.True(info.EnableSMesh(false));
            Assert.True(skinned.enabled);
            Assert.False(still.enabled);

            info.staticMeshRenderer = null;
            // With no static renderer, the switch returns false and the static-mesh flag stays
            // off.
            Assert.False(info.EnableSMesh(true));
            Assert.False(info.isSMeshActived);
        }
    }
}
