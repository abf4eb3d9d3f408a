/*
 * Drives a Unity Animation component by hand instead of letting it run on its own. Play picks a
 * clip and sets its state's speed to 0. Any previous main clip that is still enabled goes onto a
 * fade-out list. Each later SetTimeline call places the main state at offset plus timeline times
 * speed, ramps the weights and samples the pose. The main clip's weight grows with the accumulated
 * |dt| over the cross-fade time, fading clips share what is left, and each is dropped once its own
 * fade ends. Static helpers order and group clip names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace PelroTo
{
    public class AnimTracker
    {
        public Transform owner { get { return m_owner; } }
        /// <summary>
        /// m_animation is filled only by Check, which SetOwner and Play run, so this stays false
        /// until one of them has bound a component.
        /// </summary>
        public bool valid { get { return m_owner != null && m_animation != null; } }

        /// <summary>
        /// Each Play call issues a new id and Reset sets 0, so a stored id that no longer matches
        /// means another Play has run since.
        /// </summary>
        public int instId { get { return m_cmdInstId; } }

        public string curPlayingAnimName
        {
            get
            {
                if (m_main.state != null && m_main.state.clip != null)
                {
                    return m_main.state.clip.name;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// Scales only the timeline used by SetTimeline; the Unity state's own speed stays 0 after
        /// Play.
        /// </summary>
        public float speed { get { return m_main.speed; } set { m_main.speed = value; } }
        /// <summary>
        /// Uses the main state's wrap mode while there is one, and the stored value otherwise.
        /// </summary>
        public WrapMode warpMode
        {
            get
            {
                if (m_main.state != null)
                {
                    return m_main.state.wrapMode;
                }
                else
                {
                    return m_main.wrapMode;
                }
            }
            set
            {
                if (m_main.state != null)
                {
                    m_main.state.wrapMode = value;
                }
                else
                {
                    m_main.wrapMode = value;
                }
            }
        }

        private const float DefaultCrossFadeTime = 0.2f;
        /// <summary>
        /// Caps each fading clip's step per call, so one large dt moves a fade by at most 0.05 s.
        /// </summary>
        private const float DefaultCrossFadeOutMaxStep = 0.05f;

        private int m_cmdInstId;
        private float m_timeline = 0;
        private Transform m_owner;
        private Animation m_animation;
        /// <summary>
        /// Looked up only when the owner already had an Animation; when Check has to add one, no
        /// clip bank is used.
        /// </summary>
        private ModelInfoCache m_model;

        /// <summary>
        /// A struct, so list entries are copies, and changes made by FadeOut persist only when
        /// written back to the list.
        /// </summary>
        private struct AnimationStateInfo
        {
            internal AnimationState state;
            internal float crossFadeTime;
            internal float crossFadeTimeline;
            internal float speed;
            internal WrapMode wrapMode;
            internal float offset;

            internal void Reset()
            {
                crossFadeTime = 0;
                crossFadeTimeline = 0;
                state = null;
            }
            /// <summary>
            /// Example: with crossFadeTime 0.2 and an incoming weight of 1, a dt of 0.1 is clamped
            /// to 0.05, so crossFadeTimeline becomes 0.05 and the weight becomes 1 × (1 − 0.25) =
            /// 0.75. Negative dt also counts toward the fade through Mathf.Abs.
            /// </summary>
            internal void FadeOut(float dt, float weight)
            {
                if (state != null)
                {
                    if (state.clip != null)
                    {
                        state.enabled = true;
                        dt = Mathf.Clamp(dt, -DefaultCrossFadeOutMaxStep, DefaultCrossFadeOutMaxStep);
                        AnimTracker.SetNewTimeToAnimStateSafe(state, state.time + dt * speed);
                        if (crossFadeTime > 0)
                        {
                            crossFadeTimeline += Mathf.Abs(dt);
                            if (crossFadeTimeline >= 0 && crossFadeTimeline <= crossFadeTime)
                            {
                                state.weight = weight * Mathf.Clamp01(1 - (crossFadeTimeline / crossFadeTime));
                                return;
                            }
                        }
                    }
                    // Reached when the fade has passed crossFadeTime, there was no fade time or
                    // the state has no clip; the tracker's FadeOut then removes the disabled
                    // entry.
                    state.enabled = false;
                }
            }
        }

        private AnimationStateInfo m_main = new AnimationStateInfo { state = null, crossFadeTime = 0, crossFadeTimeline = 0, wrapMode = WrapMode.Once };
        /// <summary>
        /// Earlier main clips still fading out; null until a Play call finds an enabled main state,
        /// and set back to null by Stop and Reset.
        /// </summary>
        private List<AnimationStateInfo> m_fadeOutStates;


        /// <summary>
        /// The first Reset stops the old owner's animation. The second runs after the references
        /// are cleared, so its Check looks up or adds the Animation on the new owner.
        /// </summary>
        public void SetOwner(Transform owner)
        {
            Reset();
            m_owner = owner;
            m_animation = null;
            m_model = null;
            m_main.state = null;
            Reset();
        }

        /// <summary>
        /// Does nothing once a component is bound; when the owner lacks one it adds a new one, so
        /// m_animation is only null here when the owner is null.
        /// </summary>
        private void Check()
        {
            if (m_animation == null && m_owner != null)
            {
                m_animation = m_owner.GetComponent<Animation>();
                if (m_animation != null)
                {
                    m_model = m_owner.GetComponent<ModelInfoCache>();
                }
                if (m_animation == null)
                {
                    m_animation = m_owner.gameObject.AddComponent<Animation>();
                }
            }
        }

        private void _EnsureClip(string name)
        {
            if (m_model != null)
            {
                var bank = m_model.animClipBank;
                if (bank != null)
                {
                    bank.EnsureClip(m_animation, name);
                }
            }
        }

        public AnimationClip GetClip(string name)
        {
            Check();
            if (m_animation != null)
            {
                _EnsureClip(name);
                return m_animation.GetClip(name);
            }
            return null;
        }

        #region internal function
        /// <summary>
        /// Outputs the clip length, or −1 without a clip. A Default state mode defers to the clip's
        /// mode, and a clip whose own mode is Default is changed to Once in place, so every later
        /// use of that clip keeps the fallback.
        /// </summary>
        private static WrapMode FixWrapMode(AnimationState state, out float length)
        {
            length = -1;
            if (state != null)
            {
                if (state.clip != null)
                {
                    length = state.clip.length;
                }
				
				if (state.wrapMode == WrapMode.Default)
				{
					if (state.clip != null && state.clip.wrapMode == WrapMode.Default)
					{
						state.clip.wrapMode = WrapMode.Once;
					}
					return state.clip != null ? state.clip.wrapMode : state.wrapMode;
				}
				else
				{
					return state.wrapMode;
				}
            }
            else
            {
                return WrapMode.Once;
            }
        }
        /// <summary>
        /// Clamps only for Once and ClampForever; looping modes keep the raw time. Example: a 2 s
        /// clip at time 2.5 gives 2 with Once and stays 2.5 with Loop.
        /// </summary>
        public static void SetNewTimeToAnimStateSafe(AnimationState state, float time)
        {
            float length = 0;
            var wrapmode = FixWrapMode(state, out length);
            if (length > 0)
            {
                if (wrapmode == WrapMode.Once || wrapmode == WrapMode.ClampForever)
                {
                    if (time < 0 || time > length)
                    {
                        time = Mathf.Clamp(time, 0, length);
                    }
                }
            }
            state.time = time;
        }
        /// <summary>
        /// Example: with offset 0.5, speed 1.5 and time 2, the main state is placed at 0.5 + 3 =
        /// 3.5 s before clamping. A negative time stops everything.
        /// </summary>
        public void SetTimeline(float time, float dt)
        {
            m_timeline = time;
            float weight = 1;
            if (m_main.state != null)
            {
                if (m_timeline < 0)
                {
                    Stop();
                    return;
                }
                float t = (m_main.offset) + (m_timeline * m_main.speed);
                SetNewTimeToAnimStateSafe(m_main.state, t);
                m_main.state.enabled = true;
                // The main clip ramps in only while something is fading out: with crossFadeTime
                // 0.2 and dt 0.05, its weight goes 0.25, 0.5, 0.75, 1 over four calls.
                if (m_fadeOutStates != null && m_fadeOutStates.Count > 0 && m_main.crossFadeTime > 0)
                {
                    m_main.crossFadeTimeline += Mathf.Abs(dt);
                    m_main.state.weight = Mathf.Clamp01(m_main.crossFadeTimeline / m_main.crossFadeTime);
                }
                else
                {
                    m_main.state.weight = 1;
                }
                weight = m_main.state.weight;
            }
            // Fading clips share whatever the main clip does not take. With no main state, weight
            // stays 1, this becomes 0, and FadeOut clears the whole list.
            weight = Mathf.Clamp01(1 - weight);
            FadeOut(dt, weight);
            Sample();
        }

        public void StopFading()
        {
            if (m_fadeOutStates != null)
            {
                for (int i = 0, count = m_fadeOutStates.Count; i < count; ++i)
                {
                    var ins = m_fadeOutStates[i];
                    if (ins.state != null)
                    {
                        ins.state.enabled = false;
                        ins.state.weight = 0;
                    }
                }
                m_fadeOutStates.Clear();
            }
        }

        /// <summary>
        /// Finished entries are replaced by the last live entry and the tail is trimmed afterwards,
        /// so list order is not kept. Example: [A, B, C] with A finished becomes [C, B].
        /// </summary>
        private void FadeOut(float dt, float weight)
        {
            if (m_fadeOutStates != null)
            {
                int count = m_fadeOutStates.Count;
				if (weight > 0)
				{
                    int removedCnt = 0;
					for (int i = 0; i < count; )
					{
						var state = m_fadeOutStates[i];
						// Works on a copy; the write-back below is what keeps its advanced
						// crossFadeTimeline.
						state.FadeOut(dt, weight);
						var animState = state.state;
						if (animState == null || !animState.enabled)
						{
							if (i != count - 1)
							{
                                m_fadeOutStates[i] = m_fadeOutStates[count - 1];
							}
							count--;
							removedCnt++;
						}
						else
						{
							m_fadeOutStates[i] = state;
							i++;
                        }
					}
                    if (removedCnt > 0)
                    {
                        m_fadeOutStates.RemoveRange(m_fadeOutStates.Count - removedCnt, removedCnt);
                    }
				}
				else
				{
					// Zero weight means the main clip is fully in or absent, so every fading clip
					// is switched off and forgotten.
					for (int i = 0; i < count; i++)
					{
						var ins = m_fadeOutStates[i];
						if (ins.state != null)
						{
							ins.state.enabled = false;
							ins.state.weight = 0;
						}
					}
					m_fadeOutStates.Clear();
				}
            }
        }

        public void Sample()
        {
            if (m_animation != null)
            {
                m_animation.Sample();
            }
        }

        public void Stop()
        {
            if (m_animation != null)
            {
                m_animation.Stop();
            }
            m_main.state = null;
            m_fadeOutStates = null;
        }

        private void Reset()
        {
            Check();
            if (m_animation != null)
            {
                m_animation.Stop();
            }
            m_timeline = 0;
            m_cmdInstId = 0;
            m_fadeOutStates = null;
        }

        #endregion

        #region public function

        /// <summary>
        /// time is in s;
        /// </summary>
        /// <param name="name"></param>
        /// <param name="warpMode"></param>
        /// <param name="speed"></param>
        /// <param name="crossFadeTime"></param>
        /// <param name="time"></param>
        /// <param name="offset">
        /// offset&lt;0f; -offset clamped to [0f...1f] is the percent of the clip length;
        /// otherwise offset is used as is;
        /// </param>
        public bool Play(string name, WrapMode warpMode = WrapMode.Once, float speed = 1, float crossFadeTime = -1, float time = 0, float offset = 0)
        {
            // Returns false when no Animation could be bound (null owner) or no state exists for
            // the name; a null name is treated as empty, and no clip is ensured for it.
            Check();
            if (m_animation == null)
            {
                return false;
            }
            if (name == null)
            {
                name = string.Empty;
            }
            if (!string.IsNullOrEmpty(name))
            {
                _EnsureClip(name);
            }
            bool playingClipIsSame = false;
            crossFadeTime = crossFadeTime < 0 ? DefaultCrossFadeTime : crossFadeTime;
            var crossFade = crossFadeTime > 0;
            // Enabled clips that would stop at their end are switched to ClampForever so they hold
            // their last frame while fading. The loop also notes whether the requested clip is
            // already enabled.
            var enumerator = m_animation.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var state = enumerator.Current as AnimationState;
                if (state != null && state.enabled)
                {
                    if (state.clip.name == name)
                    {
                        playingClipIsSame = true;
                    }
                    if (state.wrapMode == WrapMode.Once || state.wrapMode == WrapMode.Clamp)
                    {
                        state.wrapMode = WrapMode.ClampForever;
                    }
                }
            }
            if (m_main.state != null && m_main.state.enabled)
            {
                if (m_fadeOutStates == null)
                {
                    m_fadeOutStates = new List<AnimationStateInfo>();
                }
                m_main.crossFadeTime = crossFadeTime;
                m_main.crossFadeTimeline = 0;
                m_fadeOutStates.Add(m_main);
            }
            if (crossFade)
            {
                if (m_fadeOutStates != null)
                {
                    for (int i = 0; i < m_fadeOutStates.Count; i++)
                    {
                        var state = m_fadeOutStates[i].state;
                        if (state != null && state.enabled)
                        {//last clip
                            if (state.wrapMode == WrapMode.Once || state.wrapMode == WrapMode.Clamp)
                            {
                                state.wrapMode = WrapMode.ClampForever;
                            }
                        }
                    }
                }
            }
            else
            {
                // With no fade time, older fading clips are dropped right away and their states
                // are disabled.
                if (m_fadeOutStates != null)
                {
                    StopFading();
                }
            }

            AnimationState state2 = null;
            if (crossFade)
            {
                // Because the same clip is still enabled, the queued call is used: it returns a
                // separate state, so the old one can keep fading on its own.
                if (playingClipIsSame)
                {
                    state2 = m_animation.CrossFadeQueued(name, crossFadeTime);
                }
                else
                {
                    m_animation.CrossFade(name, crossFadeTime);
                    state2 = m_animation[name];
                }
            }
            else
            {
                if (playingClipIsSame)
                {
                    state2 = m_animation.PlayQueued(name);
                }
                else
                {
                    m_animation.Play(name);
                    state2 = m_animation[name];
                }
            }
            m_main.state = state2;
            m_main.wrapMode = warpMode;
            // Negative speeds become 0 and others pass through: −1 gives 0, while 1.5 stays 1.5.
            m_main.speed = Mathf.Clamp(speed, 0, speed);
            m_main.crossFadeTimeline = 0;
            m_main.crossFadeTime = crossFadeTime;
            m_main.offset = 0;
            // The first placement uses time × speed without the offset; the offset applies from
            // the first SetTimeline call.
            m_timeline = time * m_main.speed;
            if (state2 != null)
            {
                if (offset < 0)
                {
                    if (state2.clip != null)
                    {
                        // A negative offset is a fraction of the clip: −0.25 on a 4 s clip gives 1
                        // s, and anything below −1 is capped at the full length.
                        offset = Mathf.Clamp01(-offset);
                        offset = state2.clip.length * offset;
                    }
                    else
                    {
                        offset = 0;
                    }
                }
                m_main.offset = offset;
                SetNewTimeToAnimStateSafe(state2, m_timeline);
                // Speed 0 keeps Unity from advancing the state, so only SetTimeline moves it. A
                // starting weight of 0 lets SetTimeline ramp it in during a cross-fade.
                state2.speed = 0;
                state2.weight = crossFade ? 0 : 1;
                state2.enabled = true;
                if (warpMode != WrapMode.Default)
                {
                    state2.wrapMode = warpMode;
                }
                else if (state2.clip != null)
                {
                    state2.wrapMode = state2.clip.wrapMode;
                }
                if (state2.wrapMode == WrapMode.Default)
                {
                    state2.wrapMode = WrapMode.Once;
                }
                // m_main.wrapMode is set to the wrap mode the state ended up with, never Default.
                m_main.wrapMode = state2.wrapMode;
            }
            m_cmdInstId = GenId();
            return state2 != null;
        }
        /// <summary>
        /// Static, so every tracker draws from one counter; the pre-increment makes the first id 1,
        /// leaving 0 for "no Play since Reset".
        /// </summary>
        private static int _cmdInstIdGen = 0;
        private static int GenId()
        {
            return ++_cmdInstIdGen;
        }

        public string[] GetAnimationNameList()
        {
            return GetAnimationNameList(m_animation);
        }

        /// <summary>
        /// Collects distinct clip names and sorts them, then swaps the names in sortList, in that
        /// order, to the front and re-sorts the rest. Example: attack, idle, run, zz becomes idle,
        /// run, attack, zz.
        /// </summary>
        public static string[] GetAnimationNameList(Animation anim)
        {
            HashSet<string> list = new HashSet<string>();
            if (anim != null)
            {
                foreach (AnimationState state in anim)
                {
                    if (state.clip != null)
                    {
                        list.Add(state.clip.name);
                    }
                }
            }
            string[] itemNameStrArray = list.ToArray();
            Array.Sort(itemNameStrArray);
            string[] sortList = new string[] { "idle", "run", "walk", "baseattack", "dead", "die" };
            int prependCount = 0;
            for (int i = 0; i < sortList.Length; i++)
            {
                int idx = Array.IndexOf(itemNameStrArray, sortList[i]);
                if (idx != -1)
                {
                    string wt = itemNameStrArray[prependCount];
                    itemNameStrArray[prependCount] = itemNameStrArray[idx];
                    itemNameStrArray[idx] = wt;
                    prependCount++;
                }
            }
            Array.Sort(itemNameStrArray, prependCount, itemNameStrArray.Length - prependCount);
            return itemNameStrArray;
        }

        /// <summary>
        /// Groups consecutive names by the text before their first underscore. A group of two or
        /// more is listed as prefix/name, and single names stay bare. Example: atk_1, atk_2, idle,
        /// run_fast gives atk/atk_1, atk/atk_2, idle, run_fast.
        /// </summary>
        public static string[] CreateAnimationNameItems(string[] nameList)
        {
            var items = new List<string>();
            var group = new List<string>();
            string none = "<none>";
            string curGroup = none;
            Action<string> addGroupItems = (gi) =>
                            {
                                // Reads curGroup when it runs, which is why each group is flushed
                                // before curGroup moves on to the next key.
                                if (curGroup.StartsWith(none, StringComparison.Ordinal) || group.Count == 1)
                                {
                                    items.Add(gi);
                                }
                                else
                                {
                                    items.Add(string.Format("{0}/{1}", curGroup, gi));
                                }
                            };
            for (int i = 0; i < nameList.Length; i++)
            {
                string name = nameList[i];
                var split = name.Split('_');
                // Names without an underscore get a key unique to their index, so they never join
                // a group.
                string sg = split.Length > 1 ? split[0] : none + i;
                if (sg != curGroup)
                {
                    group.ForEach(addGroupItems);
                    group.Clear();
                }
                group.Add(name);
                curGroup = sg;
            }
            group.ForEach(addGroupItems);
            return items.ToArray();
        }
        #endregion
    }
}
