/*
 * Drives the sound system over a temporary Assets folder that each test instance builds: it copies
 * the empty sound from the shared assets, writes three silent WAV clips of set lengths and the
 * bank XML, then points the engine loop at that folder and creates the LateUpdate proxy. Setup
 * loads the bank, and Preload requests clips and runs frames until they are loaded, because clips
 * load across frames rather than at play time. Tests then play, post, fade and stop sounds and
 * inspect the system's AudioSources, matching them by clip name. Dispose runs frames, closes the
 * sound system, resets the loop, restores the shared asset root and only then deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UniSound;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 003's sound system (UniSoundSystem over UniSoundSystemCore) on the engine stand-in, whose
    /// AudioSources only keep what they are told. Each test runs with a temporary Assets folder
    /// holding a bank (Sound.xml) and its clips under Resources, and drives frames through the
    /// engine loop (UniSoundSystem.LateUpdate, the global LateUpdate proxy for async loads).
    /// </summary>
    public class P3SoundTests : IDisposable
    {
        /// <summary>
        /// One sound per type; clip names are the file names without extension (click, town, wind),
        /// which the tests use to find a playing source, so "bgm" is found as "town".
        /// </summary>
        const string Bank =
            "<Bank FolderName=\"Assets/Resources\">\n" +
            "  <S SFXName=\"click\" SoundType=\"Normal\"><F FileName=\"Sound/ui/click.wav\" Volume=\"0.8\"/></S>\n" +
            "  <S SFXName=\"bgm\" SoundType=\"Music\"><F FileName=\"Sound/bgm/town.wav\" PlayType=\"Loop\"/></S>\n" +
            "  <S SFXName=\"wind\" SoundType=\"Ambient\"><F FileName=\"Sound/amb/wind.wav\" PlayType=\"Loop\"/></S>\n" +
            "</Bank>\n";

        readonly string m_assets = Path.Combine(Path.GetTempPath(), "p3sound-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Writes a silent 16-bit mono PCM WAV at 8000 Hz: 0.5 s gives n = 4000 samples, 8000 data
        /// bytes and a RIFF size of 36 + 8000.
        /// </summary>
        internal static void WriteWav(string path, float seconds)
        {
            const int rate = 8000;
            int n = (int)(rate * seconds);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write("RIFF".ToCharArray()); w.Write(36 + n * 2); w.Write("WAVE".ToCharArray());
                w.Write("fmt ".ToCharArray()); w.Write(16); w.Write((short)1); w.Write((short)1);
                w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
                w.Write("data".ToCharArray()); w.Write(n * 2); w.Write(new byte[n * 2]);
            }
        }

        public P3SoundTests()
        {
            EngineLoop.Reset();
            P3Assets.Use();
            // the project's paths keep the repository's Assets; clips come from the temporary one
            string unused = Common.ProjectPath.ROOT;
            string res = Path.Combine(m_assets, "Resources");
            // Gives the temporary Resources the same default empty sound that the shared assets
            // hold.
            File.Copy(Path.Combine(P3Assets.Root, "Resources/Default/Sound/empty_sound.wav"), Path.Combine(Directory.CreateDirectory(Path.Combine(res, "Default/Sound")).FullName, "empty_sound.wav"));
            WriteWav(Path.Combine(res, "Sound/ui/click.wav"), 0.5f);
            WriteWav(Path.Combine(res, "Sound/bgm/town.wav"), 3f);
            WriteWav(Path.Combine(res, "Sound/amb/wind.wav"), 2f);
            File.WriteAllText(Path.Combine(m_assets, "Sound.xml"), Bank);
            EngineLoop.Configure(m_assets);
            // Read only to create the proxy before any asynchronous load needs it.
            var proxy = LateUpdateProxy.sharedInstance;
        }

        public void Dispose()
        {
            // lets the deferred-action queue run dry, so it registers its ticker afresh next time
            EngineLoop.Run(20);
            // The system is closed before the loop is reset, and the shared root is restored so
            // later test classes load their own assets.
            UniSoundSetup.Close();
            EngineLoop.Reset();
            EngineLoop.Configure(P3Assets.Root);
            Directory.Delete(m_assets, true);
        }

        UniSoundSystem Setup()
        {
            var sys = UniSoundSetup.system;
            Assert.True(sys.LoadBank(Path.Combine(m_assets, "Sound.xml"), true));
            return sys;
        }

        /// <summary>Clips load asynchronously while playing: prepared first, as the game's preload does.</summary>
        static void Preload(UniSoundSystem sys, params string[] names)
        {
            foreach (var name in names)
                sys.PrepareSoundFX(name);
            EngineLoop.Run(10);
            foreach (var name in names)
                Assert.True(sys.WaitUntilFullyLoaded(name));
        }

        static AudioSource[] Sources(UniSoundSystem sys)
        {
            return sys.GetComponentsInChildren<AudioSource>(true);
        }

        [Fact]
        public void BringUpBuildsChannelsAndDefaultVolumes()
        {
            var sys = UniSoundSetup.system;
            Assert.Same(sys, UniSoundSystem.sharedInstance);
            Assert.Equal("[UniSoundSystem]", sys.name);
            Assert.Same(Common.Root.root, sys.transform.parent);
            // Bring-up creates all 11 AudioSources under the system and sets default volumes of
            // 0.55 for music and 0.7 for normal sounds.
            Assert.Equal(11, Sources(sys).Length);
            Assert.NotNull(sys.audioListener);
            Assert.Equal(0.55f, sys.GetGlobalVolume(SoundType.Music));
            Assert.Equal(0.7f, sys.GetGlobalVolume(SoundType.Normal));
            Assert.NotNull(UniSoundSystem.emptyAudioClip);
        }

        [Fact]
        public void BankFileListsItsSounds()
        {
            var sys = Setup();
            Assert.Equal(new[] { "bgm", "click", "wind" }, sys.GetAllHandleName().OrderBy(n => n).ToArray());
            var click = sys.GetSFXInfo(sys.GetSFXID("click"));
            Assert.Equal(SoundType.Normal, click.soundType);
            Assert.Equal(-1, sys.GetSFXID("none"));
        }

        [Fact]
        public void PlayedSoundReachesAChannelAndStops()
        {
            var sys = Setup();
            Preload(sys, "click");
            int id = sys.PlaySFX("click");
            Assert.True(id >= 0);
            EngineLoop.Run(3);
            var source = Sources(sys).FirstOrDefault(s => s.clip != null && s.clip.name == "click");
            Assert.NotNull(source);
            Assert.True(source.isPlaying);
            // The file volume times the global volume for its type: 0.8 × 0.7 = 0.56.
            Assert.Equal(0.8f * 0.7f, source.volume, 3);
            Assert.False(sys.IsSoundFinished(id));
            sys.StopSound(id);
            EngineLoop.Run(1);
            Assert.False(source.isPlaying);
            Assert.True(sys.IsSoundFinished(id));
        }

        [Fact]
        public void MusicCrossFadeRisesToItsVolume()
        {
            var sys = Setup();
            Assert.True(sys.CrossFadeMusic("bgm", 0, 1f) >= 0);
            // 90 frames is 3 s, enough for the fade to reach the music volume of 0.55; the
            // fade-out then has 30 frames (1 s) for its 0.5 s.
            EngineLoop.Run(90);
            var source = Sources(sys).First(s => s.clip != null && s.clip.name == "town");
            Assert.True(source.loop);
            Assert.True(source.isPlaying);
            Assert.Equal(0.55f, source.volume, 2);
            Assert.Equal("bgm", sys.GetCurrentPlayingSFXName(sys.GetMusicHandle()));
            sys.FadeMusicTo(0f, 0.5f, true);
            EngineLoop.Run(30);
            Assert.True(sys.IsMusicFinished());
        }

        [Fact]
        public void VolumesMuteAndCapturedState()
        {
            var sys = Setup();
            sys.SetGlobalVolume(SoundType.Music, 0.3f);
            // Capture takes the state with music at 0.3; while Normal is muted PlaySFX returns -1,
            // and Apply brings the 0.3 back.
            object state = sys.Capture();
            sys.SetGlobalVolume(SoundType.Music, 0.9f);
            sys.SetMute(SoundType.Normal, true);
            Assert.True(sys.IsMuted(SoundType.Normal));
            Assert.Equal(-1, sys.PlaySFX("click"));
            sys.Apply(state);
            Assert.Equal(0.3f, sys.GetGlobalVolume(SoundType.Music));
        }

        [Fact]
        public void PostedSoundPlaysAfterItsDelay()
        {
            var sys = Setup();
            Preload(sys, "click");
            sys.PostSound("click", delay: 0.2f);
            // At 2 frames (about 0.07 s) the 0.2 s delay has not passed; at 12 frames (0.4 s) the
            // sound is playing.
            EngineLoop.Run(2);
            Assert.DoesNotContain(Sources(sys), s => s.isPlaying);
            EngineLoop.Run(10);
            Assert.Contains(Sources(sys), s => s.isPlaying && s.clip.name == "click");
        }

        [Fact]
        public void PostedSoundAtAPositionKeepsItsHandleAndCallback()
        {
            var sys = Setup();
            Preload(sys, "click");
            var got = new List<SFXCallbackMsgType>();
            int id = sys.PostSound("click", callback: (inst, type, info) => got.Add(type), pos: new Vector3(3, 1, 4));
            EngineLoop.Run(3);
            Assert.Contains(Sources(sys), s => s.isPlaying && s.clip.name == "click");
            Assert.False(sys.IsSoundFinished(id));
            sys.StopSound(id);
            // The Stop callback has arrived right after StopSound, before any further frame runs.
            Assert.Contains(SFXCallbackMsgType.Stop, got);
        }

        [Fact]
        public void SoundsAtGroundLevelPlayIn3D()
        {
            var sys = Setup();
            Preload(sys, "click");
            sys.Play3DSFX("click", 5, 0, 3, 1f, 8f);
            sys.PostSound("click", pos: new Vector3(2, 0, 6));
            EngineLoop.Run(3);
            var playing = Sources(sys).Where(s => s.isPlaying && s.clip.name == "click").ToArray();
            Assert.Equal(2, playing.Length);
            // The explicit call uses its given range of 8, while the posted sound, given no range,
            // ends up with 20; both sit at their given positions.
            Assert.Contains(playing, s => s.maxDistance == 8f && s.transform.position == new Vector3(5, 0, 3));
            Assert.Contains(playing, s => s.maxDistance == 20f && s.transform.position == new Vector3(2, 0, 6));
        }

        [Fact]
        public void ClipCacheHoldsLoadedClips()
        {
            var sys = Setup();
            // No PrepareSoundFX here: the check fails before any frame, and after 10 frames the
            // clip is loaded and cached under its path without extension until ClearCacheAll.
            Assert.False(sys.WaitUntilFullyLoaded("click"));
            EngineLoop.Run(10);
            Assert.True(sys.WaitUntilFullyLoaded("click"));
            Assert.True(UniSoundBuffer.IsExist("Sound/ui/click"));
            UniSoundBuffer.ClearCacheAll();
            Assert.False(UniSoundBuffer.IsExist("Sound/ui/click"));
        }

        [Fact]
        public void SFXPlayerPlaysForItsObject()
        {
            var sys = Setup();
            Preload(sys, "click");
            var go = new GameObject("npc");
            go.transform.position = new Vector3(5, 0, 0);
            var player = go.AddComponent<SFXPlayer>();
            player.Play("click", true);
            EngineLoop.Run(3);
            Assert.False(player.IsFinished("click"));
            Assert.Contains(Sources(sys), s => s.isPlaying && s.clip.name == "click");
            player.StopAll();
            EngineLoop.Run(1);
            Assert.True(player.IsFinished("click"));
        }

        [Fact]
        public void RandomSampleChoiceEndsWhenOnlyThePreviousSampleCanBeDrawn()
        {
            // Two samples, the second with probability 0, and 0 as the previous choice; the pick
            // runs on a task with a 2 s wait so that a pick that never returns fails the test
            // instead of blocking the run, and index 1 is expected.
            var fx = new UniSoundFX();
            fx.sampleNum = 2;
            fx.samples = new[] { new UniSoundFX.SampleInfo(), new UniSoundFX.SampleInfo { probability = 0 } };
            fx.nextChoose = 0;
            var pick = System.Threading.Tasks.Task.Run(() => fx.GenNextSampleRandom());
            Assert.True(pick.Wait(2000));
            Assert.Equal(1, fx.nextChoose);
        }
    }
}
