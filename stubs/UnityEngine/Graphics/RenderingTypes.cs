// Stand-in for UnityEngine.Rendering types: SphericalHarmonicsL2 (27 coefficients).
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Once any coefficient is set, copies of this struct share one array, so writing through one
    /// copy changes the others; Unity's SphericalHarmonicsL2 holds its 27 floats as fields, so its
    /// copies are independent.
    /// </summary>
    public struct SphericalHarmonicsL2
    {
        float[] m_c;

        public float this[int rgb, int coefficient]
        {
            get { return m_c == null ? 0f : m_c[rgb * 9 + coefficient]; }
            set { if (m_c == null) m_c = new float[27]; m_c[rgb * 9 + coefficient] = value; }
        }
    }
}
