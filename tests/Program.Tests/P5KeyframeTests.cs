/*
 * Exercises keyframe timelines running on a USSequencer and the AnimTracker clip player, checking
 * poses and clip states after each manual time step. MakeTimeline builds the sequencer, container
 * and timeline hierarchy, with the container pointing at the target. The Key helpers make keyframe
 * assets, and Animated gives a target legacy clips two seconds long that move localPosition.x from
 * 0 to 1. Time is set by hand with ManuallySetTime, Process, SkipTimelineTo or SetTimeline, so
 * only the component check at the end needs a frame.
 */
using System.Collections.Generic;
using JaltaVan;
using JaltaVanEx;
using PelroTo;
using UniLuax;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 005's keyframe timelines (JaltaVanEx) on the sequencer of 003, and its hand-driven clip
    /// player (PelroTo.AnimTracker).
    /// </summary>
    public class P5KeyframeTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so P3Assets.Use runs before every one.
        /// </summary>
        public P5KeyframeTests()
        {
            P3Assets.Use();
        }

        // sequencer / container (affecting target) / timeline, as the sequence loader builds them
        static T MakeTimeline<T>(out USSequencer seq, out Transform target) where T : USTimelineBase
        {
            seq = new GameObject("seq").AddComponent<USSequencer>();
            target = new GameObject("target").transform;
            var container = new GameObject("container").AddComponent<USTimelineContainer>();
            container.transform.parent = seq.transform;
            // AffectedObject is the transform the timeline writes its poses into.
            container.AffectedObject = target;
            var timeline = new GameObject("timeline").AddComponent<T>();
            timeline.transform.parent = container.transform;
            return timeline;
        }

        static USKeyframe Key(float time, Vector3 position)
        {
            var key = ScriptableObject.CreateInstance<USKeyframe>();
            key.Time = time;
            key.position = position;
            return key;
        }

        static USAnimKeyframe AnimKey(float time, string animation)
        {
            var key = ScriptableObject.CreateInstance<USAnimKeyframe>();
            key.Time = time;
            key.animation = animation;
            return key;
        }

        static AnimationClip Clip(string name, float length)
        {
            var clip = new AnimationClip { name = name, legacy = true };
            // The clip is marked legacy because it is played through the Animation component.
            clip.SetCurve("", typeof(Transform), "localPosition.x", AnimationCurve.Linear(0, 0, length, 1));
            return clip;
        }

        static Animation Animated(Transform target, params string[] clips)
        {
            var anim = target.gameObject.AddComponent<Animation>();
            foreach (var name in clips)
                anim.AddClip(Clip(name, 2), name);
            return anim;
        }

        [Fact]
        public void SetupRegistersTheKeyframeTimelineDeserializer()
        {
            EngineLoop.Reset();
            // Lua is reinitialized so the setup registers into a fresh state, and it is torn down
            // in finally.
            LuaStartup.ReInitialize();
            try
            {
                using (var log = new CommonLog())
                {
                    LansaZo.Setup.Initialize();
                    // Setup is expected to log its own name.
                    Assert.Contains(log.lines, l => l.Contains("LansaZo.Setup.Initialize"));
                }
                // The keys arrive out of time order; the key with c=0 gets no curve and the key
                // without c gets Linear. ReadFromTable sorts the keys and points each one back at
                // its timeline.
                using (var table = LuaDatabase.sharedInstance.DeserializeTable(
                    "{Type='USTimelineKeyframe', Name='move', keyframes={{t=2, p={2,0,0}}, {t=0, p={0,1,0}, c=0}}}"))
                {
                    var st = table.ToStackTable();
                    USTimelineBase timeline;
                    USTimelineExtensions.ReadFromTable(st, out timeline);
                    // st.Remove releases the stack table once it has been read.
                    st.Remove();

                    var keys = Assert.IsType<USTimelineKeyframe>(timeline).Keyframes;
                    Assert.Equal("move", timeline.name);
                    Assert.Equal(new[] { 0f, 2f }, keys.ConvertAll(k => k.Time));
                    Assert.Equal(new Vector3(0, 1, 0), keys[0].position);
                    Assert.Equal(USKeyframe.CurveType.None, keys[0].curve);
                    Assert.Equal(USKeyframe.CurveType.Linear, keys[1].curve);
                    Assert.Same(timeline, keys[1].Timeline);
                }
            }
            finally
            {
                LuaStartup.Uninitialize();
            }
        }

        [Fact]
        public void PoseKeyframesLerpAndHoldTheEdgeKeys()
        {
            EngineLoop.Reset();
            USSequencer seq;
            Transform target;
            var timeline = MakeTimeline<USTimelineKeyframe>(out seq, out target);
            // The keys are passed in reverse and sorted by time, so time 1 gives the halfway pose
            // (1,0,0), and time 5, past the last key, holds (2,0,0).
            timeline.SetKeyframes(new List<USKeyframe> { Key(2, new Vector3(2, 0, 0)), Key(0, Vector3.zero) });

            timeline.ManuallySetTime(1);
            Assert.Equal(new Vector3(1, 0, 0), target.localPosition);
            timeline.Process(5, 1);
            Assert.Equal(new Vector3(2, 0, 0), target.localPosition);

            // an eased key starts slowly: a quarter of the way in gives 5/32 of the move
            timeline.Keyframe(0).curve = USKeyframe.CurveType.Ease;
            timeline.ManuallySetTime(0.5f);
            // With keys at 0 and 2, time 0.5 is a quarter of the way in; 5/32 of the 2-unit move
            // is 0.3125.
            Assert.Equal(0.3125f, target.localPosition.x, 4);

            // a key without curve holds its pose up to the next key
            timeline.Keyframe(0).curve = USKeyframe.CurveType.None;
            timeline.SkipTimelineTo(1.5f);
            Assert.Equal(Vector3.zero, target.localPosition);
        }

        [Fact]
        public void RecordingSolvesTheLaterKeyFromTheLivePose()
        {
            EngineLoop.Reset();
            USSequencer seq;
            Transform target;
            var timeline = MakeTimeline<USTimelineKeyframe>(out seq, out target);
            timeline.SetKeyframes(new List<USKeyframe> { Key(0, Vector3.zero), Key(2, new Vector3(2, 0, 0)) });

            // At time 1, halfway between keys at 0 and 2, a live x of 3 solves the later key to 6,
            // since 0 + 0.5 × (6 − 0) = 3; replaying time 1 then gives the pose back.
            seq.SetPlaybackTime(1);
            target.localPosition = new Vector3(3, 0, 0);
            timeline.RecordFromTarget();
            // halfway between the keys: the later key goes twice as far as the pose
            Assert.Equal(new Vector3(6, 0, 0), timeline.Keyframe(1).position);
            timeline.ManuallySetTime(1);
            Assert.Equal(new Vector3(3, 0, 0), target.localPosition);

            // on a key time the key itself takes the pose; a new key captures it
            seq.SetPlaybackTime(0);
            target.localPosition = new Vector3(0, 4, 0);
            timeline.RecordFromTarget();
            Assert.Equal(new Vector3(0, 4, 0), timeline.Keyframe(0).position);
            Assert.Equal(new Vector3(0, 4, 0), timeline.Create(3).position);
        }

        [Fact]
        public void KeyValuesSummarizeToText()
        {
            // Brief lists only the parts that differ from the defaults: an identity rotation is
            // left out, an all-default value prints "[default]", and an animation value prints its
            // name, wrap mode and speed with one decimal.
            var pose = new USKeyframe.Value { position = new Vector3(1, 0, 0), rotation = Quaternion.identity, scale = new Vector3(1, 2, 1) };
            Assert.Equal("P:(1,0,0);S:(1,2,1)", pose.Brief());
            Assert.Equal("[default]", new USKeyframe.Value { rotation = Quaternion.identity, scale = Vector3.one }.Brief());

            var anim = USAnimKeyframe.Value.defaultVal;
            anim.animation = "run";
            anim.speed = 2;
            Assert.Equal("run, Once, speed = 2.0", anim.Brief());
        }

        [Fact]
        public void AnimKeyframesPlayEachKeyOnceThenMoveItsClip()
        {
            EngineLoop.Reset();
            USSequencer seq;
            Transform target;
            var timeline = MakeTimeline<USTimelineAnimKeyframe>(out seq, out target);
            var anim = Animated(target, "idle", "run");
            var idleKey = AnimKey(0, "idle");
            var runKey = AnimKey(1, "run");
            timeline.SetKeyframes(new List<USAnimKeyframe> { runKey, idleKey });

            // At 0.5 the idle clip is enabled and positioned by hand: its time is 0.5 and its
            // speed 0, so it does not advance on its own.
            timeline.ManuallySetTime(0.5f);
            Assert.True(anim["idle"].enabled);
            Assert.Equal(0.5f, anim["idle"].time, 3);
            Assert.Equal(0f, anim["idle"].speed);

            // At 1.5, run has played 0.5 since its key at 1 and takes full weight, and idle is
            // switched off.
            timeline.ManuallySetTime(1.5f);
            Assert.Equal(0.5f, anim["run"].time, 3);
            Assert.Equal(1f, anim["run"].weight, 3);
            Assert.False(anim["idle"].enabled);

            timeline.ManuallySetTime(1.8f);
            Assert.Equal(0.8f, anim["run"].time, 3);

            // the key's duration follows its clip and speed
            runKey.speed = 0.5f;
            runKey.RefleshInfo(true);
            // Four seconds is the 2-second clip played at speed 0.5.
            Assert.Equal(4f, runKey.Duration, 3);
            Assert.Equal(WrapMode.Once, runKey.wrapMode);

            // Stopping the timeline stops the Animation as well.
            timeline.StopTimeline();
            Assert.False(anim.isPlaying);
        }

        [Fact]
        public void TrackerCrossFadesTheClipsByHand()
        {
            EngineLoop.Reset();
            var target = new GameObject("model").transform;
            var anim = Animated(target, "idle", "run");
            var tracker = new AnimTracker();
            tracker.SetOwner(target);

            Assert.True(tracker.Play("idle"));
            // Run fades in over 0.2 s, so 0.1 s in, its weight is 0.5 and its time 0.1. Idle,
            // still fading out, is clamped with ClampForever.
            Assert.True(tracker.Play("run", WrapMode.Once, 1, 0.2f));
            tracker.SetTimeline(0.1f, 0.1f);
            Assert.Equal("run", tracker.curPlayingAnimName);
            Assert.Equal(0.5f, anim["run"].weight, 3);
            Assert.Equal(0.1f, anim["run"].time, 3);
            Assert.Equal(0.375f, anim["idle"].weight, 3);
            Assert.Equal(WrapMode.ClampForever, anim["idle"].wrapMode);

            // fading done: the old clip is switched off
            tracker.SetTimeline(0.3f, 0.2f);
            Assert.Equal(1f, anim["run"].weight, 3);
            Assert.False(anim["idle"].enabled);

            // a negative offset is a fraction of the clip
            tracker.Play("idle", WrapMode.Loop, 2, 0, 0, -0.25f);
            tracker.SetTimeline(0.25f, 0.25f);
            // An offset of -0.25 starts a quarter into the 2-second clip, at 0.5, and 0.25 s at
            // speed 2 adds 0.5, which gives a time of 1.
            Assert.Equal(1f, anim["idle"].time, 3);

            // replaying the clip with no fade switches the earlier state off
            tracker.Play("idle", WrapMode.Loop, 1, 0);
            tracker.SetTimeline(0.5f, 0.25f);
            Assert.False(anim["idle"].enabled);

            // the component drives the same tracker from the frame time
            var comp = target.gameObject.AddComponent<AnimationTracker>();
            comp.Play("run", WrapMode.Loop);
            EngineLoop.Frame();
            Assert.Equal("run", comp.curPlayingAnimName);
            // After one frame, the component has moved run forward by that frame's delta time.
            Assert.Equal(Time.deltaTime, anim["run"].time, 3);
        }

        [Fact]
        public void ClipNamesListCommonClipsFirstAndGroupByPrefix()
        {
            EngineLoop.Reset();
            var anim = Animated(new GameObject("model").transform, "walk", "attack_1", "idle", "run");
            // Common clip names come first (idle, run, walk), then the rest.
            // CreateAnimationNameItems files names that share a prefix before the underscore under
            // that prefix, so atk_1 becomes "atk/atk_1", while hit_1, alone with its prefix, stays
            // unfiled.
            Assert.Equal(new[] { "idle", "run", "walk", "attack_1" }, AnimTracker.GetAnimationNameList(anim));
            Assert.Equal(new[] { "atk/atk_1", "atk/atk_2", "idle", "hit_1" },
                AnimTracker.CreateAnimationNameItems(new[] { "atk_1", "atk_2", "idle", "hit_1" }));
        }
    }
}
