namespace PelroTo
{
    using UnityEngine;

    /// <summary>
    /// Entity init info.
    /// </summary>
    public abstract class EntityInitInfo
    {
        /// <summary>
        /// The m_code.
        /// </summary>
        public ulong m_code;

        /// <summary>
        /// Placement uses x and z only; no height is stored.
        /// </summary>
        public int m_id;

        public float m_x;

        public float m_z;

        public abstract string GetResourcePath();

        public abstract string MakeName();
    }
}
