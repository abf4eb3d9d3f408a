/*
 * Stretches a line effect from one transform toward another. After the type and targets are set,
 * each frame aims this object along the from-to vector and grows the line's length at a fixed
 * speed, writing it into the line's Z scale. Penetrate grows up to a configured maximum.
 * Unpenetrate grows until it matches the current distance between a hand slot and a hit slot.
 * Updates stop when ReleaseTarget clears the targets or the type is None.
 */
using UnityEngine;

public class VFXEffectTraction : VFXffect
{
    public enum TractionType
    {
        None,
        Penetrate, // 入刀
        Unpenetrate, // 出刀
    }

    public GameObject m_tractionLine;
    float m_length = 0f;
    public float Length {
        get { return m_length; }
        set { m_length = value; }
    }

    Vector3 m_dir;

    const float lengthScaleRatio = 11f;

    Transform m_fromTarget = null;
    Transform m_ToTarget = null;
    TractionType m_type = TractionType.None;

    float m_maxLineLength = 0f;

    float speed = 20f;

    public void SetMaxLineLength(float length)
    {
        m_maxLineLength = length;
    }

    public void SetTractionType(TractionType type)
    {
        m_type = type;
    }

    public void SetTarget(Transform from, Transform to)
    {
        // SetTractionType must be called first: this branches on the stored type, and with None no
        // targets are kept.
        if (m_type == TractionType.Penetrate)
        {
            m_fromTarget = from;
            m_ToTarget = to;
        }
        else if (m_type == TractionType.Unpenetrate)
        {
            m_fromTarget = PelroTo.SlotTool.GetSlotTransform(from.transform, "p_m_handr");
            m_ToTarget = PelroTo.SlotTool.GetSlotTransform(to.transform, "slot_hit");
        }
    }

    public void ReleaseTarget()
    {
        m_fromTarget = null;
        m_ToTarget = null;
    }

    void CalculateDirection()
    {
        if (m_ToTarget != null && m_fromTarget != null)
        {
            m_dir = m_ToTarget.position - m_fromTarget.position;
        }
    }

    public void ResetTractionLength()
    {
        if (m_tractionLine != null)
        {
             // Only the visual scale is collapsed. m_length keeps its value, so the next
             // SetLineScale shows the old length plus any growth.
             m_tractionLine.transform.localScale = new Vector3(1, 1, 0);
        }
    }

    void CalculateLength()
    {
        switch (m_type)
        {
            case TractionType.Penetrate:
                // The check runs before the increment, so the length can pass the maximum by one
                // step. For example, max 10, length 9.9, speed 20 and deltaTime 0.02 add 0.4,
                // giving 10.3.
                if (m_length <= m_maxLineLength)
                {
                    m_length += speed * Time.deltaTime;

                    SetLineScale();
                }
                break;
            case TractionType.Unpenetrate:
                {
                    float distance = m_dir.magnitude;
                    // Grows by speed times deltaTime but is clamped to the distance. For example,
                    // distance 5, length 4.8 and step 0.4 give 5. Once it has caught up, the
                    // length tracks the distance and shrinks if the targets move closer.
                    if (distance - m_length > 0)
                    {
                        m_length += speed * Time.deltaTime;
                        m_length = m_length > distance ? distance : m_length;

                        SetLineScale();
                    }
                    else
                    {
                        m_length = distance;
                        SetLineScale();
                    }
                }
                break;
        }
    }

    void SetLineScale()
    {
        if (m_tractionLine != null)
        {
            // Z scale is the length divided by 11, so a length of 22 gives a Z scale of 2.
            m_tractionLine.transform.localScale  =new Vector3(1, 1, m_length/ lengthScaleRatio);
        }
    }

    void Rotate()
    {
        transform.rotation = Quaternion.LookRotation(m_dir);
    }

    public void SetDirection(Vector3 dir)
    {
        m_dir = dir;
    }

    void Update()
    {
        if (m_fromTarget != null && m_ToTarget != null && m_type != TractionType.None)
        {
            CalculateDirection();
            // m_dir was just recomputed, so the object faces from the source toward the
            // destination before the length is updated.
            Rotate();
            CalculateLength();
        }
    }
}
