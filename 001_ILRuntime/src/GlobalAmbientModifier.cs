/*
 * Drives a global shader vector from a set of timed pulses. Each call to PlayOneShot adds a
 * CurveState or restarts one. Each frame, LateUpdate advances every state, multiplies each state's
 * current value by its color and sums the results. It clamps the x, y and z parts to the out-clamp
 * range and writes the sum to _GlobalAmbient. A CurveState runs three ModCurve phases in turn
 * (fade in, hold, fade out) and carries leftover time from one phase into the next. Finished
 * states are dropped from the list; once it is empty the vector is zeroed and the component
 * disables itself until the next pulse re-enables it.
 */
using UnityEngine;
using System.Collections.Generic;
using CalraBex;
using System;

[ExecuteInEditMode]
public class GlobalAmbientModifier : MonoSingleton<GlobalAmbientModifier>
{
    /// <summary>
    /// shader的全局变量名
    /// </summary>
    private const string Shader_GlobalPropertyName = "_GlobalAmbient";
    /// <summary>
    /// 默认渐入时间
    /// </summary>
    private const float Default_FadeInTime = 0.2f;
    /// <summary>
    /// 默认渐出时间
    /// </summary>
    private const float Default_FadeOutTime = 0.2f;
    /// <summary>
    /// 默认渐入渐出总时间
    /// </summary>
    private const float Default_FadeTime = Default_FadeInTime + Default_FadeOutTime;
    /// <summary>
    /// 默认渐入渐出比率
    /// </summary>
    private const float Default_FadeRate = 0.1f;

    /// <summary>
    /// 底色
    /// </summary>
    public Color m_baseColor = Color.black;
    /// <summary>
    /// 单次脉冲时间(特效播放默认时间,或否可调用单次脉冲设置)
    /// </summary>
    [Range(0.01f, 10)]
    public float m_totalTime = 1;

    /// <summary>
    /// 比较好的区间大概是-1.2 到 1.2 
    /// </summary>
    [Range(-1f, 1f)]
    public float m_outClampRangeMin = -0.5f;
    /// <summary>
    /// 比较好的区间大概是-1.2 到 1.2 
    /// </summary>
    [Range(-1f, 1f)]
    public float m_outClampRangeMax = 0.5f;

    /// <summary>
    /// Stays 0 until OnInitialize runs, and Reset and LateUpdate write through this id.
    /// </summary>
    private int m_shaderPropId = 0;

    /// <summary>
    /// Active pulses. Entries are structs, so every change is made on a copy and written back by
    /// index. Order is not kept, because LateUpdate moves the last entry into a finished entry's
    /// slot.
    /// </summary>
    private List<CurveState> m_curveState = new List<CurveState>();


    protected override void OnInitialize()
    {
        m_shaderPropId = Shader.PropertyToID(Shader_GlobalPropertyName);
    }

    protected override void OnUninitialize()
    {
        Reset();
    }

    /// <summary>
    /// 外部调用触发全局变亮
    /// </summary>
    /// <param name="_totalTime">单次变亮时间(>0的时候,全局m_totatTime将会失效)</param>
    /// <returns>返回的id可以用于调用Remove从当前列表中去除本次脉冲</returns>
    public int PlayOneShot(float _totalTime = 0f)
    {
        // LateUpdate turns the component off when no pulses remain, so it must be switched back on
        // for this pulse to be advanced.
        if (!enabled)
        {
            enabled = true;
        }

        // With no pulse to reuse, a fresh one is appended.
        if(m_curveState.Count == 0)
        {
            return _PlayMore(_totalTime);
        }

        float totalTime = m_totalTime;
        if (_totalTime > 0f)
        {
            totalTime = _totalTime;
        }

        // Only the lower bound has any effect here: a time below 0.01 becomes 0.01.
        totalTime = Mathf.Clamp(totalTime, 0.01f, totalTime);
        float FadeInTime = Default_FadeInTime;
        float FadeOutTime = Default_FadeOutTime;
        // Each fade is 0.2 s unless the pulse is shorter than their 0.4 s sum; then each fade is a
        // tenth of the pulse. For in, hold and out, 1 s gives 0.2/0.6/0.2 and 0.3 s gives
        // 0.03/0.24/0.03.
        if (totalTime < Default_FadeTime)
        {
            FadeInTime = totalTime * Default_FadeRate;
            FadeOutTime = totalTime * Default_FadeRate;
        }

        // Reuses the last list entry instead of stacking a new pulse. Because LateUpdate
        // swap-removes entries, this is not always the most recently added one. The entry gets a
        // new id, so Remove with its previous id returns false.
        CurveState tmpState = m_curveState[m_curveState.Count - 1];
        tmpState._curTime = 0f;
        tmpState._color = Color.white - m_baseColor;
        tmpState._id = ++_IdGen;

        switch(tmpState._state)
        {
            // Mid fade-in: the fade restarts from the current value so the output does not jump,
            // and hold and out are resized for the new length.
            case CurveState.State.In:
                {
                    tmpState._in._curTime = 0f;
                    tmpState._in._beginValue = tmpState._in._curValue;
                    tmpState._in._totalTime = FadeInTime;
                    tmpState._normal._totalTime = totalTime - FadeOutTime - FadeInTime;
                    tmpState._out._totalTime = FadeOutTime;
                }
                break;
            // Holding: the hold restarts from its current value and now covers everything but the
            // fade-out.
            case CurveState.State.Normal:
                {
                    tmpState._normal._beginValue = tmpState._normal._curValue;
                    tmpState._normal._curTime = 0f;
                    tmpState._normal._totalTime = totalTime - FadeOutTime;
                    tmpState._out._totalTime = FadeOutTime;
                }
                break;
            // Fading out: the state goes back to fade-in starting from the out phase's value, and
            // all three phases' time and overshoot are cleared.
            case CurveState.State.Out:
                {
                    tmpState._state = CurveState.State.In;
                    tmpState._in._curTime = 0f;
                    tmpState._in._totalTime = FadeInTime;
                    tmpState._in._timeError = 0f;
                    tmpState._in._beginValue = tmpState._out._curValue;
                    tmpState._normal._curTime = 0f;
                    tmpState._normal._totalTime = totalTime - FadeInTime - FadeOutTime;
                    tmpState._normal._timeError = 0f;
                    tmpState._out._curTime = 0f;
                    tmpState._out._totalTime = FadeOutTime;
                    tmpState._out._timeError = 0f;
                }
                break;
            // A Finished entry is not reused; a fresh pulse is appended instead.
            default:
                {
                    return _PlayMore(_totalTime);
                }
        }

        // Writes the modified copy back; without this the list entry would stay unchanged.
        m_curveState[m_curveState.Count - 1] = tmpState;
        return tmpState._id;
    }

