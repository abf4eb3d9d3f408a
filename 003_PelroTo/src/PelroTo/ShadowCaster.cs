/*
 * Picks a shadow style for each model that holds this component and turns the matching renderer on
 * or off. Each caster joins a static set on awake and leaves it on finish. Changing the global
 * quality or technique walks that set through RefreshAll, while changing one caster's quality or
 * forceUseSimple refreshes only that caster. Refresh turns the stored quality into a ShadowType
 * through SelectShadowType, then enables an FS_ShadowSimple component, the shared ShadowRenderer,
 * or neither. When real time is chosen, it also marks the owner model and its nested sub-models as
 * casting shadows, which happens only once SetOwner has attached a model tree.
 */
using CalraBex;
using System.Collections.Generic;
using UnityEngine;

namespace PelroTo
{
    [ExecuteInEditMode]
    public class ShadowCaster : CachedMonoBehaviour
    {
        /// <summary>
        /// Order matters: SelectShadowType turns Better into the global value plus one, so Low,
        /// Middle and High must stay consecutive and ascending. Better and Auto only make sense per
        /// caster, because they are read relative to the global value.
        /// </summary>
        public enum ShadowQuality
        {
            None,
            Low,
            Middle,
            High,
            Better,
            Auto,
            /// <summary>The quality that gives a real-time shadow, under the scripts' name.</summary>
            Real = High,
        }

        public enum ShadowType
        {
            None,

            Simple,
            RealTime
        }

        public enum ShadowTechnique
        {
            None,

            Simple,
            Projector,
            ShadowMap
        }

        /// <summary>
        /// Holds every caster that has run OnAwake and not yet OnFinish; RefreshAll walks this set
        /// so that global changes reach each live instance.
        /// </summary>
        static Common.Collections.Generic.HashSet<ShadowCaster> _allCasters = new Common.Collections.Generic.HashSet<ShadowCaster>();

        static ShadowTechnique _shadowTechniqueType = ShadowTechnique.Projector;
        static ShadowQuality _globalQuality = ShadowQuality.Middle;

        static ShadowCaster()
        {
            RegisterCachedMonoBehaviourType(typeof(ShadowCaster));
        }

        public static ShadowQuality globalQuality
        {
            get { return _globalQuality; }
            set
            {
                // Better and Auto are defined relative to the global value, so they are ignored
                // here. The global value can therefore only be None, Low, Middle or High, which is
                // why RefreshAll and SelectShadowType never see it as Better or Auto.
                if (value == ShadowQuality.Better || value == ShadowQuality.Auto)
                    return;

                if (_globalQuality != value)
                {
                    _globalQuality = value;
                    RefreshAll();
                }
            }
        }

        public ShadowQuality quality
        {
            get { return m_shadowQuality; }
            set
            {
                // Refreshes only on a real change, so assigning the same value does not redo the
                // component and renderer work.
                if (m_shadowQuality != value)
                {
                    m_shadowQuality = value;
                    Refresh();
                }
            }
        }

        public ShadowType type
        {
            get { return m_shadowType; }
        }

        public bool forceUseSimple
        {
            get { return m_forceUseSimple; }
            set
            {
                if (m_forceUseSimple != value)
                {
                    m_forceUseSimple = value;
                    Refresh();
                }
            }
        }

        public static ShadowTechnique technique
        {
            get { return _shadowTechniqueType; }
            set
            {
                if (_shadowTechniqueType != value)
                {
                    _shadowTechniqueType = value;
                    RefreshAll();
                }
            }
        }

        /// <summary>
        /// The layer mask, girth and hover height setters write straight into an existing
        /// FS_ShadowSimple; with no component yet, the value is only stored.
        /// </summary>
        public LayerMask fsLayerMask
        {
            get { return m_fsLayerMask; }
            set
            {
                m_fsLayerMask = value;
                if (m_simple != null)
                {
                    m_simple.layerMask = m_fsLayerMask;
                }
            }
        }

        public float fsGirth
        {
            get { return m_fsGirth; }
            set
            {
                m_fsGirth = value;
                if (m_simple != null)
                {
                    m_simple.girth = m_fsGirth;
                }
            }
        }

        /// <summary>
        /// _ActiveSimpleShadow copies the layer mask and girth into a new component but not this
        /// value, so only this setter applies it.
        /// </summary>
        public float fsHoverHeight
        {
            get { return m_fsHoverHeight; }
            set
            {
                m_fsHoverHeight = value;
                if (m_simple != null)
                {
                    m_simple.shadowHoverHeight = m_fsHoverHeight;
                }
            }
        }

        LayerMask m_fsLayerMask = (LayerMask)0;
        float m_fsGirth = 0.75f;
        float m_fsHoverHeight = 0.015f;
        ShadowQuality m_shadowQuality = ShadowQuality.Low;

        ModelInfoCache m_owner;
        List<ModelInfoCache> m_allSubModels;

        FS_ShadowSimple m_simple;

