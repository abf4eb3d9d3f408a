/*
 * Wraps a Unity Animation component to play named clips with a hard start, a cross-fade or a
 * cross-fade into the same clip, and tracks the state started last along with the parameters it
 * was started with. Clips are resolved through the clip bank of a ModelInfoCache on the same
 * GameObject when there is one, so a missing clip is added on demand before lookup. The
 * speed-setting methods compute a state's speed as a per-call speed times a base speed times the
 * product of a ModSpeedStack of modifiers. Initialize(Animation) must be called before playing;
 * PlayFrom and ApplyAllStates copy the playback of given states onto this player's Animation.
 */
using UnityEngine;
using System.Collections;
using Common;
using System.Collections.Generic;
using CalraBex;
using SolriTra;

namespace PelroTo
{
    /// <summary>
    /// Records the arguments of the last Play; Reset restores the defaults but leaves fixedSpeed as
    /// it was.
    /// </summary>
    public struct PlayAnimParams
    {
        public string name;
        public float speed;
        public bool fixedSpeed;
        public float normalizedTime;
        public WrapMode wrapMode;
        public bool isCrossFade;
        public float crossFadeTime;
        public bool queueMode;
        public int tags;

        public void Reset()
        {
            name = string.Empty;
            speed = 1;
            normalizedTime = 0;
            wrapMode = WrapMode.Default;
            isCrossFade = false;
            crossFadeTime = 0.1f;
            queueMode = false;
            tags = 0;
        }
    }

    /// <summary>
    /// 负责播放动画的实体类
    /// </summary>
    public class AnimationPlayer
    {
        public const float DefaultCrossFadeTime = 0.1f;
        public const float DefaultPlayingSpeed = 1;

        private Animation m_animation;
        private ModelInfoCache m_owner;
        /// <summary>
        /// State returned by the last Play; it can become null or go stale when the Animation's
        /// states change from outside.
        /// </summary>
        private AnimationState m_curState;

        private PlayAnimParams m_params;

        // Animation Speed
        private ModSpeedStack m_modSpeed = new ModSpeedStack(DefaultPlayingSpeed, null);
        /// <summary>
        /// Base speed from SetSpeed. For example, Play speed 2 with base 0.5 and modifier product 1
        /// gives a state speed of 1.
        /// </summary>
        private float m_animSpeed = DefaultPlayingSpeed;

        /// <summary>
        /// 获取基础动画播放速度
        /// </summary>
        public float baseSpeed{
            // Excludes the per-call speed stored in m_params.
            get{ return m_animSpeed * m_modSpeed.value; }
        }
        /// <summary>
        /// 围剔裁切类型
        /// </summary>
        public AnimationCullingType cullingType{
            // Without an Animation it logs an error and reports AlwaysAnimate; the setter then
            // does nothing.
            get{
                if (m_animation != null) {
                    return m_animation.cullingType;
                }
                LogFile.Instance.LogError("no animation object for this player. did you forgot initialize it?");
                return AnimationCullingType.AlwaysAnimate;
            }
            set{
                if (m_animation != null) {
                    m_animation.cullingType = value;
                }
            }
        }

        /// <summary>
        /// 获取当前播放的Clip或默认Clip的动画播放模式
        /// </summary>
        public WrapMode wrapMode
        {
            // Prefers the current state's mode, then the component's default, then
            // WrapMode.Default.
            get{
                if (m_curState != null) {
                    return m_curState.wrapMode;
                }
                if (m_animation != null) {
                    return m_animation.wrapMode;
                }
                return WrapMode.Default;
            }
        }

        public int tags { get { return m_params.tags; } }

        /// <summary>
        /// Only resets the parameters; no Animation is bound until Initialize(Animation) is called.
        /// </summary>
        public AnimationPlayer() { Initialize(); }

        /// <summary>
        /// Returns the new modifier product.
        /// </summary>
        float ApplyModSpeed(float speed)
        {
            return m_modSpeed.Add(speed);
        }

        float RemoveModSpeed(float speed)
        {
            return m_modSpeed.Remove(speed);
        }

        // ------------------
        // 公开方法
        // =============================================================

        public void CopySpeedInfo(AnimationPlayer other)
        {
            // m_curState 就不需要那么严格了...反正只是一个引用
            m_animSpeed = other.m_animSpeed;
            // CopyFrom clones the modifier list because the struct holds the list by reference, so
            // the two players do not share one list.
            m_modSpeed.CopyFrom(ref other.m_modSpeed);
        }

