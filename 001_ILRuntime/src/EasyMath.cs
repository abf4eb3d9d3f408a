using System;
using UnityEngine;

/// <summary>
/// The curves that missiles and pickup effects fly along. Each curve runs from a start point to a
/// target in a given time; its shape is an offset in the curve's own frame (x to the side, y up,
/// z toward the target) added to the straight path, and it may be re-aimed while it runs.
/// </summary>
public static class EasyMath
{
    /// <summary>
    /// A curve of fixed duration: the straight path from start to target plus an arc of the
    /// height ArcHeightRatio x distance, tilted by `rotation` radians about the path.
    /// </summary>
    public class ConstCurve
    {
        protected const float ArcHeightRatio = 0.25f;

        protected float m_totalCurveTime;
        protected float m_elapsedTime;
        protected float m_normalizedTime;
        protected Vector3 m_startPos;
        protected Vector3 m_targetPos;
        protected Vector3 m_targetVector;
        protected float m_rotation;
        /// <summary>The distance at creation; the shapes keep this size when the curve is re-aimed.</summary>
        protected float m_distance;
        /// <summary>The normalized time at which the current start point was set (0 until re-aimed).</summary>
        protected float m_segmentStartTime;
        protected float m_scaleFrom = 1f;
        protected float m_scaleTo = 1f;

        public ConstCurve(float totalCurveTime, Vector3 startPos, Vector3 targetPos, float rotation = 0f)
        {
            m_totalCurveTime = totalCurveTime;
            m_startPos = startPos;
            m_rotation = rotation;
            m_distance = Vector3.Distance(startPos, targetPos);
            ResetTargetVector(targetPos);
        }

        public float getCurveLifeTime
        {
            get { return m_totalCurveTime; }
        }

        /// <summary>
        /// Aims the curve at a new target; with usestartPos the rest of the curve starts from
        /// startPos (the mover's position now), so a moving target is followed without a jump.
        /// </summary>
        public virtual void ResetTargetVector(Vector3 targetPos, bool usestartPos = false, Vector3 startPos = default(Vector3))
        {
            if (usestartPos)
            {
                m_startPos = startPos;
                m_segmentStartTime = m_normalizedTime;
            }
            m_targetPos = targetPos;
            m_targetVector = targetPos - m_startPos;
        }

        /// <summary>
        /// Advances the curve; useRet is true while the curve runs (the step that reaches the end
        /// returns the end point) and false once it has ended.
        /// </summary>
        public virtual Vector3 UpdateCurvePosByDeltaTime(float deltaTime, out bool useRet)
        {
            if (m_normalizedTime >= 1f || m_totalCurveTime <= 0f)
            {
                useRet = false;
                return m_targetPos;
            }
            m_elapsedTime += deltaTime;
            m_normalizedTime = Mathf.Min(m_elapsedTime / m_totalCurveTime, 1f);
            useRet = true;
            return UpdateCurvePosByNormalizedTime(m_normalizedTime);
        }

        /// <summary>
        /// The point at normalizedTime (0 start, 1 target): the straight part runs over the rest
        /// of the current segment, the shape offset fades out the offset the segment started with.
        /// </summary>
        public virtual Vector3 UpdateCurvePosByNormalizedTime(float normalizedTime)
        {
            float t = Mathf.Clamp01(normalizedTime);
            float span = 1f - m_segmentStartTime;
            float u = span > 0f ? Mathf.Clamp01((t - m_segmentStartTime) / span) : 1f;
            Vector3 offset = EvaluateCurve(t) - EvaluateCurve(m_segmentStartTime) * (1f - u);
            return m_startPos + m_targetVector * u + ToWorld(offset);
        }

        /// <summary>The shape's offset at t in the curve frame (x side, y up, z along the path).</summary>
        public virtual Vector3 EvaluateCurve(float normalizedTime)
        {
            float h = Mathf.Sin(normalizedTime * Mathf.PI) * m_distance * ArcHeightRatio;
            return new Vector3(Mathf.Sin(m_rotation) * h, Mathf.Cos(m_rotation) * h, 0f);
        }

        public void ResetScale(float from, float to)
        {
            m_scaleFrom = from;
            m_scaleTo = to;
        }

        /// <summary>The scale at the current time, from the ResetScale range (1 when never set).</summary>
        public virtual float UpdateScale()
        {
            return Mathf.Lerp(m_scaleFrom, m_scaleTo, m_normalizedTime);
        }

        public virtual void Clear()
        {
        }

        /// <summary>Turns a curve-frame offset into world space: z along the path, y as near up as it can be.</summary>
        protected Vector3 ToWorld(Vector3 local)
        {
            Vector3 n = m_targetVector.sqrMagnitude > 1e-8f ? m_targetVector.normalized : Vector3.forward;
            Vector3 u = Vector3.Cross(Vector3.up, n);
            u = u.sqrMagnitude > 1e-8f ? u.normalized : Vector3.right;
            Vector3 v = Vector3.Cross(n, u);
            return u * local.x + v * local.y + n * local.z;
        }
    }

    /// <summary>
    /// A straight flight at a fixed speed toward the target, ending on arrival or when the time is
    /// up.
    /// </summary>
    public class Straightline : ConstCurve
    {
        protected float m_speed;
        protected Vector3 m_curPos;

        public Straightline(float totalCurveTime, Vector3 startPos, Vector3 targetPos, float speed)
            : base(totalCurveTime, startPos, targetPos)
        {
            m_speed = speed;
            m_curPos = startPos;
        }

