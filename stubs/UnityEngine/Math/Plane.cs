// Stand-in for UnityEngine.Plane (a plane as unit normal and signed distance from the origin).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Plane also has GetDistanceToPoint, GetSide, Raycast, ClosestPointOnPlane and Flip.
    /// This stub only stores the normal and distance.
    /// </summary>
    [Serializable]
    public struct Plane : IFormattable
    {
        Vector3 m_Normal;
        float m_Distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            m_Normal = Vector3.Normalize(inNormal);
            m_Distance = -Vector3.Dot(m_Normal, inPoint);
        }

        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }

        public override string ToString() { return ToString(null, null); }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format)) format = "F2";
            if (formatProvider == null) formatProvider = System.Globalization.CultureInfo.InvariantCulture;
            return "(normal:" + m_Normal.ToString(format, formatProvider) + ", distance:" + m_Distance.ToString(format, formatProvider) + ")";
        }
    }
}