        public bool SetSpeed(float speed)
        {
            // The base speed replaces the old one and the modifiers are dropped; the modifier
            // product starts again from 1 so the base speed is not applied twice.
            m_modSpeed.Reset(DefaultPlayingSpeed);
            // Even when the speed is unchanged the modifiers above are still cleared, but the
            // state's speed is not recomputed. The method returns true only when the speed changed
            // and a state exists.
            if (m_animSpeed != speed) {
                m_animSpeed = speed;
                if (m_curState != null) {
                    m_curState.speed = m_params.speed * m_animSpeed * m_modSpeed.value;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 让当前动画停止(暂用)
        /// </summary>
        /// <returns>是否成功让当前动画停止</returns>
        public bool Freeze(bool enable)
        {
            // Enabling pushes a 0 modifier, which makes the product 0; disabling removes one 0.
            // Two enables need two disables. If four modifiers are already stacked the 0 is not
            // added and nothing freezes. The method returns false on every path.
            if (m_curState != null) {
                if (enable) {
                    ApplyModSpeed(0);
                } else {
                    RemoveModSpeed(0);
                }
                float fSpeed = m_params.speed * m_animSpeed * m_modSpeed.value;
                m_curState.speed = fSpeed;
                // Every enabled state, including one still fading out, gets the same speed so
                // blending clips stop together.
                foreach (AnimationState state in m_animation) {
                    if (state != null && state.enabled) {
                        state.speed = fSpeed;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 初始化整个动画
        /// </summary>
        public void Initialize(Animation anim)
        {
            // Reset clears the previous component, owner and state first. A null anim leaves the
            // player unready.
            Reset();
            m_animation = anim;
            if (m_animation != null) {
                m_animation.enabled = true;
                // The owner supplies the clip bank that _EnsureClip uses to add missing clips.
                m_owner = m_animation.GetComponent<ModelInfoCache>();
            }
        }
        public void Initialize()
        {
            m_params = new PlayAnimParams();
            m_params.Reset();
        }

        /// <summary>
        /// Speed and modifiers are left untouched, so they carry over to the next component.
        /// </summary>
        public void Reset()
        {
            m_owner = null;
            m_animation = null;
            m_curState = null;
            m_params.Reset();
        }

        /// <summary>
        /// With a bank, a clip already on the component is returned; otherwise the bank's clip is
        /// added under that name. Without a bank, only clips already on the component are found.
        /// </summary>
        private AnimationClip _EnsureClip(string name) {
            if (m_owner != null) {
                AnimationClipBank cb = m_owner.animClipBank;
                if (cb != null) {
                    return cb.EnsureClip(m_animation, name);
                }
            }
            if (m_animation != null) {
                return m_animation.GetClip(name);
            }
            return null;
        }
        
        /// <summary>
        /// The length is divided by the base speed only, not by the per-call speed. For example, a
        /// 2 s clip at base 0.5 returns 4. A zero speed returns the raw length.
        /// </summary>
        public float GetClipLength(string name)
        {
            if (m_animation != null) {
                _EnsureClip(name);
                AnimationClip clip = m_animation.GetClip(name);
                if (clip != null) {
                    float speed = m_animSpeed * m_modSpeed.value;
                    if (speed != 0) {
                        return clip.length / speed;
                    } else {
                        return clip.length;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Get animation clip by name.调这个方法需要确保所有的动画剪辑都已经加载好
        /// </summary>
        public AnimationClip GetClip(string name)
        {
            if (m_animation != null) {
                _EnsureClip(name);
                return m_animation.GetClip(name);
            }
            return null;
        }
        /// <summary>
        /// determain animation clip.调这个方法需要确保所有的动画剪辑都已经加载好
        /// </summary>
        public bool HasClip(string name)
        {
            return m_animation != null && _EnsureClip(name) != null;
        }

        /// <summary>
        /// When no state is held, it looks one up again by the last played name; a missing state
        /// counts as ended.
        /// </summary>
        public bool IsAnimationEnd()
        {
            if (m_curState == null) // curState == null 有可能外部动画机的Animation已换成别人的了
                m_curState = m_animation[m_params.name];
            return m_curState == null || m_curState.normalizedTime >= 1.0f;
        }

        /// <summary>
        /// 改变当前播放的动画的动画播放模式
        /// </summary>
        public bool ChangeCurrentAnimationWrapMode(WrapMode wrapMode)
        {
            if (m_curState != null) {
                m_curState.wrapMode = wrapMode;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 检查模型是否存在动画
        /// </summary>
        public bool CheckAnimation(string name)
        {
            // Gives the same result as HasClip.
            if (m_animation == null) {
                return false;
            }

            if (_EnsureClip(name) == null) {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// 获得当前正在播放的Clip或默认Clip
        /// </summary>
        public AnimationState GetCurrentPlayingAnimationState(out bool fixedSpeed)
        {
            // fixedSpeed is always written, even when null is returned.
            fixedSpeed = m_params.fixedSpeed;
            if (m_curState != null) {
                if (m_curState.enabled) {
                    return m_curState;
                }
            } else if (m_params.queueMode && m_animation != null){// 有可能外部动画机的Animation已换成别人的了
                _EnsureClip(m_params.name);
                AnimationState state = m_animation[m_params.name];
                if (state != null && state.enabled) {
                    return state;
                }
            }
            return null;
        }

        /// <summary>
        /// 获得当前正在播放的Clip或默认Clip
        /// </summary>
        public AnimationState GetCurrentPlayingAnimationState(out bool fixedSpeed, out int tags)
        {
            tags = m_params.tags;
            return GetCurrentPlayingAnimationState(out fixedSpeed);
        }

        public AnimationState GetCurrentPlayingAnimationState()
        {
            bool fixedSpeed;
            return GetCurrentPlayingAnimationState(out fixedSpeed);
        }

        /// <summary>
        /// 获取当前正在播放的动画名,请注意这个调用会将播放器的状态混合进去
        /// </summary>
        public string GetCurrentPlayingAnimation()
        {
            bool fixedSpeed;
            var state = GetCurrentPlayingAnimationState(out fixedSpeed);
            // This also matches when both are null, in which case the recorded name is returned
            // even though nothing is playing.
            if (state == m_curState) {
                return m_params.name;
            }
            // This is the clip's name, which can differ from the key the state was added under.
            return state != null ? state.clip.name : string.Empty;
        }

        public AnimationState GetAnimationState(string name)
        {
            _EnsureClip(name);
            return m_animation != null ? m_animation[name] : null;
        }

        /// <summary>
        /// Length is -1 when there is no state or clip. When both the state and the clip use
        /// Default, the clip asset itself is switched to Once, which changes it for every state
        /// using that clip. A null state gives Once.
        /// </summary>
        public static WrapMode FixWrapMode(AnimationState state, out float length)
        {
            length = -1;
            if (state != null) {
                if (state.clip != null)
                    length = state.clip.length;
                if (state.wrapMode == WrapMode.Default && state.clip != null) {
                    if (state.clip.wrapMode == WrapMode.Default) {
                        state.clip.wrapMode = WrapMode.Once;
                    }
                    return state.clip.wrapMode;
                } else {
                    return state.wrapMode;
                }
            }
            return WrapMode.Once;
        }

        public static void SetNewTimeToAnimStateSafe (AnimationState state, float time)
        {
            float length;
            WrapMode mode = FixWrapMode(state, out length);
            // Only non-repeating modes with a known length are clamped; for example, time 3 on a 2
            // s Once clip becomes 2. Looping modes keep the raw time.
            if (length > 0 && (mode == WrapMode.Once || mode == WrapMode.ClampForever)) {
                if (time < 0 || time > length) {
                    time = Mathf.Clamp(time, 0, length);
                }
            }
            state.time = time;
        }


        // 以这个条件来判断正在播放不知道是否合适
        public bool IsPlaying()
        {
            if (m_animation == null || m_curState == null) {
                return false;
            }
            // A state at time zero on a stopped component counts as not playing even if it is
            // still enabled.
            if (m_curState.time == 0 && !m_animation.isPlaying) {
                return false;
            }
            return m_curState.enabled;
        }

        public bool IsReady()
        {
            return m_animation != null;
        }

        public bool ForceAnimationEnd()
        {
            // Also changes the component's default wrap mode to Once for later plays; m_curState
            // is kept.
            m_animation.wrapMode = WrapMode.Once;
            m_animation.Stop();
            return true;
        }

        public List<AnimationState> GetAllStates()
        {
            // Capacity is sized to the clip count so the list does not grow while it is filled.
            List<AnimationState> list = new List<AnimationState>(m_animation.GetClipCount());
            IEnumerator e = m_animation.GetEnumerator();
            while (e.MoveNext()) // iterator with foreach cause GC
            {
                var state = e.Current as AnimationState;
                list.Add(state);
            }
            return list;
        }

        public bool PlayFrom (AnimationState state, bool fixedSpeed, int tags, string defaultAnim)
        {
            if (m_curState != null) {
                m_curState.enabled = false;
            }
            // Every state is disabled first, so only the clip started below remains active.
            var its = m_animation.GetEnumerator();
            while (its.MoveNext())
            { // iterator with foreach cause GC
                AnimationState st = its.Current as AnimationState;
                st.enabled = false;
            }

            if (state != null) {
                AnimationClip clip = state.clip;
                if (clip != null) {
                    string name = clip.name;
                    _EnsureClip(name);
                    AnimationState newTarget = m_animation[name];

                    float speed = state.speed;
                    WrapMode wrapMode = state.wrapMode;
                    if (wrapMode == WrapMode.Default && state.clip != null) {
                        wrapMode = state.clip.wrapMode;
                        // An unresolved Default becomes Loop here, while FixWrapMode turns it into
                        // Once.
                        if (wrapMode == WrapMode.Default)
                            wrapMode = WrapMode.Loop; // fix to Loop
                    }
                    if (!fixedSpeed && newTarget != null && wrapMode != WrapMode.Loop) {
                        // The speed is rescaled so the new clip finishes at the same time as the
                        // source. For example, a source of 1 s at speed 1 and a target of 2 s give
                        // speed 2. Looping clips and fixed speeds keep the source speed.
                        speed = (newTarget.length / state.length) * speed;
                    }
                    // A cross-fade time of 0 makes Play start the clip hard at the source's
                    // normalized time.
                    return Play(name, wrapMode, 0, speed, false, state.normalizedTime, tags);
                }
            }
            // Without a usable source clip, the default animation starts from the beginning with
            // the default fade.
            return Play(defaultAnim, WrapMode.Default, DefaultCrossFadeTime, 1, false, 0, tags);
        }

        public void ApplyAllStates(List<AnimationState> states, string curPlaying)
        {
            List<AnimationState> cached = null;
            for (int i = 0, max = states.Count; i < max; i++) {
                AnimationState state = states[i];
                // States stored under a custom name are collected for a second pass keyed by their
                // clip name.
                if (state.name != state.clip.name) {
                    if (cached == null)
                        cached = new List<AnimationState>(states.Count);
                    cached.Add(state);
                }
                _EnsureClip(state.name);
                AnimationState newTarget = m_animation[state.name];
                // Internal: AnimationState clip name is not animation name but clip name
                // That's mean if you add one clip with customized name 1 times, the only access way is by clip name
                // But you can add the same clip with different customized name many times, and those have different accessing key
                if (newTarget != null) {
                    newTarget.blendMode = state.blendMode;
                    newTarget.enabled = state.enabled;
                    newTarget.layer = state.layer;
                    newTarget.normalizedSpeed = state.normalizedSpeed;
                    // Only the position within the current cycle is kept; for example, 2.3 becomes
                    // 0.3.
                    newTarget.normalizedTime = state.normalizedTime % 1;
                    newTarget.weight = state.weight;
                    newTarget.wrapMode = state.wrapMode;
                    newTarget.speed = state.speed;

                    // States other than the one named as playing are switched from Loop to Once so
                    // they run out instead of repeating.
                    if (!string.IsNullOrEmpty(curPlaying) && curPlaying != state.name) {
                        if (newTarget.wrapMode == WrapMode.Loop) {
                            newTarget.wrapMode = WrapMode.Once;
                        }
                    }
                }
            }

            if (cached != null) {
                // This pass runs after the first, so its values overwrite any state reached
                // through the clip name.
                states = cached;
                for (int i = 0, max = states.Count; i < max; i++) {
                    AnimationState state = states[i];
                    AnimationClip clip = state.clip;
                    if (clip != null) {
                        string sClip = clip.name;
                        _EnsureClip(sClip);
                        AnimationState newTarget = m_animation[sClip];
                        if (newTarget != null) {
                            newTarget.blendMode = state.blendMode;
                            newTarget.enabled = state.enabled;
                            newTarget.layer = state.layer;
                            newTarget.wrapMode = state.wrapMode;
                            newTarget.normalizedSpeed = state.normalizedSpeed;
                            newTarget.normalizedTime = state.normalizedTime % 1;
                            newTarget.weight = state.weight;
                            newTarget.speed = state.speed;

                            if (!string.IsNullOrEmpty(curPlaying) && curPlaying != state.clip.name) {
                                if (newTarget.wrapMode == WrapMode.Loop) {
                                    newTarget.wrapMode = WrapMode.Once;
                                }
                            }
                        }
                    }
                }
            }

            // Only the name is recorded; m_curState is not updated, so later lookups find the
            // state by this name.
            m_params.name = curPlaying ?? string.Empty;
        }

        public bool PlayToEnd()
        {
            if (m_curState == null) {
				_EnsureClip(m_params.name);
                m_curState = m_animation[m_params.name];
            }

            if (m_curState != null) {
                // Jumps the state to its last frame; the method returns true even when no state
                // was found.
                m_curState.time = m_curState.length;
            }
            return true;
        }

        public void Play(PlayAnimParams playParams)
        {
            // isCrossFade and queueMode in the struct are ignored; crossFadeTime alone decides
            // whether a fade happens.
            Play (playParams.name, 
                  playParams.wrapMode, 
                  playParams.crossFadeTime, 
                  playParams.speed, 
                  playParams.fixedSpeed, 
                  playParams.normalizedTime,
                  playParams.tags);
        }

        public bool SetCurrentSpeed(float speed)
        {
            if(m_curState != null) {
                // m_params.speed is not updated, so a later SetSpeed or Freeze recomputes from the
                // speed given to Play.
                m_curState.speed = speed * m_animSpeed * m_modSpeed.value;
                return true;
            }
            return false;
        }

        public bool ContainsTag(int tag)
        {
            // Tags are a bit mask. For example, tags 0b0110 contain tag 0b0010, and tag 0 never
            // matches.
            return (tag & m_params.tags) != 0;
        }

        /// <summary>
        /// 播放动画
        /// </summary>
        public bool Play(string name, WrapMode wrapMode = WrapMode.Default, float crossFadeTime = DefaultCrossFadeTime, float speed = 1, bool fixedSpeed = false, float normalizedTime = 0, int tags = 0)
        {
            if (m_animation == null) {
                LogFile.Instance.LogError("AnimationPlayer is empty!");
                return false;
            }

            AnimationClip clip = _EnsureClip(name);
            if (clip == null) {
                LogFile.Instance.LogWarning("Animation {0} can not be founded", name);
                return false;
            }

            // Values outside 0 to 1 are clamped; the playback position is never wrapped.
            normalizedTime = Mathf.Clamp01(normalizedTime);

            bool isCrossFade = true;
            // A negative fade time falls back to the default 0.1, and exactly 0 means a hard
            // start.
            if (crossFadeTime < 0f) {
                crossFadeTime = DefaultCrossFadeTime;
            } else if (crossFadeTime == 0) {
                isCrossFade = false;
            }

            // For example, speed 2, base 1.5 and modifiers 0.5 give a total of 1.5.
            float totalSpeed = speed * m_animSpeed * m_modSpeed.value;
            AnimationState stLast = m_curState; // cached last.
            // A hard start is used when fading is off or no active state exists to fade from.
            if (!isCrossFade || m_curState == null || !m_curState.enabled) {
                m_params.queueMode = false;
                m_animation.Play(name);
                m_curState = m_animation[name];
            } else if (stLast != null && stLast.enabled && stLast.clip == clip) {
                stLast.speed = totalSpeed;
                stLast.wrapMode = WrapMode.Once;
                m_curState = m_animation.CrossFadeQueued(name, crossFadeTime, QueueMode.PlayNow, PlayMode.StopSameLayer);
                m_params.queueMode = true;
            } else {
                if (stLast != null && stLast.enabled) {
                    // The outgoing state takes the new speed for the length of the fade.
                    stLast.speed = totalSpeed;
                }
                m_params.queueMode = false;
                m_animation.CrossFade(name, crossFadeTime, PlayMode.StopSameLayer);
                m_curState = m_animation[name];
            }

            // These values are applied after starting so they override what Play or CrossFade set
            // on the state.
            if (m_curState != null) {
                m_curState.speed = totalSpeed;
                m_curState.normalizedTime = normalizedTime;
                m_curState.wrapMode = wrapMode;
            }
                
            // Later lookups such as IsAnimationEnd, PlayToEnd and GetCurrentPlayingAnimation rely
            // on this name.
            m_params.name = name;
            m_params.wrapMode = wrapMode;
            m_params.isCrossFade = isCrossFade;
            m_params.normalizedTime = normalizedTime;
            m_params.speed = speed;
            m_params.fixedSpeed = fixedSpeed;
            m_params.tags = tags;

            // Outside LateUpdate the new pose is sampled at once, so it shows before the
            // component's next update.
            if (GlobalStatus.curMonoCallType != MonoCallType.LateUpdate)
                Sample();

            return m_curState != null;
        }

        public void Sample()
        {
            m_animation.Sample();
        }

        public void Stop()
        {
            m_animation.Stop();
        }

    }
}
