/*
 * Applies camera shakes whose progress is set from outside rather than by frame time. Callers add
 * tasks, move each task's local time with SetTimeline, and call SampleAll to write the combined
 * offset. Adding the first task captures the original local pose. SampleAll adds the clamped sum
 * of all live offsets to that pose, drops finished tasks, and resets the transform when none
 * remain. Curves can come from numbered config entries through a small cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace PelroTo
{
    /// <summary>
    /// ExecuteInEditMode makes Unity call Awake in the editor as well, so the transform is cached
    /// there too.
    /// </summary>
    [ExecuteInEditMode]
    public class TimelineShaker : MonoBehaviour
    {
        public const float DefaultShakeTime = 0.2f;
        public const float DefaultShakePower = 1f;

        public const Type DefaultShakeType = Type.Default;

        #region 静态成员
        public static bool Enabled = true;
        static AnimationCurve DefaultShakeCurve = new AnimationCurve(
            new Keyframe(0.00f, 0f),
            new Keyframe(0.25f, 1f),
            new Keyframe(0.50f, 0f),
            new Keyframe(0.75f, -1f),
            new Keyframe(1.00f, 0f));

        /// <summary>
        /// Length of the default curve as the time of its last key, or the default shake time when
        /// it has no keys.
        /// </summary>
        static float DefaultCurveTime
        {
            get
            {
                if (DefaultShakeCurve.length <= 0)
                {
                    return DefaultShakeTime;
                }
                return DefaultShakeCurve.keys[DefaultShakeCurve.length - 1].time;
            }
        }
        #endregion

        #region 类型定义
        /// <summary>
        /// A shake sampled at a given local time. finished is set by SetTimeline past the end when
        /// autoDelete is on, or by Finish, and a finished task samples zero.
        /// </summary>
        public class ShakeTask
        {
            public Type type = Type.Default;
            public float power = DefaultShakePower;
            public AnimationCurve curve;
            public float curveTime;
            public float totalTime;
            public float timeOffset;
            public float localTime;
            /// <summary>
            /// When false, moving past totalTime does not finish the task; it then samples zero but
            /// stays in the list.
            /// </summary>
            public bool autoDelete = true;
            private TimelineShaker parent;

            internal int instId;
            internal bool finished = false;
            private static int _instIdGen = 0;
            public ShakeTask(TimelineShaker t) 
            {
                parent = t;
            }

            internal void SetTimeline(float time)
            {
                localTime = time;
                if (localTime > totalTime && autoDelete)
                {
                    finished = true;
                }
            }

            /// <summary>
            /// A factor outside [0, 1] gives zero, and the negated test also catches NaN, e.g.
            /// localTime 0 with totalTime 0 gives 0/0 = NaN and so a zero offset.
            /// </summary>
            internal void Sample(out Vector3 pos)
            {
                var factor = localTime / totalTime;
                if (!(factor >= 0 && factor <= 1) || finished)
                {
                    pos = Vector3.zero;
                    return;
                }

                var timeOfCurve = Mathf.Clamp(factor, 0, 1) * curveTime;
                var result = curve.Evaluate(timeOfCurve) * power;

                // Horizontal follows the parent's local right, Random a new random unit vector per
                // sample, and Default (also Vertical and Y_Axis) the local up.
                switch (type)
                {
                case Type.Horizontal:
                    pos = result * parent.localRight;
                    return;
                case Type.Random:
                    pos = result * UnityEngine.Random.onUnitSphere;
                    return;
                case Type.Default:
                    pos = result * parent.localUp;
                    return;
                default:
                    pos = Vector3.zero;
                    break;
                }
            }

            public bool HasFinished()
            {
                return finished;
            }

            public int GenId()
            {
                if (instId == 0)
                {
                    instId = ++_instIdGen;
                }
                return instId;
            }
        }
        #endregion

        #region Mono方法
        class ShakeCurveCache
        {
            /// <summary>
            /// Fallback returned for out-of-range ids and passed as the config default.
            /// </summary>
            static AnimationCurve defaultCurve = AnimationCurve.Linear(0, 1, 0, 0);
            static AnimationCurve[] cache = new AnimationCurve[10];

            /// <summary>
            /// Reads Camera_Shake_Curve plus the id from config on every call, e.g. id 3 reads
            /// Camera_Shake_Curve3, and stores the result; ids outside 0 to 9 get the fallback
            /// curve.
            /// </summary>
            static internal AnimationCurve Get(int id)
            {
                AnimationCurve curve = null;
                if (id >= 0 && id < cache.Length)
                {
                    curve = cache[id];
                    curve = Common.UConfig.sharedInstance.GetValue("Camera_Shake_Curve" + id.ToString(), defaultCurve);
                    if (curve != null)
                    {
                        cache[id] = curve;
                    }
                }
                return curve ?? defaultCurve;
            }

            /// <summary>
            /// Curve length as the time of its last key, or 0.01 when the curve has no keys.
            /// </summary>
            static internal float GetTime(int id)
            {
                var curve = Get(id);
                if (curve != null)
                {
                    if (curve.length <= 0)
                    {
                        return 0.01f;
                    }
                    return curve.keys[curve.length - 1].time;
                }
                return 0.01f;
            }
        }

        public void Awake()
        {
            m_transform = base.transform;
        }

        /// <summary>
        /// Puts the transform back at zero local position, identity rotation and unit scale rather
        /// than the captured pose, then refreshes world up and right as seen in local space.
        /// </summary>
        public void Reset()
        {
            m_transform = base.transform;
            m_transform.localPosition = Vector3.zero;
            m_transform.localRotation = Quaternion.identity;
            m_transform.localScale = Vector3.one;

            var m = m_transform.worldToLocalMatrix;
            m_worldToLocalDirUp = m.MultiplyVector(Vector3.up);
            m_worldToLocalDirRight = m.MultiplyVector(Vector3.right);
        }

        /// <summary>
        /// Captures the pose that SampleAll offsets from; it runs only when the first task goes
        /// into an empty list.
        /// </summary>
        private void OnStart()
        {
            m_transform = base.transform;
            m_oriLocalPosition = m_transform.localPosition;
            m_oriLocalRotation = m_transform.localRotation;
            m_oriLocalScale = m_transform.localScale;
        }

        public enum Type 
		{
			Default = 0, 
			Vertical = 0, 
			Horizontal = 1 ,
			Random = 2,
			Y_Axis = Vertical,
        }

        private Transform m_transform;
        private Vector3 m_worldToLocalDirUp = Vector3.up;
        private Vector3 m_worldToLocalDirRight = Vector3.right;
        private Vector3 m_oriLocalPosition = Vector3.zero;
        private Vector3 m_oriLocalScale = Vector3.one;
        private Quaternion m_oriLocalRotation = Quaternion.identity;
        public Vector3 localUp { get { return m_worldToLocalDirUp; } }
        public Vector3 localRight { get { return m_worldToLocalDirRight; } }

        List<ShakeTask> m_shakeTaskList;
        private List<ShakeTask> shakeTaskList
        {
            get
            {
                if (m_shakeTaskList == null)
                {
                    m_shakeTaskList = new List<ShakeTask>();
                }
                return m_shakeTaskList;
            }
        }

        private void OnFinish()
        {
            Reset();
        }

        /// <summary>
        /// Marks the first unfinished task with this id as finished; SampleAll removes it on its
        /// next call.
        /// </summary>
        public bool Finish(int id)
        {
            for (int i = 0; i < shakeTaskList.Count; ++i)
            {
                ShakeTask task = shakeTaskList[i];
                if (!task.finished && id == task.instId)
                {
                    task.finished = true;
                    return true;
                }
            }
            return false;
        }

        public static AnimationCurve GetCurve(int id)
        {
            return ShakeCurveCache.Get(id);
        }

        public static float GetCurveTime(int id)
        {
            return ShakeCurveCache.GetTime(id);
        }

        /// <summary>
        /// Ids come from a static counter shared by all tasks and start at 1.
        /// </summary>
        public int AddTask(ShakeTask task)
        {
            int id = task.GenId();
            shakeTaskList.Add(task); // 队列用法
            if (shakeTaskList.Count == 1)
            {
                OnStart();
            }
            return id;
        }

        /// <summary>
        /// Moves the matching unfinished task's local time; returns false when no such task exists,
        /// including after it has finished.
        /// </summary>
        public bool SetTimeline(int id, float time)
        {
            if (m_shakeTaskList != null && m_shakeTaskList.Count > 0)
            {
                for (int i = 0; i < m_shakeTaskList.Count; ++i)
                {
                    ShakeTask task = m_shakeTaskList[i];
                    if (!task.finished && task.instId == id)
                    {
                        task.SetTimeline(time);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Compacts the list while summing: a finished task is overwritten by the last live slot
        /// and the same index is checked again, so surviving tasks end up in the first count slots.
        /// The sum is clamped per axis between the smallest and largest single offsets, e.g.
        /// vertical offsets 0.6 and 0.7 sum to 1.3 but are applied as 0.7.
        /// </summary>
        public void SampleAll()
        {
            if (m_shakeTaskList != null && m_shakeTaskList.Count > 0)
            {
                int count = m_shakeTaskList.Count;
                Vector3 ret = Vector3.zero;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
                for (int i = 0; i < count;)
                {
                    ShakeTask task = m_shakeTaskList[i];
                    if (task.HasFinished())
                    {
                        var last = count - 1;
                        if (i != last)
                        {
                            m_shakeTaskList[i] = m_shakeTaskList[last];
                        }

                        count--;
                    }
                    else
                    {
                        ++i;
                        Vector3 deltaPos;
                        task.Sample(out deltaPos);
                        max = Vector3.Max(max, deltaPos);
                        min = Vector3.Min(min, deltaPos);
                        ret += deltaPos;
                    }
                }

                ret = new Vector3(Mathf.Clamp(ret.x, min.x, max.x),
                                        Mathf.Clamp(ret.y, min.y, max.y),
                                        Mathf.Clamp(ret.z, min.z, max.z));
                m_transform.localPosition = m_oriLocalPosition + ret;

                // Slots past count hold finished tasks or copies of moved ones, so cutting them
                // off leaves only live tasks.
                var del = m_shakeTaskList.Count - count;
                if (del > 0)
                {
                    m_shakeTaskList.RemoveRange(count, del);
                }

                // No live task remains, so the transform goes back to its reset pose.
                if (m_shakeTaskList.Count == 0)
                {
                    OnFinish();
                }
            }
        }
        #endregion
    }
}
