using System;

/// <summary>
/// Small value helpers that complement MathLib.
/// </summary>
public static class MathEx
{
    /// <summary>
    /// Moves a value towards a destination at a constant speed (units per second); Update never
    /// overshoots the destination.
    /// </summary>
    public class Interpolator_Linear
    {
        float m_cur;
        float m_dest;
        float m_speed = 1f;

        public void Set(float value)
        {
            m_cur = value;
            m_dest = value;
        }

        public void SetCur(float value) { m_cur = value; }

        public void SetDest(float value) { m_dest = value; }

        public void SetSpeed(float speed) { m_speed = speed; }

        public float Get() { return m_cur; }

        public float GetDest() { return m_dest; }

        public float GetSpeed() { return m_speed; }

        public bool IsDone() { return m_cur == m_dest; }

        public float Update(float deltaTime)
        {
            float step = m_speed * deltaTime;
            if (m_cur < m_dest)
            {
                m_cur = Math.Min(m_cur + step, m_dest);
            }
            else if (m_cur > m_dest)
            {
                m_cur = Math.Max(m_cur - step, m_dest);
            }
            return m_cur;
        }
    }
}