        public override void ResetTargetVector(Vector3 targetPos, bool usestartPos = false, Vector3 startPos = default(Vector3))
        {
            base.ResetTargetVector(targetPos, usestartPos, startPos);
            if (usestartPos)
            {
                m_curPos = startPos;
            }
        }

        public override Vector3 UpdateCurvePosByDeltaTime(float deltaTime, out bool useRet)
        {
            if (m_normalizedTime >= 1f || m_totalCurveTime <= 0f)
            {
                useRet = false;
                return m_curPos;
            }
            m_elapsedTime += deltaTime;
            m_normalizedTime = Mathf.Min(m_elapsedTime / m_totalCurveTime, 1f);
            m_curPos = Vector3.MoveTowards(m_curPos, m_targetPos, m_speed * deltaTime);
            useRet = true;
            return m_curPos;
        }

        public override Vector3 EvaluateCurve(float normalizedTime)
        {
            return Vector3.zero;
        }
    }

    /// <summary>An arc over the path, tilted by phase radians (0 straight up).</summary>
    public class UVNAxisCurve_Rainbow : ConstCurve
    {
        public UVNAxisCurve_Rainbow(float totalCurveTime, Vector3 startPos, Vector3 targetPos, float phase = 0f)
            : base(totalCurveTime, startPos, targetPos, phase)
        {
        }
    }

    /// <summary>
    /// A tilted arc flown slowly at first and faster toward the end: the distance covered grows
    /// with the square of the time.
    /// </summary>
    public class UVNAxisCurve_Accelerate : ConstCurve
    {
        public UVNAxisCurve_Accelerate(float totalCurveTime, Vector3 startPos, Vector3 targetPos, float phase = 0f)
            : base(totalCurveTime, startPos, targetPos, phase)
        {
        }

        public override Vector3 EvaluateCurve(float normalizedTime)
        {
            Vector3 arc = base.EvaluateCurve(normalizedTime);
            arc.z = (normalizedTime * normalizedTime - normalizedTime) * m_distance;
            return arc;
        }
    }

    /// <summary>A sideways S: one full sine wave across the path.</summary>
    public class UVNAxisCurve_Serpentine : ConstCurve
    {
        public UVNAxisCurve_Serpentine(float totalCurveTime, Vector3 startPos, Vector3 targetPos)
            : base(totalCurveTime, startPos, targetPos)
        {
        }

        public override Vector3 EvaluateCurve(float normalizedTime)
        {
            float w = Mathf.Sin(normalizedTime * 2f * Mathf.PI) * m_distance * ArcHeightRatio * 0.5f;
            return new Vector3(w, 0f, 0f);
        }
    }

    /// <summary>A spiral about the path: two turns whose radius swells and shrinks back to the target.</summary>
    public class UVNAxisCurve_Cyclone : ConstCurve
    {
        const float Turns = 2f;

        public UVNAxisCurve_Cyclone(float totalCurveTime, Vector3 startPos, Vector3 targetPos)
            : base(totalCurveTime, startPos, targetPos)
        {
        }

        public override Vector3 EvaluateCurve(float normalizedTime)
        {
            float r = Mathf.Sin(normalizedTime * Mathf.PI) * m_distance * ArcHeightRatio;
            float a = normalizedTime * Turns * 2f * Mathf.PI;
            return new Vector3(Mathf.Sin(a) * r, Mathf.Cos(a) * r, 0f);
        }
    }

    /// <summary>
    /// A path eased apart in the ground plane and in height (easings named as iTween names them);
    /// with a target getter the end point follows that target every step.
    /// </summary>
    public class ComplexCurve : ConstCurve
    {
        public enum iTweenType
        {
            DEFAULT,
            linear,
            easeInQuad,
            easeOutQuad,
            easeOutBounce,
        }

        protected iTweenType m_horizontalType;
        protected iTweenType m_verticalType;
        protected Func<Vector3> m_getTargetPos;

        public ComplexCurve(float totalCurveTime, Vector3 startPos, Vector3 targetPos, iTweenType horizontalType, iTweenType verticalType, Func<Vector3> getTargetPos)
            : base(totalCurveTime, startPos, targetPos)
        {
            m_horizontalType = horizontalType;
            m_verticalType = verticalType;
            m_getTargetPos = getTargetPos;
        }

        public override Vector3 UpdateCurvePosByNormalizedTime(float normalizedTime)
        {
            if (m_getTargetPos != null)
            {
                ResetTargetVector(m_getTargetPos());
            }
            float t = Mathf.Clamp01(normalizedTime);
            float h = Ease(m_horizontalType, t);
            float v = Ease(m_verticalType, t);
            return new Vector3(m_startPos.x + m_targetVector.x * h, m_startPos.y + m_targetVector.y * v, m_startPos.z + m_targetVector.z * h);
        }

        /// <summary>Eased progress 0..1 for t in 0..1; DEFAULT is linear.</summary>
        public static float Ease(iTweenType type, float t)
        {
            switch (type)
            {
                case iTweenType.easeInQuad:
                    return t * t;
                case iTweenType.easeOutQuad:
                    return -t * (t - 2f);
                case iTweenType.easeOutBounce:
                    if (t < 1f / 2.75f)
                        return 7.5625f * t * t;
                    if (t < 2f / 2.75f)
                    {
                        t -= 1.5f / 2.75f;
                        return 7.5625f * t * t + 0.75f;
                    }
                    if (t < 2.5f / 2.75f)
                    {
                        t -= 2.25f / 2.75f;
                        return 7.5625f * t * t + 0.9375f;
                    }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default:
                    return t;
            }
        }
    }
}