    //直接new一个状态加到列表最后
    int _PlayMore(float _totalTime = 0f)
    {
        if (!enabled)
        {
            enabled = true;
        }

        CurveState tmpState = new CurveState();
        tmpState._curTime = 0f;
        tmpState._color = Color.white - m_baseColor;
        tmpState._state = CurveState.State.In;
        tmpState._id = ++_IdGen;


        float totalTime = m_totalTime;
        if (_totalTime > 0f)
        {
            totalTime = _totalTime;
        }
        totalTime = Mathf.Clamp(totalTime, 0.01f, totalTime);
        float FadeInTime = Default_FadeInTime;
        float FadeOutTime = Default_FadeOutTime;
        if (totalTime < Default_FadeTime)
        {
            FadeInTime = totalTime * Default_FadeRate;
            FadeOutTime = totalTime * Default_FadeRate;
        }
        
        // A new pulse eases in from 0 to -0.5, holds at -0.5 and eases out back to 0. With a black
        // base color the color is (1,1,1,1), so the vector reaches -0.5 per channel. A null curve
        // makes ModCurve.Advance use the begin/end values and easing.
        tmpState._in._curve = null;
        tmpState._in._curTime = 0f;
        tmpState._in._totalTime = FadeInTime;
        tmpState._in._timeError = 0f;
        tmpState._in._beginValue = 0f;
        tmpState._in._endValue = -0.5f;

        tmpState._normal._curve = null;
        tmpState._normal._curTime = 0f;
        tmpState._normal._totalTime = (totalTime - FadeInTime - FadeOutTime);
        tmpState._normal._timeError = 0f;
        tmpState._normal._beginValue = -0.5f;
        tmpState._normal._endValue = -0.5f;

        tmpState._out._curve = null;
        tmpState._out._curTime = 0f;
        tmpState._out._totalTime = FadeOutTime;
        tmpState._out._timeError = 0f;
        tmpState._out._beginValue = -0.5f;
        tmpState._out._endValue = 0f;

        m_curveState.Add(tmpState);
        return tmpState._id;
    }

    /// <summary>
    /// Only clears the shader vector and leaves the pulse list as it is, so LateUpdate overwrites
    /// the vector next frame if pulses remain.
    /// </summary>
    public void Reset()
    {
        Shader.SetGlobalVector(m_shaderPropId, Vector4.zero);
    }

