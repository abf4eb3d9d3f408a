/*
 * Moves a point along the base constant curve inside a hidden local frame, so the curve's shape is
 * bent to follow the start-to-target direction. A parent GameObject sits at the start position and
 * is rotated to look along the target vector. A child GameObject receives the curve offset plus a
 * growing forward offset in that frame, and its world position is returned. The finalizer cannot
 * destroy these objects, so it queues them in a static list that the next constructor empties.
 */
using UnityEngine;

public class LocalAxisCurve : EasyMath.ConstCurve
{
    public LocalAxisCurve(float totalCurveTime, Vector3 startPos, Vector3 targetPos, float rotation = 0f)
        : base(totalCurveTime, startPos, targetPos, rotation)
    {
        // Destroys objects queued by finalizers of earlier curves, here on the thread that builds
        // the new curve.
        DestroyPending();

        if (m_localAxis == null)
        {
            m_localAxis = new GameObject();
            m_localAxis.transform.position = startPos;
            // Runs once the axis object exists, so the override can apply the look rotation to it.
            this.ResetTargetVector(targetPos);

            if (m_localAxis != null)
            {
                m_localPos = NGUITools.AddChild(m_localAxis);
            }
        }
    }

    public override void ResetTargetVector(Vector3 targetPos, bool usestartPos = false, Vector3 startPos = default(Vector3))
    {
        base.ResetTargetVector(targetPos);

        if (m_localAxis != null)
        {
            // Turns the axis so its local +z points along the target vector; forward offsets in
            // local space then head toward the target.
            m_localAxis.transform.localRotation = Quaternion.LookRotation(m_targetVector);
        }

        m_zDistance = Vector3.Distance(Vector3.zero, m_targetVector);
    }

    public override Vector3 UpdateCurvePosByDeltaTime(float deltaTime, out bool useRet)
    {
        Vector3 ret = Vector3.zero;
        useRet = false;

        // A step that would reach or pass the total time returns zero with useRet false and leaves
        // elapsed time unchanged, so callers must check useRet to detect the end.
        if (deltaTime + m_elapsedTime < m_totalCurveTime)
        {
            m_elapsedTime += deltaTime;
            m_normalizedTime = m_elapsedTime / m_totalCurveTime;
            useRet = true;
            ret = UpdateCurvePosByNormalizedTime(m_normalizedTime);
        }
        return ret;
    }

    public override Vector3 UpdateCurvePosByNormalizedTime(float normalizedTime)
    {
        Vector3 ret = Vector3.zero;
        if (normalizedTime >= 0 && normalizedTime <= 1)
        {
            Vector3 vector = EvaluateCurve(normalizedTime);

            if (m_localPos != null)
            {
                // Lerp of zero to (0,0,t·d) by t gives z = t²·d, a forward push that eases in. For
                // example, t = 0.5 and d = 10 gives 2.5, and t = 1 gives the full 10.
                Vector3 lerpVector = Vector3.Lerp(Vector3.zero, new Vector3(0, 0, (normalizedTime * m_zDistance)), normalizedTime);
                vector = vector + lerpVector;

                m_localPos.transform.localPosition = vector;

                // The child's world position applies the axis rotation and start position to the
                // local offset.
                ret = m_localPos.transform.position;
            }
        }

        return ret;
    }

    public override void Clear()
    {
        if (m_localAxis != null)
        {
            UnityEngine.Object.Destroy(m_localAxis);
        }

        if (m_localPos != null)
        {
            UnityEngine.Object.Destroy(m_localPos);
        }
    }

    /// <summary>
    /// The finalizer runs off the main thread, where Unity may refuse Destroy, so the objects are
    /// queued and destroyed on the main thread when the next curve is created.
    /// </summary>
    ~LocalAxisCurve()
    {
        lock (s_pendingDestroy)
        {
            // The cast to object compares the raw reference and skips Unity's overloaded equality,
            // which treats destroyed objects as null.
            if ((object)m_localAxis != null)
            {
                s_pendingDestroy.Add(m_localAxis);
            }

            if ((object)m_localPos != null)
            {
                s_pendingDestroy.Add(m_localPos);
            }
        }
    }

    private static void DestroyPending()
    {
        lock (s_pendingDestroy)
        {
            for (int i = 0; i < s_pendingDestroy.Count; i++)
            {
                // Unity's equality skips entries already destroyed by Clear or elsewhere.
                if (s_pendingDestroy[i] != null)
                {
                    UnityEngine.Object.Destroy(s_pendingDestroy[i]);
                }
            }
            s_pendingDestroy.Clear();
        }
    }

    /// <summary>
    /// Shared by all instances and guarded by a lock, because finalizers add to it from another
    /// thread.
    /// </summary>
    private static readonly System.Collections.Generic.List<GameObject> s_pendingDestroy = new System.Collections.Generic.List<GameObject>();

    protected GameObject m_localAxis;
    protected GameObject m_localPos;

    private float m_zDistance;
}