        /// <summary>
        /// Holds the type chosen by SelectShadowType before forceUseSimple is applied; RefreshAll
        /// and the castShadows step read this raw value.
        /// </summary>
        ShadowType m_shadowType;
        bool m_forceUseSimple = false;

        /// <summary>
        /// Disabling keeps both the component and the cached reference, so enabling again reuses
        /// the same FS_ShadowSimple; RequireComponent runs only while m_simple is null.
        /// </summary>
        static void _ActiveSimpleShadow(bool enable, ShadowCaster c)
        {
            if (c != null)
            {
                if (enable)
                {
                    c.m_simple = c.m_simple ?? RequireComponent<FS_ShadowSimple>(c.gameObject);
                    if (c.m_simple != null)
                    {
                        c.m_simple.enabled = true;
                        c.m_simple.layerMask = c.m_fsLayerMask;
                        c.m_simple.girth = c.m_fsGirth;
                    }
                }
                else
                {
                    if (c.m_simple != null)
                    {
                        c.m_simple.enabled = false;
                    }
                }
            }
        }

        public static void RefreshAll()
        {
            // Becomes true when any caster is effectively real time, meaning it selected RealTime
            // and is not forced simple. Each caster is refreshed first, so the check sees current
            // types.
            bool anyRealTime = false;
            _allCasters.ForEach((ShadowCaster cs) =>
            {
                cs.Refresh();
                if (cs.m_shadowType == ShadowType.RealTime && !cs.m_forceUseSimple)
                {
                    anyRealTime = true;
                }
            });

            ShadowRenderer sr = ShadowRenderer.sharedInstance;
            if (sr != null)
            {
                // Global None changes nothing on the renderer. Only Low switches it off, and only
                // when no caster still uses real-time shadows.
                switch (globalQuality)
                {
                    // Middle and High switch the renderer on and set resolution and blur, calling
                    // SetShadowResolution only when the current value differs.
                    case ShadowQuality.Middle:
                        {
                            if (!sr.enabled)
                            {
                                sr.enabled = true;
                            }
                            if (sr.GetShadowResolution() != 1024)
                            {
                                sr.SetShadowResolution(1024);
                            }
                            sr.m_blur = false;
                        }
                        break;
                    case ShadowQuality.High:
                        {
                            if (!sr.enabled)
                            {
                                sr.enabled = true;
                            }
                            if (sr.GetShadowResolution() != 2048)
                            {
                                sr.SetShadowResolution(2048);
                            }
                            sr.m_blur = true;
                        }
                        break;
                    case ShadowQuality.Low:
                        {
                            if (sr.enabled && !anyRealTime)
                            {
                                sr.enabled = false;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        static ShadowType SelectShadowType(ShadowQuality quality)
        {
            if (_shadowTechniqueType == ShadowTechnique.None)
                return ShadowType.None;

            // Better means one step above the global quality, capped at High. For example, a
            // global Low gives Middle, Middle gives High, High stays High, and a global None gives
            // Low.
            if (quality == ShadowQuality.Better)
            {
                if (globalQuality < ShadowQuality.High)
                {
                    quality = globalQuality + 1;
                }
                else
                {
                    quality = globalQuality;
                }
            }
            else if (quality == ShadowQuality.Auto)
            {
                quality = globalQuality;
            }

            switch (quality)
            {
                case ShadowQuality.Low:
                case ShadowQuality.Middle:
                    return ShadowType.Simple;

                // High becomes real time only when the shared renderer exists, reports support,
                // and the technique is Projector or ShadowMap; a Simple technique or a missing
                // renderer falls back to Simple.
                case ShadowQuality.High:
                    {
                        ShadowRenderer sr = ShadowRenderer.sharedInstance;
                        if (sr != null && sr.isSupported)
                        {
                            if (_shadowTechniqueType == ShadowTechnique.Simple)
                            {
                                return ShadowType.Simple;
                            }
                            else
                            {
                                return ShadowType.RealTime;
                            }
                        }
                        else
                        {
                            return ShadowType.Simple;
                        }
                    }

                // None ends up here and yields no shadow.
                default:
                    return ShadowType.None;
            }
        }

        protected void Refresh()
        {
            m_shadowType = SelectShadowType(m_shadowQuality);
            ShadowType st = m_shadowType;
            // Forcing only downgrades to Simple; a caster that resolves to None stays None.
            if (m_forceUseSimple && st != ShadowType.None)
            {
                st = ShadowType.Simple;
            }
            switch (st)
            {
                case ShadowType.Simple:
                    {
                        _ActiveSimpleShadow(true, this);
                        // Whenever a caster goes simple, the FS_ShadowManager instance is switched
                        // off if it is on.
                        FS_ShadowManager mgr = FS_ShadowManager.Manager();
                        if (mgr != null && mgr.enabled)
                        {
                            mgr.enabled = false;
                        }
                    }
                    break;
                case ShadowType.RealTime:
                    {
                        _ActiveSimpleShadow(false, this);

                        ShadowRenderer sr = ShadowRenderer.sharedInstance;
                        if (sr != null && sr.isSupported)
                        {
                            if (!sr.enabled)
                            {
                                sr.enabled = true;
                            }
                        }

                        // This branch is reached only when SelectShadowType has just found the
                        // shared renderer present and supported. The Projector technique passes
                        // true to SetMode and ShadowMap passes false.
                        if (sr.enabled)
                        {
                            if (_shadowTechniqueType == ShadowTechnique.Projector)
                            {
                                sr.SetMode(true);
                            }
                            else if (_shadowTechniqueType == ShadowTechnique.ShadowMap)
                            {
                                sr.SetMode(false);
                            }
                        }
                    }
                    break;
                case ShadowType.None:
                    {
                        _ActiveSimpleShadow(false, this);
                    }
                    break;
            }

            if (m_owner != null)
            {
                // castShadows follows m_shadowType rather than st, so a forced-simple caster whose
                // quality resolves to real time still marks its models as casting.
                bool b = (m_shadowType == ShadowType.RealTime);
                m_owner.castShadows = b;
                if (m_allSubModels != null)
                {
                    for (int i = 0; i < m_allSubModels.Count; ++i)
                    {
                        m_allSubModels[i].castShadows = b;
                    }
                }
            }
        }

        protected override void OnAwake()
        {
            // The caster registers before its first Refresh, so later global changes through
            // RefreshAll include it.
            _allCasters.Add(this);
            Refresh();
        }

        public void OnApplicationQuit()
        {
            // Drops the reference without destroying the component, so if OnFinish runs later it
            // skips disabling and destroying it.
            m_simple = null;
        }

        protected override void OnFinish()
        {
            m_owner = null;

            // After removal, RefreshAll no longer touches this caster.
            _allCasters.Remove(this);

            if (m_simple != null)
            {
                m_simple.enabled = false;
                Destroy(m_simple);
                m_simple = null;
            }
        }

        public void OnSpawned()
        {
            // A reused instance forgets its previous owner, and castShadows stays untouched until
            // SetOwner attaches a model again.
            m_owner = null;
        }

        public void OnDespawned()
        {
            m_owner = null;
        }

        public void SetOwner(ModelInfoCache owner, ShadowQuality quality, bool forceUseSimple)
        {
            // ReflashSubModels always calls Refresh, so the new model tree gets castShadows even
            // when quality and forceUseSimple are unchanged and the second call does nothing.
            m_owner = owner;
            ReflashSubModels(m_owner);
            Refresh(quality, forceUseSimple);
        }

        /// <summary>
        /// Depth-first walk: a node with a ModelInfoCache is added, then every child of each
        /// non-null sub-slot is visited. A node without one ends its branch. The list is created on
        /// the first hit and passed by ref so all levels share it.
        /// </summary>
        static void CollectSubModels(Transform node, ref List<ModelInfoCache> tank)
        {
            ModelInfoCache mic = GetComponent<ModelInfoCache>(node);
            if (mic != null)
            {
                tank = tank ?? new List<ModelInfoCache>();
                tank.Add(mic);

                Transform[] subSlots = mic.m_subSlots;
                if (subSlots != null)
                {
                    for (int i = 0; i < subSlots.Length; ++i)
                    {
                        Transform slot = subSlots[i];
                        if (slot != null)
                        {
                            for (int j = 0, jcnt = slot.childCount; j < jcnt; ++j)
                            {
                                CollectSubModels(slot.GetChild(j), ref tank);
                            }
                        }
                    }
                }
            }
        }

        public void ReflashSubModels(ModelInfoCache owner)
        {
            m_owner = owner;
            // The list is cleared but kept for reuse. The owner itself is never added, only models
            // found below its sub-slots; a null owner leaves the list empty.
            if (m_allSubModels != null)
            {
                m_allSubModels.Clear();
            }
            if (owner != null)
            {
                Transform[] subSlots = owner.m_subSlots;
                if (subSlots != null)
                {
                    for (int i = 0, icnt = subSlots.Length; i < icnt; ++i)
                    {
                        Transform slot = subSlots[i];
                        if (slot != null)
                        {
                            for (int j = 0, jcnt = slot.childCount; j < jcnt; ++j)
                            {
                                var child = slot.GetChild(j);
                                CollectSubModels(child, ref m_allSubModels);
                            }
                        }
                    }
                }
            }

            // With a null owner, this Refresh still picks the shadow type but skips the
            // castShadows step.
            Refresh();
        }

        protected void Refresh(ShadowQuality quality, bool forceUseSimple)
        {
            // Refreshes only when quality or forcing actually changes; both are stored before
            // Refresh reads them.
            if (m_shadowQuality != quality || m_forceUseSimple != forceUseSimple)
            {
                m_shadowQuality = quality;
                m_forceUseSimple = forceUseSimple;
                Refresh();
            }
        }
    }
}
