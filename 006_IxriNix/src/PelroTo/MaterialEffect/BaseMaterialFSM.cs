/*
 * Drives material effects for a model: a state machine keyed by uint whose states are MaterialFX
 * values, plus a priority-sorted list of color-modifying addons that run alongside the current
 * state. Shader group, technique, detail and committed properties are applied to each
 * BaseMaterialsCache whose sub-id mask matches. They are also remembered, so Refresh can replay
 * them onto a rebuilt cache list before the current state recommits. Each Update first advances
 * the base FSM, then updates addons and drops the ones that finish. TryTransTo pumps zero-length
 * updates until no goal state is pending, so a transition completes within the call.
 */
using System;
using Common;
using Common.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace PelroTo.MaterialEffect
{
    public class BaseMaterialFSM : Common.FSM<uint>
        , IBaseMaterialFSM
    {
        /// <summary>
        /// Last shader group, technique and detail requested; null until set, and replayed by
        /// Refresh when the caches are rebuilt.
        /// </summary>
        protected System.Nullable<ShaderGroup> m_shaderGroup;
        protected System.Nullable<ShaderTechnique> m_shaderTechnique;
        protected System.Nullable<ShaderDetail> m_shaderDetail;
        /// <summary>
        /// Number of materials whose shader switch succeeded in the last SetShaderTechnique, or 0
        /// when the technique is None.
        /// </summary>
        protected int m_activedTechniqueCount;
        /// <summary>
        /// Number of materials switched by the last SetShaderDetail; 0 for ShaderDetail.None.
        /// </summary>
        protected int m_activedDetailCount;
        /// <summary>
        /// Sub-id bits of the caches whose materials took the last detail shader, as written back
        /// by _ChangeShader; MFX_Simple reads it to limit its simple switch.
        /// </summary>
        protected int m_activedDetailMask;
        /// <summary>
        /// Material caches the effects act on; null entries are skipped by every loop here.
        /// </summary>
        protected List<BaseMaterialsCache> m_allCaches;
        /// <summary>
        /// Active addons kept sorted by priority; null until one is started and again after
        /// StopAllAddonEffects or OnDestroy.
        /// </summary>
        protected List<ColorModAddon> m_addons;
        /// <summary>
        /// Properties set through SetProperty, keyed by sub-slot mask in the high 32 bits and
        /// property id in the low 32 bits, so Refresh can commit them again.
        /// </summary>
        protected Common.Collections.Generic.Dictionary<long, Common.DataTableEx.Value> m_props;

        /// <summary>
        /// Supplies the key ordering and hash the base FSM uses for its uint state ids; the hash is
        /// the id itself.
        /// </summary>
        static BaseMaterialFSM()
        {
            BaseMaterialFSM.IDComparer = (uint l, uint r) => l.CompareTo(r);
            BaseMaterialFSM.IDHashCode = (uint id) => (int)id;
        }

        public List<BaseMaterialsCache> materials { get { return m_allCaches; } }
        public List<ColorModAddon> addons { get { return m_addons; } }
        public int addonsCount { get { return m_addons == null ? 0 : m_addons.Count; } }
        /// <summary>
        /// True when any non-null cache reports dirty; false for a missing or empty list.
        /// </summary>
        public bool dirty { get
            {
                if (null != m_allCaches)
                {
                    for (int i = 0; i < m_allCaches.Count; i++)
                    {
                        if (null != m_allCaches[i] && m_allCaches[i].dirty)
                            return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// The base machine is constructed with state id 0 and the given capacity.
        /// </summary>
        public BaseMaterialFSM(MaterialFX id, Int32 capacity = 0):base((uint)0, capacity)
        {
            
        }

        /// <summary>
        /// After base initialization, one zero-length Update lets the base FSM act on its default
        /// state at once rather than on the first real frame.
        /// </summary>
        protected override bool OnInit(System.Object param)
        {
            var ret = base.OnInit(param);
            Update(0.0f);
            return ret;
        }

        public MaterialState GetCurrentState()
        {
            // Null when no state is current or the current state is not a MaterialState.
            return this.m_currentState as MaterialState;
        }

        public bool SetDefaultStateId(MaterialFX state)
        {
            return base.SetDefaultStateId((uint)state);
        }

        /// <summary>
        /// Untyped entry point; an argument that is not a CtrCmd arrives as null.
        /// </summary>
        public virtual bool TryTransTo(UInt32 id, System.Object arg = null)
        {
            return TryTransTo((MaterialFX)id, arg as CtrCmd);
        }

        public virtual void Refresh() { }


        /// <summary>
        /// Returns false when the current state refuses the target. Requesting the state that is
        /// already current only calls its OnRefresh with the argument; timed states such as
        /// MFX_Dissolve then restart their timeline instead of transitioning.
        /// </summary>
        public bool TryTransTo(MaterialFX id, CtrCmd arg = null)
        {
            // Drain any transition still in progress with zero-length updates, so the check below
            // sees the settled state.
            while (null != this.GetGoalState())
            {
                Update(0.0f);
            }
            var state = GetCurrentState();
            if (!state.IsTransAble((UInt32)id))
                return false;
            bool ret = true;
            if ((UInt32)id == state.GetId())
            {
                state.OnRefresh(arg);
            }
            else
            {
                ret = TransTo((UInt32)id, arg);
                // Pump again so the new state is entered before returning.
                while (null != this.GetGoalState())
                {
                    Update(0.0f);
                }
            }
            return ret;
        }

        /// <summary>
        /// Each cache is reverted in its own try block, so one failure is logged without stopping
        /// the rest. Addons are ended with only the final one told it is last, which resets the
        /// tint to white.
        /// </summary>
        protected override void OnDestroy()
        {
            m_props = null;
            if (null != m_allCaches)
            {
                for (int i = 0; i < m_allCaches.Count; i++)
                {
                    var cache = m_allCaches[i];
                    if (null == cache)
                        continue;
                    try
                    {
                        cache.Revert();
                    }
                    catch (System.Exception e)
                    {
                        UnityEngine.Debug.LogException(e);
                    }
                }
                m_allCaches = null;
            }
            if (null != m_addons)
            {
                for (int i = 0; i < m_addons.Count; i++)
                {
                    m_addons[i].End(i == m_addons.Count - 1);
                }
                m_addons = null;
            }
            base.OnDestroy();
        }

        /// <summary>
        /// Ends all addons, then reverts the caches that overlap subMask. The result starts as
        /// subMask, gains the full bits of every reverted cache and loses those of every untouched
        /// one. For example, subMask 0b0011 with caches 0b0001 and 0b0100 gives 0b0011 | 0b0001,
        /// then &amp; ~0b0100, which is 0b0011.
        /// </summary>
        public int Revert(int subMask = ~0)
        {
            StopAllAddonEffects();
            List<BaseMaterialsCache> _allCaches = this.materials;
            int bitMask = subMask;
            if (null != _allCaches)
            {
                for (int i = 0; i < _allCaches.Count; i++)
                {
                    var cache = _allCaches[i];
                    if (null == cache) continue;
                    try
                    {
                        if ((cache.subIdMask & subMask) != 0)
                        {
                            cache.Revert();
                            bitMask |= cache.subIdMask;
                        }
                        else
                        {
                            bitMask &= ~cache.subIdMask;
                        }
                    }
                    catch (System.Exception e)
                    {
                        UnityEngine.Debug.LogException(e);
                    }
                }
            }
            return bitMask;
        }

        /// <summary>
        /// Rebuilds the cache list from root and replays the remembered shader group, technique,
        /// detail and properties onto it. The current state's ReCommit runs last, so its own
        /// subtype and values are applied over the replay. A null root leaves everything untouched.
        /// </summary>
        protected void Refresh(ModelInfoCache root)
        {
            if (null != root)
            {
                // The existing list is reused and cleared rather than replaced.
                m_allCaches = m_allCaches ?? new List<BaseMaterialsCache>();
                m_allCaches.Clear();
                root.FillSubsTo(ref m_allCaches);
                if (m_shaderGroup != null && m_shaderGroup.HasValue) { SetShaderGroup(m_shaderGroup.Value); }
                if (m_shaderTechnique != null && m_shaderTechnique.HasValue) { SetShaderTechnique(m_shaderTechnique.Value); }
                if (m_shaderDetail != null && m_shaderDetail.HasValue) { SetShaderDetail(m_shaderDetail.Value, m_activedDetailMask); }
                if (null != m_props)
                {
                    var itor = m_props.Begin();
                    while ((bool)itor)
                    {
                        // Unpack the key written by SetProperty: the low 32 bits are the property
                        // id and the high 32 the sub-slot mask. A mask of ~0 sits as 0xFFFFFFFF in
                        // the high half and the arithmetic shift brings it back as -1, which is ~0
                        // again.
                        int id = (int)(itor.Key & 0xffffffff),
                            slotMask = (int)(itor.Key >> 32);
                        CommitPropsToShaders(id, itor.Value, slotMask);
                        itor.Next();
                    }
                }
                var state = GetCurrentState();
                if (null != state)
                    state.ReCommit();
            }
        }

        /// <summary>
        /// Applies the value now and stores it for replay by Refresh. Setting the same id and mask
        /// again overwrites the stored value; the same id with a different mask is stored as a
        /// separate entry.
        /// </summary>
        public void SetProperty<T>(int id, T value, int subSlotMask = ~0)
        {
            this.CommitPropsToShaders<T>(id, value, subSlotMask);
            m_props = m_props ?? new Common.Collections.Generic.Dictionary<long, Common.DataTableEx.Value>();
            Common.DataTableEx.Value propValue = null;
            // For example, id 5 with mask ~0 yields 0xFFFFFFFF00000005; the cast through uint
            // keeps a negative id from filling the high half with sign bits.
            long key = ((long)subSlotMask << 32) | ((uint)id & 0xffffffff);
            if (!m_props.TryGetValue(key, out propValue))
            {
                propValue = new Common.DataTableEx.Value();
                m_props.Add(key, propValue);
            }
            Common.DataTableEx.Writer<T>.invoke(propValue, value);
        }

        /// <summary>
        /// Each overload sums ShaderFactory's per-cache results over the non-null caches whose
        /// subIdMask shares a bit with subSlotMask; the default ~0 reaches every cache with a
        /// nonzero mask.
        /// </summary>
        public int CommitPropsToShaders(int id, Color value, ColorFieldMask mask = ColorFieldMask.All, ColorModifyType type = ColorModifyType.Replace, int subSlotMask = ~0)
        {
            int ret = 0;
            var _allCaches = this.materials;
            if (null != _allCaches)
            {
                for (int i = 0; i < _allCaches.Count; i++)
                {
                    var cache = _allCaches[i];
                    if (null == cache || (cache.subIdMask & subSlotMask) == 0)
                        continue;
                    ret += ShaderFactory.CommitPropsToShaders(cache, id, value, mask, type);
                }
            }
            return ret;
        }

        /// <summary>
        /// Same cache filtering as above, for a value stored by SetProperty and replayed by
        /// Refresh.
        /// </summary>
        public int CommitPropsToShaders(int id, Common.DataTableEx.Value value, int subSlotMask = ~0)
        {
            int ret = 0;
            var _allCaches = this.materials;
            if (null != _allCaches)
            {
                for (int i = 0; i < _allCaches.Count; i++)
                {
                    var cache = _allCaches[i];
                    if (null == cache || (cache.subIdMask & subSlotMask) == 0)
                        continue;
                    ret += ShaderFactory.CommitPropsToShaders(cache, id, value);
                }
            }
            return ret;
        }

        /// <summary>
        /// Generic form; float values such as the dissolve timeline from the state classes resolve
        /// to this overload.
        /// </summary>
        public int CommitPropsToShaders<T>(int id, T value, int subSlotMask = ~0)
        {
            int ret = 0;
            var _allCaches = this.materials;
            if (null != _allCaches)
            {
                for (int i = 0; i < _allCaches.Count; i++)
                {
                    var cache = _allCaches[i];
                    if (null == cache || (cache.subIdMask & subSlotMask) == 0)
                        continue;
                    ret += ShaderFactory.CommitPropsToShaders<T>(cache, id, value);
                }
            }
            return ret;
        }

        public bool Exists(ColorModAddonType type)
        {
            if (null != m_addons)
            {
                for (int i = 0; i < m_addons.Count; i++)
                {
                    if (m_addons[i].type == type)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the new addon id, or 0 when the type is unique and already running or the
        /// factory yields null. Any pending transition is finished first, and a Simple state is
        /// moved to Normal before the addon starts.
        /// </summary>
        public int StartAddonEffect(ColorModAddonType type)
        {
            if (ColorModAddon.GetDetail(type).unique && Exists(type))
                return 0;
            this.FinishTransition();
            var state = GetCurrentState();
            if (null != state && (UInt32)state.GetId() == (UInt32)MaterialFX.Simple)
            {
                TryTransTo(MaterialFX.Normal);
            }
            m_addons = m_addons ?? (m_addons = new List<ColorModAddon>());
            var newAddon = ColorModAddon.Create(type, this);
            if (null != newAddon)
            {
                int i = 0;
                // Insert before the first addon of strictly higher priority, so equal priorities
                // keep their start order; for example, adding Blink (0) to [Poisoned (1)] gives
                // [Blink, Poisoned].
                for (; i < m_addons.Count; i++)
                {
                    if (newAddon.CompareTo(m_addons[i]) < 0)
                        break;
                }
                m_addons.Insert(i, newAddon);
                // Only a sole addon gets theFirst, which resets the tint RGB to white before it
                // starts.
                newAddon.Start(m_addons.Count == 1);
                return newAddon.id;
            }
            return 0;
        }
        /// <summary>
        /// Removes every addon of the type. The index is not advanced after a removal because the
        /// next item shifts into place. End receives true only for an addon removed while it is the
        /// last one in the list.
        /// </summary>
        public bool StopAddonEffect(ColorModAddonType type)
        {
            int cnt = 0;
            if (null != m_addons)
            {
                for (int i = 0; i < m_addons.Count;)
                {
                    if (m_addons[i].type == type)
                    {
                        m_addons[i].End(m_addons.Count == 1);
                        m_addons.RemoveAt(i);
                        cnt ++;
                    }
                    else
                        i++;
                }
            }
            return cnt > 0;
        }
        /// <summary>
        /// Removes only the first addon with that id; ids come from a counter starting at 1.
        /// </summary>
        public bool StopAddonEffect(int id)
        {
            if (null != m_addons)
            {
                for (int i = 0; i < m_addons.Count; i++)
                {
                    if (m_addons[i].id == id)
                    {
                        m_addons[i].End(m_addons.Count == 1);
                        m_addons.RemoveAt(i);
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// The list is dropped rather than cleared; StartAddonEffect creates a new one on demand.
        /// </summary>
        public bool StopAllAddonEffects()
        {
            if (null != m_addons)
            {
                int count = m_addons.Count;
                int last = count - 1;
                for (int i = 0; i < count; i++)
                {
                    var addon = m_addons[i];
                    addon.End(i == last);
                }
                m_addons = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resets the tint RGB to white once, then lets every addon reapply its effect; returns
        /// false when there is no addon list.
        /// </summary>
        public bool ReflushAllAddonEffects()
        {
            if (null != m_addons)
            {
                int count = m_addons.Count;
                CommitPropsToShaders(ShaderFactory._TintColor, Color.white, ColorFieldMask.RGB, ColorModifyType.Replace);
                for (int i = 0; i < count; i++)
                {
                    var addon = m_addons[i];
                    addon.Reflush();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when at least one material took the subtype. subMask is passed by reference, but
        /// the mask written back is discarded here.
        /// </summary>
        public bool ChangeShaderSubtype(string type,int subMask = ~0)
        {
            // The low 16 bits of _ChangeShader's result hold the success count.
            return (0xffff & _ChangeShader(type, ShaderFactory.ChangeShaderSubtype, ref subMask)) > 0;
        }
        /// <summary>
        /// The group is stored for Refresh before it is applied. Only a current state that is also
        /// the default state is asked to ReCommit.
        /// </summary>
        public void SetShaderGroup(ShaderGroup group)
        {
            m_shaderGroup = group;
            _ChangeShader(ShaderFactory.ShaderGroupToName(group), ShaderFactory.ChangeShaderGroup);
            var curState = GetCurrentState();
            if (null != curState && curState == GetDefaultState())
            {
                curState.ReCommit();
            }
        }

        public void SetShaderTechnique(ShaderTechnique tech)
        {
            m_shaderTechnique = tech;
            var total = 0xffff & _ChangeShaderTechnique(tech);
            // None records zero active materials even if the call switched some.
            if (tech == ShaderTechnique.None)
                m_activedTechniqueCount = 0;
            else
                m_activedTechniqueCount = total;
            var curState = GetCurrentState();
            if (null != curState && curState == GetDefaultState())
            {
                curState.ReCommit();
            }
        }

        public void SetShaderDetail(ShaderDetail detail)
        {
            SetShaderDetail(detail, ~0);
        }

        /// <summary>
        /// m_activedDetailMask starts as subMask and is rewritten by _ChangeShader to the bits of
        /// the caches whose materials accepted the detail shader.
        /// </summary>
        public void SetShaderDetail(ShaderDetail detail, int subMask)
        {
            m_shaderDetail = detail;
            m_activedDetailMask = subMask;
            var total = 0xffff & _ChangeShader(ShaderFactory.ShaderDetailToName(detail), ShaderFactory.ChangeShaderDetail, ref m_activedDetailMask);
            // None clears both the count and the mask, so MFX_Simple sees no detailed caches.
            if (detail == ShaderDetail.None)
            {
                m_activedDetailCount = 0;
                m_activedDetailMask = 0;
            }
            else
            {
                m_activedDetailCount = total;
            }
            var curState = GetCurrentState();
            if (null != curState && curState == GetDefaultState())
            {
                curState.ReCommit();
            }
        }
        public System.Nullable<ShaderGroup> GetShaderGroup() { return m_shaderGroup; }
        public System.Nullable<ShaderTechnique> GetShaderTechnique() { return m_shaderTechnique; }
        public System.Nullable<ShaderDetail> GetShaderDetail() { return m_shaderDetail; }
        public int GetActivedTechniqueCount() { return m_activedTechniqueCount; }
        public int GetActivedDetailCount() { return m_activedDetailCount; }
        public int GetActivedDetailMask() { return m_activedDetailMask; }

        public void UpdateFSM(float dt)
        {
            this.Update(dt);
        }

        /// <summary>
        /// Advances the base FSM, then updates addons; returns whether the base reported a
        /// transition.
        /// </summary>
        public bool Update(float dt)
        {
            bool hastrans = base.Update(dt);

            if (null != m_addons)
            {
                var count = m_addons.Count;
                // With more than one addon, the tint RGB is reset to white every frame before they
                // update.
                if (count > 1)
                {
                    CommitPropsToShaders(ShaderFactory._TintColor, Color.white, ColorFieldMask.RGB, ColorModifyType.Replace);
                }
                for (int i = 0; i < count;)
                {
                    var addon = m_addons[i];
                    // An addon whose Update returns false is taken out; count is refreshed and i
                    // stays, so the shifted item is not skipped.
                    if (!addon.Update(dt))
                    {
                        m_addons.RemoveAt(i);
                        count = m_addons.Count;
                    }
                    else
                        i++;
                }
            }
            return hastrans;
        }

        /// <summary>
        /// Returns the same packed result as _ChangeShader (total &lt;&lt; 16 | success). For
        /// SMesh, renderers that lack skinned mesh info or whose EnableSMesh(true) fails are
        /// skipped and not counted. For any other technique, SMesh is switched off on each renderer
        /// that has the info.
        /// </summary>
        private int _ChangeShaderTechnique(ShaderTechnique tech)
        {
            int total = 0;
            int success = 0;
            var _allCaches = this.materials;
            var typeStr = ShaderFactory.ShaderTechniqueToName(tech);
            if (null != _allCaches)
            {
                for (int i = 0; i < _allCaches.Count; i++)
                {
                    var cache = _allCaches[i];
                    if (null == cache)
                        continue;
                    var infos = cache.allRenderers;
                    if (null != infos)
                    {
                        for (int j = 0; j < infos.Count; j++)
                        {
                            var info = infos[j];
                            var meshinfo = null != info ? info.skinnedMeshInfo : null;
                            if (tech == ShaderTechnique.SMesh)
                            {
                                if (null == meshinfo)
                                    continue;
                                else if (!meshinfo.EnableSMesh(true))
                                    continue;
                            }
                            else
                            {
                                if (null != meshinfo)
                                    meshinfo.EnableSMesh(false);
                            }
                            if (null != info && null != info.renderer)
                            {
                                for (int k = 0; k < info.materials.Length; k++)
                                {
                                    Material mat = info.materials[k]._2;
                                    if (null == mat)
                                        continue;
                                    total++;
                                    if (ShaderFactory.ChangeShaderTech(mat, typeStr))
                                    {
                                        success++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // For example, 3 materials with 2 switched gives 0x00030002.
            return total << 16 | success;
        }
        /// <summary>
        /// Convenience form that targets all caches and discards the resulting mask.
        /// </summary>
        private int _ChangeShader(string type, System.Func<Material, string, bool> changer)
        {
            int subIdMask = ~0;
            return _ChangeShader(type, changer, ref subIdMask);
        }
        /// <summary>
        /// Applies changer to every non-null material of the caches selected by subIdMask. It
        /// writes back a mask in which each visited cache's bits are set or cleared by the result
        /// for its last material; caches that are not visited keep their bits from the input.
        /// </summary>
        private int _ChangeShader(string type, System.Func<Material, string, bool> changer, ref int subIdMask)
        {
            int total = 0;
            int success = 0;
            var _allCaches = this.materials;
            int activedMask = subIdMask;
            if (null != _allCaches)
            {
                for (int i = 0; i < _allCaches.Count; i++)
                {
                    var cache = _allCaches[i];
                    // The test is > 0, so a cache that overlaps only in the sign bit is skipped as
                    // well.
                    if (null == cache || (subIdMask & cache.subIdMask) <= 0)
                        continue;
                    var infos = cache.allRenderers;
                    if (null != infos)
                    {
                        for (int j = 0; j < infos.Count; j++)
                        {
                            var info = infos[j];
                            if (null != info && null != info.renderer)
                            {
                                for (int k = 0; k < info.materials.Length; k++)
                                {
                                    Material mat = info.materials[k]._2;
                                    if (null == mat)
                                        continue;
                                    total++;
                                    if (changer(mat, type))
                                    {
                                        success++;
                                        activedMask |= cache.subIdMask;
                                    }
                                    else
                                    {
                                        activedMask &= ~cache.subIdMask;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            subIdMask = activedMask;
            return total << 16 | success;
        }

        /// <summary>
        /// Explicit interface form that forwards to the base Destroy.
        /// </summary>
        void IBaseMaterialFSM.Destroy()
    	{
    		this.Destroy();
    	}
    }
}
