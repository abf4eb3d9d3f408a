/*
 * Plays cut-scene sequences that USSequencer_Deserializer builds from table text, where objects
 * named by hierarchyPath are looked up while the text is parsed. Sequences run as the engine loop
 * advances frames, at 10 frames per 1/3 second, so each test's frame counts are set against the
 * events' fire times. The constructor resets the loop and assets, restarts Lua, registers
 * `report`, registers the event readers once per process through a static flag, and calls Ensure
 * on the deserializer. Dispose resets the loop before shutting Lua down. P3SeqSoundTests borrows
 * the whole set-up of P3SoundTests by holding an instance of it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using JaltaVan;
using JaltaVanEx;
using UniLuax;
using UniSound;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Cut-scenes (the JaltaVan sequencer and 003's JaltaVanEx events): a sequence is built from
    /// table text (USSequencer_Deserializer over LuaDatabase and DatabaseTool.lua) and played by
    /// the engine's frames.
    /// </summary>
    public class P3SeqTests : IDisposable
    {
        /// <summary>
        /// Static, so it outlives test instances and Init runs once per process.
        /// </summary>
        static bool _extensionsRegistered;

        readonly List<string> m_reports = new List<string>();
        readonly string m_dir = Path.Combine(Path.GetTempPath(), "p3seq-" + Guid.NewGuid().ToString("N"));

        public P3SeqTests()
        {
            EngineLoop.Reset();
            P3Assets.Use();
            LuaStartup.ReInitialize();
            LuaTasker.RegisterCSharpFunction("report", L => { m_reports.Add(L.L_ToString(1)); L.Pop(1); return 0; });
            if (!_extensionsRegistered)
            {
                // registers the readers of 003's events once a process, as the game does
                JaltaVanEx.Core.Extension.Init();
                _extensionsRegistered = true;
            }
            USSequencer_Deserializer.Ensure();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            LuaStartup.Uninitialize();
            // Only the script-event test creates the folder, so it is deleted only if present.
            if (Directory.Exists(m_dir))
                Directory.Delete(m_dir, true);
        }

        [Fact]
        public void SequenceFromTextFiresEventsAtTheirTimes()
        {
            // The actor must exist before parsing: the container's hierarchyPath 'actor' resolves
            // to this object's transform at that point.
            var actor = new GameObject("actor");
            var seq = USSequencer_Deserializer.Deserialize(
                "{Name='cut', Duration=2, PlaybackRate=1, TimelineContainers={{Name='c', Index=0, AffectedObject={hierarchyPath='actor'}," +
                " Timelines={{Type='USTimelineEvent', Events={" +
                "  {Type='USMessageEvent', FireTime=0.5, message='hello'}," +
                "  {Type='USEnableObjectEvent', FireTime=1, enable=false}}}}}}}");
            Assert.Equal("cut", seq.name);
            Assert.Equal(2f, seq.Duration);
            var container = seq.TimelineContainers.Single();
            Assert.Same(actor.transform, container.AffectedObject);
            using (var events = ((USTimelineEvent)container.Timelines.Single()).FetchEvents())
                Assert.Equal(new[] { 0.5f, 1f }, events.Select(e => e.FireTime));

            // Frame trace: 10 frames is about 0.33 s, before the 0.5 s message; at 20 frames (0.67
            // s) it has fired; at 32 frames (1.07 s) the object is disabled; at 72 frames (2.4 s)
            // the 2 s sequence has stopped, having fired the message exactly once.
            using (var log = new CommonLog())
            {
                seq.Play();
                EngineLoop.Run(10);             // 1/3 s
                Assert.DoesNotContain("hello", log.lines);
                EngineLoop.Run(10);
                Assert.Contains("hello", log.lines);
                Assert.True(actor.activeSelf);
                EngineLoop.Run(12);
                Assert.False(actor.activeSelf);
                EngineLoop.Run(40);
                Assert.False(seq.IsPlaying);
                Assert.Single(log.lines, "hello");
            }
            // Stopping puts the disabled object back to active.
            seq.Stop();
            Assert.True(actor.activeSelf);
        }

        [Fact]
        public void ScriptEventCallsTheTargetsLuaFunction()
        {
            Directory.CreateDirectory(m_dir);
            string script = Path.Combine(m_dir, "actor.lua");
            File.WriteAllText(script, "function OnCue(n) report('cue ' .. tostring(n)) end");
            var actor = new GameObject("actor");
            // The script path is set while the object is inactive, so it is in place when
            // activation starts the behaviour.
            actor.SetActive(false);
            actor.AddComponent<LuaBehaviour>().scriptFile = script;
            actor.SetActive(true);
            // types and args are text: 'int' and '7' make the call OnCue(7), due at 0.1 s and so
            // within the first 10 frames.
            var seq = USSequencer_Deserializer.Deserialize(
                "{Name='cut', Duration=1, PlaybackRate=1, TimelineContainers={{Name='c', Index=0, Timelines={{Type='USTimelineEvent', Events={" +
                "  {Type='USScriptEvent', FireTime=0.1, methodName='OnCue', types='int', args='7', target={hierarchyPath='actor'}}}}}}}}");
            seq.Play();
            EngineLoop.Run(10);
            Assert.Equal(new[] { "cue 7" }, m_reports);
        }

        [Fact]
        public void VfxEventsPlayAndStopTheAffectedEffect()
        {
            var fx = new GameObject("fx");
            var seq = USSequencer_Deserializer.Deserialize(
                "{Name='cut', Duration=2, PlaybackRate=1, TimelineContainers={{Name='c', Index=0, AffectedObject={hierarchyPath='fx'}," +
                " Timelines={{Type='USTimelineEvent', Events={" +
                "  {Type='USPlayFreeVFX', FireTime=0.1, Duration=1, speed=2}," +
                "  {Type='USStopFreeVFX', FireTime=0.5}}}}}}}");
            seq.Play();
            // 6 frames (0.2 s) are past the 0.1 s play event, which added a VFXBase running at
            // speed 2; 18 frames in total (0.6 s) are past the 0.5 s stop.
            EngineLoop.Run(6);
            var vfx = fx.GetComponent<VFXBase>();
            Assert.NotNull(vfx);
            Assert.Equal(2f, vfx.speedScale);
            Assert.Equal(PelroTo.VFXState.Playing, vfx.state);
            EngineLoop.Run(12);
            Assert.NotEqual(PelroTo.VFXState.Playing, vfx.state);
        }

        [Fact]
        public void ShakeEventWithoutShakerWarns()
        {
            var ev = new GameObject("shake").AddComponent<USShakeEvent>();
            using (var log = new CommonLog())
            {
                ev.FireEvent();
                Assert.Contains("USShakeEvent: No shake target!", log.lines);
            }
        }

        [Fact]
        public void EventsReadBackTheirSequenceAndWrapMode()
        {
            // 'other' is parsed first so its hierarchyPath resolves; a missing wrapMode reads as
            // Once, and 'Loop' is read by name.
            var other = USSequencer_Deserializer.Deserialize("{Name='other', Duration=1, PlaybackRate=1}");
            var seq = USSequencer_Deserializer.Deserialize(
                "{Name='cut', Duration=2, PlaybackRate=1, TimelineContainers={{Name='c', Index=0, Timelines={{Type='USTimelineEvent', Events={" +
                "  {Type='USStopSequenceEvent', FireTime=0.5, sequence={hierarchyPath='other'}}," +
                "  {Type='USPlayAnimEvent', FireTime=1, animationClipName='idle'}," +
                "  {Type='USPlayAnimEvent', FireTime=1.5, animationClipName='run', wrapMode='Loop'}}}}}}}");
            using (var events = ((USTimelineEvent)seq.TimelineContainers.Single().Timelines.Single()).FetchEvents())
            {
                Assert.Same(other, ((USStopSequenceEvent)events[0]).sequence);
                Assert.Equal(WrapMode.Once, ((USPlayAnimEvent)events[1]).wrapMode);
                Assert.Equal(WrapMode.Loop, ((USPlayAnimEvent)events[2]).wrapMode);
            }
        }

        [Fact]
        public void EventOfANameWithoutAClassIsSkippedWithAnError()
        {
            // A reader is registered for a name that has no event class; parsing logs an error,
            // skips that event and keeps the rest, so only the event at 1 s remains.
            USEventExtensions.RegisterDeserializerByName("USNoClassEvent", (t, e) => e.FireTime = t.Get<float>("FireTime"));
            using (var log = new CommonLog())
            {
                var seq = USSequencer_Deserializer.Deserialize(
                    "{Name='cut', Duration=2, PlaybackRate=1, TimelineContainers={{Name='c', Index=0, Timelines={{Type='USTimelineEvent', Events={" +
                    "  {Type='USNoClassEvent', FireTime=0.5}, {Type='USMessageEvent', FireTime=1, message='hello'}}}}}}}");
                Assert.Contains("USEventExtensions: Unknown USEvent type: USNoClassEvent", log.lines);
                using (var events = ((USTimelineEvent)seq.TimelineContainers.Single().Timelines.Single()).FetchEvents())
                    Assert.Equal(new[] { 1f }, events.Select(e => e.FireTime));
            }
        }
    }

    /// <summary>The sound event inside the sound system's test set-up (bank and clips).</summary>
    public class P3SeqSoundTests : IDisposable
    {
        /// <summary>
        /// The field's constructor builds the temporary assets, bank and clips, and Dispose hands
        /// clean-up back to it.
        /// </summary>
        readonly P3SoundTests m_sound = new P3SoundTests();

        public void Dispose()
        {
            m_sound.Dispose();
        }

        [Fact]
        public void SoundEventPlaysAndStopsItsSound()
        {
            var sys = UniSoundSetup.system;
            // Sound.xml exists only in the temporary Assets folder that P3SoundTests configured,
            // which Application.dataPath points to here.
            Assert.True(sys.LoadBank(Path.Combine(Application.dataPath, "Sound.xml"), true));
            sys.PrepareSoundFX("click");
            EngineLoop.Run(10);
            var ev = new GameObject("ev").AddComponent<USSoundEvent>();
            ev.m_sound = "click";
            // Reads the clip, so Duration becomes 0.5 s, the length of the click.wav written by
            // P3SoundTests.
            ev.RefleshInfo();
            Assert.Equal(0.5f, ev.Duration, 2);
            ev.FireEvent();
            EngineLoop.Run(2);
            var source = sys.GetComponentsInChildren<AudioSource>(true).Single(s => s.isPlaying);
            Assert.Equal("click", source.clip.name);
            ev.StopEvent();
            EngineLoop.Run(1);
            Assert.False(source.isPlaying);
        }
    }
}