    /// <summary>
    /// 从当前列表中移除指定id的脉冲
    /// </summary>
    /// <param name="id">PlayOneShot返回的id</param>
    /// <returns>找到并移除时返回true</returns>
    public bool Remove(int id)
    {
        // Linear search that removes only the first match; an unknown or already removed id
        // returns false.
        for(int i = 0; i < m_curveState.Count; ++i)
        {
            if(m_curveState[i]._id == id)
            {
                m_curveState.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    public void LateUpdate()
    {
        if (m_curveState.Count > 0)
        {
            int count = m_curveState.Count - 1;
            int invalidCount = 0;
            Vector4 resultColor = Vector4.zero;
            // Pulses advance by the smoothed frame time rather than the raw one.
            var deltaTime = Time.smoothDeltaTime;
            for (int i = 0; i <= count; ++i)
            {
                var vTmpState = m_curveState[i];
                // The value is summed before isDone is checked, so a state that finishes this
                // frame still contributes its last value.
                float curValue = vTmpState.Update(deltaTime);
                resultColor += curValue * vTmpState._color;

                // The list indexer returns a copy, so the advanced state must be stored back.
                m_curveState[i] = vTmpState;
                if (!vTmpState.isDone)
                {
                    continue;
                }
                // Swap-remove: the last unprocessed entry is copied into this slot and i steps
                // back, so that entry is advanced this frame at its new position. Its old slot
                // falls into the tail that is removed below.
                if (count != i)
                {
                    m_curveState[i] = m_curveState[count];
                }
                --count;
                ++invalidCount;
                --i;
            }

            if (invalidCount > 0)
            {
                // The swaps have gathered all finished entries and stale copies at the end of the
                // list, so one range removal clears them.
                m_curveState.RemoveRange(m_curveState.Count - invalidCount, invalidCount);
            }

            // Only x, y and z are clamped; w is written unclamped.
            resultColor.x = Mathf.Clamp(resultColor.x, m_outClampRangeMin, m_outClampRangeMax);
            resultColor.y = Mathf.Clamp(resultColor.y, m_outClampRangeMin, m_outClampRangeMax);
            resultColor.z = Mathf.Clamp(resultColor.z, m_outClampRangeMin, m_outClampRangeMax);
            Shader.SetGlobalVector(m_shaderPropId, resultColor);
        }
        else
        {
            // Empty list: zero the vector and stop LateUpdate until a PlayOneShot call re-enables
            // the component.
            Reset();
            enabled = false;
        }
    }

    /// <summary>
    /// Static, so ids are unique across all instances; it is pre-incremented, so the first id
    /// handed out is 2.
    /// </summary>
    private static int _IdGen = 1;

    /// <summary>
    /// 渐变曲线
    /// </summary>
    public struct ModCurve
    {
        public AnimationCurve _curve;
        public float _beginValue;
        public float _endValue;
        public float _curValue;
        internal float _curTime, _totalTime, _timeError;

        /// <summary>
        /// Samples the value for the time reached before this step, then adds dt. It returns false
        /// once the phase has reached its total time, leaving the overshoot in _timeError. A set
        /// curve is evaluated at the 0..1 rate and ignores begin/end. Otherwise type 1 eases in,
        /// type 2 eases out and any other type is linear. Example: rate 0.5 with type 1 gives
        /// 0.125, so a 0 to -0.5 phase yields -0.0625.
        /// </summary>
        internal bool Advance(float dt, out float value, int type = 0)
        {
            float rate = Mathf.Clamp01(_curTime / _totalTime);
            if (_curve != null)
            {
                _curValue = _curve.Evaluate(rate);
            }
            else
            {
                switch(type)
                {
                    case 1: rate = easeInCubic(0, 1, rate); break;
                    case 2: rate = easeOutCubic(0, 1, rate); break;
                }

                _curValue = _beginValue + (_endValue - _beginValue) * rate;
            }
            value = _curValue;
            _curTime += dt;
            _timeError = _curTime - _totalTime;
            if(_timeError >= 0)
            {
                return false;
            }
            return true;
        }
        static float easeInCubic(float start, float end, float value)
        {
            end -= start;
            return end * value * value * value + start;
        }
        /// <summary>
        /// At 0.5, value becomes -0.5, its cube is -0.125, and adding 1 gives 0.875.
        /// </summary>
        static float easeOutCubic(float start, float end, float value)
        {
            value--;
            end -= start;
            return end * (value * value * value + 1) + start;
        }
    }

    /// <summary>
    /// 曲线状态
    /// </summary>
    public struct CurveState
    {
        public Vector4 _color;
        public ModCurve _in;
        public ModCurve _normal;
        public ModCurve _out;
        /// <summary>
        /// Total time since this state was created or restarted by PlayOneShot.
        /// </summary>
        internal float _curTime;
        internal float _curValue;
        internal State _state;
        internal int _id;

        internal enum State
        {
            In, Normal, Out, Finished
        }

        internal bool isDone
        {
            get { return _state == State.Finished; }
        }

        /// <summary>
        /// Runs only the current phase. When that phase ends, the state moves on and adds the
        /// overshoot to the next phase's time, so the frame's excess is not lost. value starts as
        /// the last value, so a Finished state keeps returning it.
        /// </summary>
        internal float Update(float dt)
        {
            float value = _curValue;
            _curTime += dt;
            switch (_state)
            {
                case State.In:
                    {
                        if (!_in.Advance(dt, out value, 1))
                        {
                            _state = State.Normal;
                            _normal._curTime += _in._timeError;
                        }
                        break;
                    }
                case State.Normal:
                    {
                        if (!_normal.Advance(dt, out value, 0))
                        {
                            _state = State.Out;
                            _out._curTime += _normal._timeError;
                        }
                        break;
                    }
                case State.Out:
                    {
                        if (!_out.Advance(dt, out value, 2))
                        {
                            _state = State.Finished;
                        }
                        break;
                    }
            }
            _curValue = value;
            return value;

        }
    }
}
