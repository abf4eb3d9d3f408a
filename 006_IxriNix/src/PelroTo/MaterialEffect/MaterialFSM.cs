/*
 * Binds a BaseMaterialFSM to an EntitySkin: the host supplies the material cache list at init and
 * the root model info that Refresh rebuilds from.
 */
using UnityEngine;

namespace PelroTo.MaterialEffect
{
    public class MaterialFSM : BaseMaterialFSM
    {
        protected EntitySkin m_host;

        public MaterialFSM(EntitySkin host, int capacity = 0) : base(MaterialFX.None, capacity)
        {
            m_host = host;
        }

        protected override bool OnInit(System.Object param)
        {
            if (null != m_host)
            {
                // Set before the base OnInit, so its zero-length Update already works on the
                // host's caches.
                m_allCaches = m_host.GetMaterialsCache();
            }
            return base.OnInit(param);
        }
        public override void Refresh()
        {
            Refresh(m_host.GetRootModelInfoCache());
        }
    }
}
