/*
 * Offsets a transform's local position each frame to shake or zoom a camera, driven by a list of
 * tasks that callers add and can finish by id or by effect kind. Shake tasks (ParallelBegin kind)
 * all run together and their offsets add up. Zoom tasks (SequenceBegin kind) run one at a time in
 * list order, handing over through OnFinish and OnStart. Adding the first task captures the
 * original pose, and LateUpdate applies that position plus the summed offset. Once the list
 * empties, Reset restores the pose. Zoom distance already applied lives in the static
 * zoomDisTotal, shared by every ZoomTask.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using IxriNix;
using SolriTra;


namespace PelroTo
{
    /// <summary>
    /// 摄像机震动的功能，配合动画状态机
    /// </summary>
    public class Shaker : MonoBehaviour
    {
        #region 静态成员
        public static bool Enabled = true;
        #endregion

        #region 类型定义
        /// <summary>
        /// Base timed task: time runs from 0 to totalTime after an optional delay, and the task
        /// counts as finished once time reaches totalTime, so a totalTime of 0 is finished at once.
        /// Subclasses turn progress into an offset in Update.
        /// </summary>
        public class Task
        {
            /// <summary>
            /// Shared counter for ids across all tasks; ids start at 1, so 0 means unassigned.
            /// </summary>
            private static int _instIdGen = 0;
            public int type;
            public float totalTime;
            public float time;
            public float delayTime;
            public EffectType effectType;

            internal int instId = 0;

            /// <summary>
            /// Aliased values: Shake equals ParallelBegin (1) and Zoom equals SequenceBegin (3).
            /// Shaker groups tasks by these values, and Finish uses All (5) to select every task.
            /// </summary>
            public enum EffectType 
			{
				Undefine = 0,
				ParallelBegin = 1, 
				Shake = 1,
				ParallelEnd = 2,
				SequenceBegin = 3, 
				Zoom = 3,
                SequenceEnd = 4,
                All = 5,
			}

            public void SetTimeline(float t)
            {
                // Clamp(t, 0, t) gives 0 for a negative t and t otherwise, e.g. -0.3 becomes 0 and
                // 0.4 stays 0.4.
                time = Mathf.Clamp(t, 0f, t);
            }

            public void SetDelayTime(float t)
            {
                delayTime = Mathf.Clamp(t, 0f, t);
            }

            public virtual void Update(float dt, out Vector3 pos)
            {
                pos = Vector3.zero;
            }

			public virtual void OnStart()
			{
			}

            public virtual void OnFinish()
            {
            }

            public virtual void ClearAll()
            {
            }

            public virtual bool IsBackOrigin()
            {
                return false;
            }

            public bool HasFinished()
            {
                return time >= totalTime;
            }

            public void ToFinish()
            {
                time = totalTime;
            }

            /// <summary>
            /// Assigns an id only on the first call; Reset sets instId back to 0, so a pooled task
            /// that is reused later gets a new id.
            /// </summary>
            public int GenId()
            {
                if (instId == 0)
                {
                    instId = ++_instIdGen;
                }
                return instId;
            }

            public virtual void Reset()
            {
                type = 0;
                totalTime = 0;
                time = 0;
                delayTime = 0;
                instId = 0;
            }

            public virtual void Free()
            {
            }
        }

        public class ShakeTask : Task
		{
			/// <summary>
			/// Vertical shares 0 with Default, and Update has no case for Punch, so a Punch task
			/// yields a zero offset.
			/// </summary>
			public enum Type{
				Default = 0,
				Vertical = 0,
				Horizontal = 1,
				Random = 2,
				Punch = 3,
			}

			public float power = 1f;
            public AnimationCurve curve;
            public float curveTime;
            public Shaker parent;

            /// <summary>
            /// The parameterless form is for the pool; such a task has no parent until one is set,
            /// and Update finishes it at once while parent is null.
            /// </summary>
            public ShakeTask()
            {
				effectType = EffectType.ParallelBegin;
            }

			public ShakeTask(Shaker t)
			{
				parent = t;
				effectType = EffectType.ParallelBegin;
			}

            public override void Update(float dt, out Vector3 pos)
            {
                pos = Vector3.zero;

                if (parent == null)
                {
                    ToFinish();
                    return;
                }

                // The delay consumes frame time before time starts to advance, so sampling begins
                // only after delayTime has run out.
                if (delayTime > 0)
                {
                    delayTime -= dt;
                    return;
                }

                // Progress as a fraction of totalTime, mapped onto the curve's length, e.g. time
                // 0.05 of totalTime 0.2 gives 0.25, which with curveTime 1 samples the curve at
                // 0.25.
                var factor = totalTime == 0f ? 1f : time / totalTime;
                if (factor < 0 || factor > 1)
                {
                    pos = Vector3.zero;
                }

                var timeOfCurve = Mathf.Clamp(factor, 0, 1) * curveTime;
                var result = curve.Evaluate(timeOfCurve) * power;

                // The offset direction depends on type: Horizontal uses the parent's local right,
                // Random a fresh random unit vector each frame, and Vertical the parent's local
                // up.
                switch (type)
                {
				case 1:
					pos = result * parent.localRight;
					break;
				case 2:
					pos = result * UnityEngine.Random.onUnitSphere;
					break;
				case 0:
					pos = result * parent.localUp;
					break;
				default:
					pos = Vector3.zero;
					break;
                }
                // Time advances after sampling, so the first frame samples progress 0.
                time += dt;
            }

            public override void Reset()
            {
                base.Reset();
                curve = null;
                curveTime = 0;
                power = 1f;
                parent = null;
            }

            /// <summary>
            /// Returns the task to the ShakeTask pool, whose release hook calls Reset.
            /// </summary>
            public override void Free()
            {
                var task = this;
                Common.SimplePool<ShakeTask>.sharedInstance.Free(ref task);
            }
        }

        public class ZoomTask : Task
        {
            /// <summary>
            /// Zoom distance from zoom tasks that have already finished, shared by all ZoomTasks;
            /// each finished task adds its zoomDis, and ClearAll zeroes it.
            /// </summary>
            public static float zoomDisTotal = 0f;

			/// <summary>
			/// Local kinds move along the shaker's local forward and World kinds along world
			/// forward expressed in local space; the two reset kinds zoom back by the accumulated
			/// total.
			/// </summary>
			public enum ZoomType{
				Default = 0,
				LocalZoom = 0, 
				WorldZoom = 1,
				LocalReset = 2,
				WorldRest = 3,
			}

            public Shaker parent;

            public float zoomDis = 0f;

			public ZoomTask()
			{
				effectType = EffectType.SequenceBegin;
			}

			public ZoomTask(Shaker t)
			{
				parent = t;
				effectType = EffectType.SequenceBegin;
			}

			/// <summary>
			/// Seconds of frame time a finished zoom may keep holding its end offset before Update
			/// queues a LocalReset.
			/// </summary>
			float m_invalidTime = 10f;

			/// <summary>
			/// Runs when this task becomes the running sequence task. A reset task sets zoomDis to
			/// the negative of the accumulated total so that it ends at zero offset, e.g. a total
			/// of 2 gives zoomDis -2.
			/// </summary>
			public override void OnStart()
			{
				if (type == (int)ZoomType.LocalReset ||
					type == (int)ZoomType.WorldRest)
				{
					if (parent.m_transform != null)
					{
						zoomDis = -zoomDisTotal;
					}
				}
			}

            public override void OnFinish()
            {
                zoomDisTotal += zoomDis;
            }

			public override void ClearAll()
			{
				zoomDisTotal = 0;
			}

			public override bool IsBackOrigin()
			{
				// True when the total after this task would end within 0.5 of zero, e.g. a total
				// of 2 with zoomDis -1.8 gives 0.2.
				return Mathf.Abs(zoomDisTotal + zoomDis) < 0.5f;
			}

            public override void Update(float dt, out Vector3 pos)
            {
                pos = Vector3.zero;

                if (parent == null)
                {
                    ToFinish();
                    return;
                }

                if (delayTime > 0)
                {
                    delayTime -= dt;
                    return;
                }

                var factor = totalTime == 0f ? 1f : time / totalTime;
                if (factor < 0)
                {
                    pos = Vector3.zero;
                }

				// After the hold time runs out, a 0.1-second LocalReset is queued; it becomes the
				// next sequence task, so HandleSequenceTask retires this one on the following
				// frame.
				if (m_invalidTime <= 0f)
				{
					ZoomTask zt = new ZoomTask(parent);
					zt.totalTime = 0.1f;
					zt.type = (int)ZoomType.LocalReset;
					zt.time = 0;
					parent.AddTask(zt);
				}

				// A factor above 1 means the task is past its end and is being held by
				// HandleSequenceTask, and only then is hold time spent.
				if (factor > 1)
				{
					m_invalidTime -= dt;
				}
              
                // Distance moves from the accumulated total toward the total plus zoomDis, e.g.
                // total 1, zoomDis 2 and factor 0.5 give 2, and past the end it stays at 3.
                var dis = zoomDisTotal + Mathf.Clamp(factor, 0, 1) * zoomDis;
                switch (type)
                {
				case (int)ZoomType.LocalZoom:
				case (int)ZoomType.LocalReset:
					pos = dis * parent.m_LocalDirForward;
					break;
				case (int)ZoomType.WorldZoom:
				case (int)ZoomType.WorldRest:
					pos = dis * parent.m_worldToLocalDirForward;
					break;
				default:
					pos = Vector3.zero;
					break;
                }
                time += dt;
            }
        }

        #endregion

        #region Mono方法
        /// <summary>
        /// One full swing over one second: up to 1 at 0.25, back to 0, down to -1 at 0.75, and back
        /// to 0.
        /// </summary>
        public AnimationCurve m_defaultShakeCurve = new AnimationCurve(
            new Keyframe(0.00f, 0f),
            new Keyframe(0.25f, 1f),
            new Keyframe(0.50f, 0f),
            new Keyframe(0.75f, -1f),
            new Keyframe(1.00f, 0f));

        public void Awake()
        {
            m_transform = base.transform;
        }

        /// <summary>
        /// Restores the pose captured by OnStart and refreshes the world up and right directions as
        /// seen in local space.
        /// </summary>
        public virtual void Reset()
        {
            m_transform.localPosition = m_oriLocalPosition;
            m_transform.localRotation = m_oriLocalRotation;
            m_transform.localScale = m_oriLocalScale;

            var m = transform.worldToLocalMatrix;
            m_worldToLocalDirUp = m.MultiplyVector(Vector3.up);
            m_worldToLocalDirRight = m.MultiplyVector(Vector3.right);
        }

        /// <summary>
        /// Captures the current local pose as the origin that offsets are added to, together with
        /// the world axes in local space that the shake and zoom directions use. Returns false when
        /// no transform is available, so AddTask can drop its tasks.
        /// </summary>
        public bool OnStart()
        {

            if (m_transform == null)
            {
                m_transform = base.transform;
            }

            if (m_transform != null)
            {
                m_oriLocalPosition = m_transform.localPosition;
                m_oriLocalRotation = m_transform.localRotation;
                m_oriLocalScale = m_transform.localScale;

                var m = m_transform.worldToLocalMatrix;
                m_worldToLocalDirUp = m.MultiplyVector(Vector3.up);
                m_worldToLocalDirRight = m.MultiplyVector(Vector3.right);
                m_worldToLocalDirForward = m.MultiplyVector(Vector3.forward).normalized;
                m_worldToLocalDirBackward = m.MultiplyVector(-Vector3.forward).normalized;

                return true;
            }
            else
            {
                LogFile.Instance.LogError("shaker m_transform = null !");
            }

            return false;
        }

        public float m_defaultShakeTime = 0.2f;
        public float m_power = 1f;
        public ShakeTask.Type m_defaultShakeType = ShakeTask.Type.Default;

        protected Transform m_transform;
        /// <summary>
        /// Negative inspector values are replaced by the defaults, which are also written back to
        /// the field.
        /// </summary>
        private float defaultShakeTime { get { if (m_defaultShakeTime < 0) {
                    m_defaultShakeTime = DefaultShakeTime; } return m_defaultShakeTime; } }
        private float defaultShakePower { get { if (m_power < 0) { m_power = DefaultShakePower; } return m_power; } }
        private AnimationCurve defaultShakeCurve { get { return m_defaultShakeCurve; } }
        /// <summary>
        /// The curve's length is the time of its last key, falling back to the default shake time
        /// when the curve has no keys.
        /// </summary>
        private float defaultCurveTime
        {
            get
            {
                if (m_defaultShakeCurve.length <= 0)
                {
                    return defaultShakeTime;
                }
                return m_defaultShakeCurve.keys[m_defaultShakeCurve.length - 1].time;
            }
        }
        private const float DefaultShakeTime = 0.2f;
        private const float DefaultShakePower = 1f;
        private Vector3 m_worldToLocalDirUp = Vector3.up;
        private Vector3 m_worldToLocalDirRight = Vector3.right;
        private Vector3 m_worldToLocalDirForward = Vector3.forward;
        private Vector3 m_worldToLocalDirBackward = -Vector3.forward;
        private Vector3 m_LocalDirForward = Vector3.forward;
        private Vector3 m_LocalDirBackward = -Vector3.forward;
        public Vector3 localUp { get { return m_worldToLocalDirUp; } }
        public Vector3 localRight { get { return m_worldToLocalDirRight; } }
        private Vector3 m_oriLocalPosition = Vector3.zero;
        private Vector3 m_oriLocalScale = Vector3.one;
        private Quaternion m_oriLocalRotation = Quaternion.identity;
        List<Task> m_shakeTaskList;
        private List<Task> shakeTaskList
        {
            get
            {
                if (m_shakeTaskList == null)
                {
                    m_shakeTaskList = new List<Task>();
                }
                return m_shakeTaskList;
            }
        }

        /// <summary>
        /// Builds a shake whose duration, curve, curve length and power come from config entries;
        /// totalTime and curveTime both read Camera_Shake_Time, so the curve is swept exactly once
        /// over the task's life.
        /// </summary>
        private int AddSimple(ShakeTask.Type type)
        {
            var uconfig = Common.UConfig.sharedInstance;

            var task = new ShakeTask(this);
            task.totalTime = m_defaultShakeTime;
            task.type = (int)type;
            task.time = 0;
            task.totalTime = uconfig.GetValue("Camera_Shake_Time", 1f);
            task.curve = uconfig.GetValue("Camera_Shake_Curve0", GlobalDefine.curve01);
            task.curveTime = uconfig.GetValue("Camera_Shake_Time", 1f);
            task.power = uconfig.GetValue("Camera_Shake_Power", DefaultShakePower);
            return AddTask(task);
        }

        /// <summary>
        /// Marks the first unfinished task with this id as finished by moving its time to the end,
        /// and the per-frame handlers then retire it. Returns false when no unfinished task has the
        /// id.
        /// </summary>
        public bool Finish(int id)
        {
            for (int i = 0; i < shakeTaskList.Count; ++i)
            {
                Task task = shakeTaskList[i];
                if (id == task.instId && !task.HasFinished())
                {
                    task.time = task.totalTime;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only a task added to an empty list triggers OnStart, so the origin is captured once per
        /// run. The id is returned even when OnStart fails and every queued task is freed.
        /// </summary>
        public int AddTask(Task task)
        {
            int id = task.GenId();
            shakeTaskList.Add(task); // 队列用法
            if (shakeTaskList.Count == 1)
            {
                if (!OnStart())
                {
                    for (int i = shakeTaskList.Count - 1; i >= 0; i--)
                    {
                        shakeTaskList[i].Free();
                    }
                    shakeTaskList.Clear();
                }
            }
            return id;
        }

		/// <summary>
		/// All finishes and frees every task. SequenceBegin does not stop zooms; it queues a
		/// 0.1-second LocalReset when any zoom is present, so the camera zooms back smoothly. Any
		/// other kind finishes and removes only the tasks of that kind. If the list is empty
		/// afterwards, the captured pose is restored.
		/// </summary>
		public void Finish(Task.EffectType eType = Task.EffectType.All)
        {
			if (eType == Task.EffectType.All)
			{
				for (int i = shakeTaskList.Count - 1; i >= 0; i--)
				{
					var task = shakeTaskList[i];
					task.OnFinish();
					task.Free();
				}
				shakeTaskList.Clear();
			}
			else if (eType == Task.EffectType.SequenceBegin)
			{
				for (int i = 0; i < shakeTaskList.Count; i++)
				{
					if (shakeTaskList[i].effectType == eType)
					{
						ZoomTask zt = new ZoomTask(this);
						zt.totalTime = 0.1f;
						zt.type = (int)ZoomTask.ZoomType.LocalReset;
						zt.time = 0;
						AddTask(zt);
						break;
					}
				}
			}
			else
			{
				for (int i = shakeTaskList.Count - 1; i >= 0; i--)
				{
                   
					var task = shakeTaskList[i];
					if (task.effectType == eType)
					{
						task.OnFinish();
						task.Free();
						shakeTaskList.RemoveAt(i);
                       
					}
				}
			}

            if (shakeTaskList.Count == 0)
            {
                Reset();
            }
        }

        private Vector3 max = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        private Vector3 min = new Vector3(float.MinValue, float.MinValue, float.MinValue);

        /// <summary>
        /// Updates every unfinished task of the given kind and sums their offsets. Finished tasks
        /// are collected by index, then freed and removed back to front after the pass.
        /// </summary>
        protected Vector3 HandleParallelTask(Task.EffectType eType, float dt)
        {
            Vector3 ret = Vector3.zero;

            int count = m_shakeTaskList.Count;
            using (var queue = Common.GlobalBuffer<int>.Get())
            {
                for (int i = 0; i < count; i++)
                {
                    Task task = m_shakeTaskList[i];
                    if (task.effectType == eType)
                    {
                        if (task.HasFinished())
                        {
                            queue.Add(i);
                        }
                        else
                        {
                            Vector3 deltaPos;
                            task.Update(dt, out deltaPos);
                            max = Vector3.Max(max, deltaPos);
                            min = Vector3.Min(min, deltaPos);
                            ret += deltaPos;
                        }
                    }
                }

                for (int i = queue.Count - 1; i >= 0; i--)
                {
                    var idx = queue[i];
                    var task = m_shakeTaskList[idx];
                    task.Free();
                    m_shakeTaskList.Remove(task);
                }
            }
            return ret;
        }

        /// <summary>
        /// Handles only the first task of the given kind in list order. A finished task that has no
        /// later task of its kind and has not zoomed back to origin is kept and updated further,
        /// holding its end offset. Otherwise it is retired: OnFinish adds its distance to the
        /// total, ClearAll zeroes the total when back at origin, the next task's OnStart runs, and
        /// no offset is applied this frame.
        /// </summary>
        protected Vector3 HandleSequenceTask(Task.EffectType eType, float dt)
        {
            Vector3 ret = Vector3.zero;
            int count = m_shakeTaskList.Count;
            using (var queue = Common.GlobalBuffer<int>.Get())
            {
                for (int i = 0; i < count; ++i)
                {
                    Task task = m_shakeTaskList[i];
                    if (task.effectType == eType)
                    {
                        var hasFinished = task.HasFinished();
                        var queued = false;
                        if (hasFinished)
                        {
                            //如果该Task已经完成则尝试切换到下一个Task
                            Task nextTask = null;
                            for (int n = i + 1; n < count; ++n)
                            {
                                var t = m_shakeTaskList[n];
                                if (t.effectType == eType)
                                {
                                    nextTask = t;
                                    break;
                                }
                            }

                            // Example: a 2-unit zoom with a total of 0 ends with no successor, and
                            // |0 + 2| is not under 0.5, so it stays and holds. When a reset is
                            // added, the zoom retires (total 2) and the reset starts with zoomDis
                            // -2.
                            queued = (nextTask == null && !task.IsBackOrigin());
                            if (!queued)
                            {
                                //OnFinish
                                task.OnFinish();
                                if (nextTask == null && task.IsBackOrigin())
                                {
                                    task.ClearAll();
                                }
                                queue.Add(i);

                                //onStart
                                if (nextTask != null)
                                {
                                    nextTask.OnStart();
                                }
                            }
                        }

                        if (hasFinished && !queued)
                        {
                            break;
                        }

                        Vector3 deltaPos;
                        task.Update(dt, out deltaPos);
                        max = Vector3.Max(max, deltaPos);
                        min = Vector3.Min(min, deltaPos);
                        ret += deltaPos;
                        break;
                    }
                }

                for (int i = queue.Count - 1; i >= 0; i--)
                {
                    var idx = queue[i];
                    var task = m_shakeTaskList[idx];
                    task.Free();
                    m_shakeTaskList.Remove(task);
                }
            }
            return ret;
        }

        /// <summary>
        /// smoothDeltaTime evens out frame-time spikes. The summed shake and zoom offsets are
        /// applied to the captured original position, not the current one, so offsets never build
        /// up across frames.
        /// </summary>
        public void LateUpdate()
        {
            float dt = Time.smoothDeltaTime;
            if (m_shakeTaskList != null && m_shakeTaskList.Count > 0)
            {
                Vector3 deltaPos;
                deltaPos = HandleParallelTask(Task.EffectType.ParallelBegin, dt);
                deltaPos += HandleSequenceTask(Task.EffectType.SequenceBegin, dt);
                deltaPos = new Vector3(Mathf.Clamp(deltaPos.x, min.x, max.x),
                                        Mathf.Clamp(deltaPos.y, min.y, max.y),
                                        Mathf.Clamp(deltaPos.z, min.z, max.z));
                m_transform.localPosition = m_oriLocalPosition + deltaPos;
                
                // All tasks were retired this frame, so the captured pose is restored.
                if (m_shakeTaskList.Count == 0)
                {
                    OnFinish();
                }
            }
        }

        private void OnFinish()
        {
            Reset();
        }

        /// <summary>
        /// Registers the ShakeTask pool: fresh instances use the parameterless constructor, and
        /// released ones are reset, which also clears parent and curve.
        /// </summary>
        static Shaker()
        {
            Common.SimplePool<ShakeTask>.CreateInstance = () => { return new ShakeTask(); };
            Common.SimplePool<ShakeTask>.DtorFunc = (ShakeTask s) => { s.Reset(); };
        }
        #endregion
    }
}
