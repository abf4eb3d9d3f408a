/*
 * Runs a model's material effects as a state machine with uint state ids. It also remembers the
 * shader settings (group, technique, main, light and addon FX, tint colour) and the per-id shader
 * properties so they can be applied again later. Materials arrive as a list of BaseMaterialsCache
 * entries, each tagged with a sub-id bit mask; the setters and commit methods walk that list,
 * touch only entries whose mask overlaps the caller's mask, and hand the material edits to
 * ShaderFactory. Colour effects (ColorModAddon) live in a sorted list that Update advances each
 * tick after the base machine, dropping any that report they are done. Refresh rebuilds the cache
 * list from a ModelInfoCache, replays the stored settings and properties, then lets the current
 * MaterialState commit. Transitions are made synchronous by pumping Update(0) until no goal state
 * is pending.
 */
using UnityEngine;
using IxriNix.Base;
using IxriNix.Gfx.MatFX;
using System.Collections.Generic;
using PelroTo;
using Common;
using Common.Collections.Generic;

namespace IxriNix.ArcReactor.Gfx.MatFX
{
    /// <summary>
    /// Base of the concrete material machines, which fill m_allCaches and override Refresh(); the
    /// IMaterialFSM members are answered from the state below.
    /// </summary>
    public class BaseMaterialFSM : FSM<uint>, IMaterialFSM
    {
        /// <summary>
        /// Last value passed to each setter, kept so Refresh(ModelInfoCache) can apply it again to
        /// a rebuilt cache list; null means the setter was never called.
        /// </summary>
        protected Group? m_shaderGroup;
        protected Technique? m_shaderTechnique;
        protected MainFX? m_shaderMainFX;
        protected LightFX? m_shaderLightFX;
        protected AddonFX? m_shaderAddonFX;

        /// <summary>
        /// Passed to ShaderFactory by the Color overload of CommitPropsToShaders; SetTintColor
        /// swaps it and returns the old value.
        /// </summary>
        protected Color? m_tintColor;

        /// <summary>
        /// Counts the setters got back from ShaderFactory for their last call, reset to 0 when the
        /// setting is None; read through the GetActived* getters.
        /// </summary>
        protected int m_activedTechniqueCount = 0;
        protected int m_activedMainFXCount = 0;
        protected int m_activedLightFXCount = 0;
        protected int m_activedAddonFXCount = 0;
        /// <summary>
        /// Sub-slot mask the current addon keyword was enabled over, so the next SetAddonFX can
        /// clear the keyword on the same caches; 0 after AddonFX.None.
        /// </summary>
        protected int m_activedAddonFXMask = 0;

        #region 储存Cache
        /// <summary>
        /// Material caches this machine edits; entries may be null and each carries a subIdMask
        /// that the mask filters below test with a bitwise AND.
        /// </summary>
        protected List<BaseMaterialsCache> m_allCaches;
        #endregion
        /// <summary>
        /// Active colour effects kept in CompareTo order; stays null until the first StartColorFX
        /// and goes back to null after StopAllColorFX.
        /// </summary>
        protected List<ColorModAddon> m_colorFXs;

        /// <summary>
        /// Properties set through SetProperty, keyed by sub-slot mask in the high 32 bits and
        /// property id in the low 32 bits, so the same id under two masks keeps two entries.
        /// </summary>
        protected Common.Collections.Generic.Dictionary<long, DataTableEx.Value> m_props;

        /// <summary>
        /// Installs the base machine's id comparer, which orders state ids with their own
        /// CompareTo, and its hash, which casts an id to int; both are set once here, before any
        /// instance exists.
        /// </summary>
        static BaseMaterialFSM()
        {
            IDComparer = new IDComparerImp((l, r) => { return l.CompareTo(r); });
            IDHashCode = (id) => { return (int)id; };
        }
        public List<BaseMaterialsCache> materials { get { return m_allCaches; } }
        public List<ColorModAddon> colorFXs { get { return m_colorFXs; } }
        public int addonsCount { get { return m_colorFXs == null ? 0 : m_colorFXs.Count; } }
        /// <summary>
        /// True as soon as one non-null cache reports dirty; false on a null or empty list.
        /// </summary>
        public bool dirty
        {
            get
            {
                if ( null != m_allCaches)
                {
                    for ( int i = 0; i < m_allCaches.Count; ++i )
                    {
                        if (null != m_allCaches[i] && m_allCaches[i].dirty)
                        {
                            return true;
                        }
                    }
                }
                return false; 
            }
        }
        public BaseMaterialFSM(StateId id, int capacity = 0)
            : base(0, capacity)
        {
        }

        /// <summary>
        /// Runs one zero-time update right after the base init so the default state is entered and
        /// committed before any caller uses the machine.
        /// </summary>
        protected override bool OnInit(object param)
        {
            bool ret = base.OnInit(param);
            Update(0);
            return ret;
        }
        /// <summary>
        /// Null when there is no current state or it is not a MaterialState.
        /// </summary>
        public MaterialState GetCurrentState()
        {
            return m_currentState as MaterialState;
        }

        public bool SetDefaultStateId(StateId state)
        {
            return SetDefaultStateId((uint)state);
        }

        /// <summary>
        /// Untyped entry point for IMaterialFSM callers; any arg that is not a CtrCmd is passed on
        /// as null.
        /// </summary>
        public virtual bool TryTransTo(uint id, object arg = null)
        {
            return TryTransTo((StateId)id, arg as CtrCmd);
        }

        /// <summary>
        /// Empty here; subclasses override it to call Refresh(ModelInfoCache) with their own host.
        /// </summary>
        public virtual void Refresh()
        {

        }
        /// <summary>
        /// Returns false only when the current state refuses the id; a request for the state
        /// already current refreshes that state instead of leaving and entering it again.
        /// </summary>
        public bool TryTransTo(StateId id, CtrCmd arg = null)
        {
            // Settles any pending transition first, so IsTransAble and the same-id test see the
            // state the machine has really reached.
            while (GetGoalState() != null)
            {
                Update(0);
            }
            MaterialState target = GetCurrentState();
            // A current state must exist here, since target is used without a null check.
            if (!target.IsTransAble((uint)id))
                return false;
            bool ret = true;
            if ((uint)id == target.GetId())
            {
                //如果状态相同.交给状态罢
                target.OnRefresh(arg);
            }
            else
            {
                // TransTo only records the goal; pumping Update(0) afterwards makes the new state
                // current before this method returns.
                ret = TransTo((uint)id, arg);
                while (GetGoalState() != null)
                {
                    Update(0);
                }
            }
            return ret;
        }

        /// <summary>
        /// Reverts every cache and ends every colour effect before the base teardown, then drops
        /// the lists so later calls find nothing to touch.
        /// </summary>
        protected override void OnDestroy()
        {
            m_props = null;
            if (null != m_allCaches)
            {
                for (int i = 0; i < m_allCaches.Count; ++i)
                {
                    var m = m_allCaches[i];
                    if (null != m)
                    {
                        // Each cache is reverted inside its own try, so one throwing cache is
                        // logged and the rest are still reverted.
                        try
                        {
                            m.Revert();
                        }
                        catch (System.Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                }
                m_allCaches = null;
            }

            if (null != m_colorFXs)
            {
                for (int i = 0; i < m_colorFXs.Count; ++i) 
                {
                    // Only the last effect receives true, so the final-effect handling runs once.
                    m_colorFXs[i].End( i == m_colorFXs.Count - 1);
                }
                m_colorFXs = null;
            }
            base.OnDestroy();
        }

        /// <summary>
        /// Stops all colour effects, reverts the caches whose mask overlaps subMask, and returns
        /// subMask with the bits of reverted caches set and the bits of skipped caches cleared.
        /// </summary>
        public int Revert(int subMask = -1)
        {
            //先恢复主
            StopAllColorFX();

            var ldata = this.materials;
            // Example: subMask 0b01 with caches masked 0b01 and 0b10 reverts the first (ret stays
            // 0b01) and skips the second (ret &= ~0b10, still 0b01); with the default -1 every
            // non-null cache overlaps and ret stays -1.
            int ret = subMask;
            if (null != ldata)
            {
                for (int i = 0; i < ldata.Count; ++i)
                {
                    var cache = ldata[i];
                    if (null != cache)
                    {
                        try
                        {
                            if ((cache.subIdMask & subMask) != 0)
                            {
                                cache.Revert();
                                ret |= cache.subIdMask;
                            }
                            else
                            {
                                ret &= ~cache.subIdMask;
                            }
                        }
                        catch (System.Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Does nothing for a null root; otherwise the materials are re-read and everything this
        /// machine has set is applied to them again.
        /// </summary>
        protected void Refresh(ModelInfoCache root)
        {
            if (null != root)
            {
                // The existing list object is cleared and reused rather than replaced, so
                // FillSubsTo fills the same instance.
                m_allCaches = m_allCaches ?? new List<BaseMaterialsCache>();
                m_allCaches.Clear();
                root.FillSubsTo(ref m_allCaches);

                //1 apply
                if (m_shaderGroup != null && m_shaderGroup.HasValue)
                {
                    // Stored settings are replayed in this fixed order: group, technique, main FX,
                    // addon FX, light FX; each setter may also commit the default state.
                    SetGroup(m_shaderGroup.Value);
                }
                if (m_shaderTechnique != null && m_shaderTechnique.HasValue)
                {
                    SetTechnique(m_shaderTechnique.Value);
                }
                if (m_shaderMainFX != null && m_shaderMainFX.HasValue)
                {
                    SetMainFX(m_shaderMainFX.Value);
                }
                if (m_shaderAddonFX != null && m_shaderAddonFX.HasValue)
                {
                    // Reapplies the addon over the mask it was last enabled with; SetAddonFX first
                    // clears the stored keyword and then sets it again.
                    SetAddonFX(m_shaderAddonFX.Value, m_activedAddonFXMask);
                }
                if (m_shaderLightFX != null && m_shaderLightFX.HasValue)
                {
                    SetLightFX(m_shaderLightFX.Value);
                }

                // Each stored property is pushed again through the DataTableEx.Value overload,
                // with id and mask taken back out of the key.
                if ( null != m_props)
                {
                    var itr = m_props.Begin();
                    while (itr)
                    {
                        // Example: key 0x0000000300000005 gives slotValue 5 and slotMask 3; a key
                        // stored with mask -1 shifts back arithmetically to slotMask -1.
                        int slotValue = (int)(itr.Key & 0xFFFFFFFF);
                        int slotMask = (int)(itr.Key >> 32);
                        CommitPropsToShaders(slotValue,itr.Value,slotMask);
                        itr.Next();
                    }
                }
                // The current state commits last, so its own values are applied on top of the
                // replayed settings.
                var currState = GetCurrentState();
                if ( null != currState )
                {
                    currState.Commit();
                }
            }
        }
        /// <summary>
        /// Applies the value to the matching materials at once and records it so
        /// Refresh(ModelInfoCache) can apply it again; repeated calls with the same id and mask
        /// overwrite one stored entry.
        /// </summary>
        public void SetProperty<T>(int id, T value, int subSlotMask = -1)
        {
            CommitPropsToShaders<T>(id, value, subSlotMask);
            m_props = m_props ?? new Common.Collections.Generic.Dictionary<long, DataTableEx.Value>();
            DataTableEx.Value val = null;
            // Example: id 5 with mask -1 gives 0xFFFFFFFF00000005; the (uint) cast keeps a
            // negative id from spreading sign bits into the mask half.
            long key = (long)((long)subSlotMask << 32 | (uint)id);
            if ( !m_props.TryGetValue(key,out val))
            {
                val = new DataTableEx.Value();
                m_props.Add(key, val);
            }
            DataTableEx.Writer<T>.invoke(val, value);
        }

        /// <summary>
        /// Sums ShaderFactory's counts over non-null caches whose mask overlaps subSlotMask; a mask
        /// of 0 returns 0 without visiting any cache.
        /// </summary>
        public int SetMaterialsKeyword(int id, Ternary value, int keywordIndex, string[] keywords, int subSlotMask = -1, System.Func<Material, int, string[], int> keywordModifier = null)
        {
            int ret = 0;
            if (subSlotMask != 0)
            {
                var mats = materials;
                if (null != mats)
                {
                    for (int i = 0; i < mats.Count; ++i)
                    {
                        var mat = mats[i];
                        if (null != mat && (mat.subIdMask & subSlotMask) != 0)
                        {
                            ret += ShaderFactory.SetMaterialsKeyword(mat, id, value, keywordIndex, keywords, keywordModifier);
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Same cache walk as the other overloads, but it also forwards field mask, modify type and
        /// the current tint colour to ShaderFactory.
        /// </summary>
        public int CommitPropsToShaders(int id,Color value,ColorFieldMask mask = ColorFieldMask.All, ColorModifyType type = ColorModifyType.Replace, int subSlotMask = -1)
        {
            int ret = 0;
            var mats = materials;
            if ( null != mats)
            {
                for ( int i = 0;i<mats.Count;++i)
                {
                    var mat = mats[i];
                    if (null != mat && (mat.subIdMask & subSlotMask) != 0)
                    {
                        ret += ShaderFactory.CommitPropsToShaders(mat, id, value, mask, type, m_tintColor);
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Chosen by Refresh for replaying stored properties; returns the summed ShaderFactory
        /// count over matching caches.
        /// </summary>
        public int CommitPropsToShaders(int id, DataTableEx.Value value, int subSlotMask = -1)
        {
            int ret = 0;
            var mats = materials;
            if (null != mats)
            {
                for (int i = 0; i < mats.Count; ++i)
                {
                    var mat = mats[i];
                    if (null != mat && (mat.subIdMask & subSlotMask) != 0)
                    {
                        ret += ShaderFactory.CommitPropsToShaders(mat, id, value);
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Used by SetProperty; returns the summed ShaderFactory count over caches whose mask
        /// overlaps subSlotMask.
        /// </summary>
        public int CommitPropsToShaders<T>(int id, T value, int subSlotMask = -1)
        {
            int ret = 0;
            var mats = materials;
            if (null != mats)
            {
                for (int i = 0; i < mats.Count; ++i)
                {
                    var mat = mats[i];
                    if (null != mat && (mat.subIdMask & subSlotMask) != 0)
                    {
                        ret += ShaderFactory.CommitPropsToShaders<T>(mat, id, value);
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Linear scan; finds only effects still in the list, so effects dropped by Update or
        /// stopped no longer count.
        /// </summary>
        public bool Exists(ColorFX type)
        {
            if ( null != m_colorFXs)
            {
                for ( int i = 0;i<m_colorFXs.Count; ++i)
                {
                    if (m_colorFXs[i].type == type)
                        return true;
                }
            }
            return false;
        }
        //染色相关半成品
        public Color? SetTintColor(Color? color)
        {
            // Returns the previous tint. Setting a tint while in state 0 moves to TintFX; every
            // other case commits the current state so it picks up the new value.
            Color? ret = m_tintColor;
            m_tintColor = color;
            var curr = GetCurrentState();
            // The loop body always breaks, so it acts as a single if on a non-null current state.
            while (null != curr)
            {
                if (m_tintColor != null && m_tintColor.HasValue && curr.GetId() == 0)
                {
                    TryTransTo(StateId.TintFX);
                    break;
                }
                else
                {
                    curr.Commit();
                    break;
                }
            }
            // Runs one zero-time update, which also drives the colour effects, so the change shows
            // without waiting for the next tick.
            Update(0);
            return ret;
        }
        /// <summary>
        /// Returns the new effect's id, or 0 when a unique type is already running or the effect
        /// could not be created.
        /// </summary>
        public int StartColorFX(ColorFX type)
        {
            if (ColorModAddon.GetDetail(type).unique && Exists(type))
                return 0;
            // A pending transition is completed first so the state-0 test below reads the settled
            // state.
            FinishTransition();
            var curr = GetCurrentState();
            // The loop runs at most once: from state 0 the machine moves to TintFX before the
            // effect is added.
            while (null != curr)
            {
                if (curr.GetId() == 0)
                {
                    TryTransTo(StateId.TintFX);
                    break;
                }
                else
                {
                    break;
                }
            }
            if (null == m_colorFXs)
            {
                m_colorFXs = new List<ColorModAddon>();
            }
            var newFX = ColorModAddon.Create(type, this);
            if (null != newFX)
            {
                // Inserts before the first effect that newFX sorts below, so equal effects keep
                // start order; with existing ranks [1, 3] a rank-2 effect lands at index 1 and a
                // rank-3 effect at index 2.
                int i = 0;
                for (; i < m_colorFXs.Count; ++i)
                {
                    if (newFX.CompareTo(m_colorFXs[i]) < 0)
                        break;
                }
                m_colorFXs.Insert(i, newFX);
                // Start receives true only when this is the only effect in the list.
                newFX.Start(m_colorFXs.Count == 1);
                return newFX.id;
            }
            return 0;
        }
        /// <summary>
        /// Removes every effect of the given type and returns whether any was found.
        /// </summary>
        public bool StopColorFX(ColorFX type)
        {
            int ret = 0;
            if (null != m_colorFXs)
            {
                // The index advances only when nothing is removed, because RemoveAt shifts the
                // next effect into slot i.
                for (int i = 0; i < m_colorFXs.Count; )
                {
                    if (m_colorFXs[i].type == type)
                    {
                        // True only when the effect being ended is the last one left in the list.
                        m_colorFXs[i].End(m_colorFXs.Count == 1);
                        m_colorFXs.RemoveAt(i);
                        ret++;
                    }
                    else
                    {
                        i++;
                    }
                }
            }
            return ret > 0;
        }
        /// <summary>
        /// Removes only the first effect with this id.
        /// </summary>
        public bool StopColorFX(int id)
        {
            if (null != m_colorFXs)
            {
                for (int i = 0; i < m_colorFXs.Count; ++i)
                {
                    if (m_colorFXs[i].id == id)
                    {
                        m_colorFXs[i].End(m_colorFXs.Count == 1);
                        m_colorFXs.RemoveAt(i);
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Ends all effects, passing true to the last one, then drops the list; returns false when
        /// no list existed.
        /// </summary>
        public bool StopAllColorFX()
        {
            if (null != m_colorFXs)
            {
                int cnt = m_colorFXs.Count;
                int last = cnt - 1;
                for (int i = 0; i < cnt; ++i)
                {
                    m_colorFXs[i].End( i == last);
                }
                m_colorFXs = null;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Resets the RGB of the main colour to white, then has each effect apply itself again on
        /// that clean base.
        /// </summary>
        public bool RefreshAllColorFX()
        {
            if (null != m_colorFXs)
            {
                int cnt = m_colorFXs.Count;
                CommitPropsToShaders(ShaderFactory._Color, Color.white, ColorFieldMask.RGB, ColorModifyType.Replace);
                for (int i = 0; i < cnt; ++i)
                {
                    m_colorFXs[i].Reflush();
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Stores the group, switches the shader on all caches, and commits only while the default
        /// state is current, so a non-default state is not overwritten.
        /// </summary>
        public void SetGroup(Group group)
        {
            m_shaderGroup = group;
            _ChangeShader(ShaderFactory.ShaderGroupToName(group), ShaderFactory.ChangeShaderGroup);
            var current = GetCurrentState();
            if (null != current && current == GetDefaultState())
            {
                current.Commit();
            }
        }
        /// <summary>
        /// Stores the technique and records how many materials it reached; Technique.None records
        /// 0.
        /// </summary>
        public void SetTechnique(Technique tech)
        {
            m_shaderTechnique = tech;
            var mixed = _ChangeShaderTechnique(tech);
            // The low 16 bits of the packed result hold the changed-material count.
            var cnt = 0xFFFF & mixed;
            if (tech != Technique.None)
            {
                m_activedTechniqueCount = cnt;
            }
            else
            {
                m_activedTechniqueCount = 0;
            }
            var current = GetCurrentState();
            if (null != current && current == GetDefaultState())
            {
                current.Commit();
            }
        }
        public void SetAddonFX(AddonFX addon)
        {
            SetAddonFX(addon, -1);
        }
        /// <summary>
        /// Only the two lightmap values enable the keyword; any other non-None value leaves
        /// materials untouched and records 0, while None clears the keyword with Ternary.NA.
        /// </summary>
        public void SetMainFX(MainFX mainFX)
        {
            m_shaderMainFX = mainFX;
            int cnt = 0;
            if (mainFX != MainFX.None)
            {
                if (mainFX == MainFX.Litghtmap || mainFX == MainFX.Lightmap_Additive )
                {
                    cnt = SetMaterialsKeyword(
                        ShaderFactory._Main_FX, Ternary.Enabled, (int)mainFX
                        , ShaderFactory.ShaderKeyword_MainFX);
                }
            }
            else
            {
                cnt = SetMaterialsKeyword(ShaderFactory._Main_FX, Ternary.NA, (int)mainFX, ShaderFactory.ShaderKeyword_MainFX);
            }
            if (mainFX != MainFX.None)
            {
                m_activedMainFXCount = cnt;
            }
            else
            {
                m_activedMainFXCount = 0;
            }
            var current = GetCurrentState();
            if (null != current && current == GetDefaultState())
            {
                current.Commit();
            }
        }
        /// <summary>
        /// Only LightFX.Enabled sets the keyword and None clears it; any other value leaves
        /// materials untouched and records 0.
        /// </summary>
        public void SetLightFX(LightFX lightFX)
        {
            m_shaderLightFX = lightFX;

            int cnt = 0;
            if (lightFX != LightFX.None)
            {
                if (lightFX== LightFX.Enabled )
                {
                    cnt = SetMaterialsKeyword(
                        ShaderFactory._Light_FX, Ternary.Enabled, (int)lightFX
                        , ShaderFactory.ShaderKeyword_LightFX);
                }
            }
            else
            {
                cnt = SetMaterialsKeyword(ShaderFactory._Light_FX, Ternary.NA, (int)lightFX, ShaderFactory.ShaderKeyword_LightFX);
            }
            if (lightFX != LightFX.None)
            {
                m_activedLightFXCount = cnt;
            }
            else
            {
                m_activedLightFXCount = 0;
            }
            var current = GetCurrentState();
            if (null != current && current == GetDefaultState())
            {
                current.Commit();
            }
        }
        /// <summary>
        /// Clears the keyword of the previous addon over its old mask before applying the new one,
        /// so a changed mask does not leave the old keyword on caches outside it.
        /// </summary>
        public void SetAddonFX(AddonFX addon, int subMask)
        {
            if (m_shaderAddonFX.HasValue)
            {
                SetMaterialsKeyword(
                    ShaderFactory._Addon_FX, Ternary.NA, (int)m_shaderAddonFX.Value
                    , ShaderFactory.ShaderKeyword_AddonFX, m_activedAddonFXMask, _AddonFXKeywordModifier);
            }
            m_shaderAddonFX = addon;
                // The new mask is stored before the keyword is applied, so Refresh replays with
                // the same mask.
                m_activedAddonFXMask = subMask;
            
            int cnt = 0;
            if (addon != AddonFX.None)
            {
                //mask 是启用的mask 不是清理的mask喔。
                if (addon == AddonFX.HSV_Extra )
                {
                    cnt = SetMaterialsKeyword(
                        ShaderFactory._Addon_FX, Ternary.Enabled, (int)addon
                        , ShaderFactory.ShaderKeyword_AddonFX, subMask, _AddonFXKeywordModifier);
                }
            }
            else
            {
                cnt = SetMaterialsKeyword(ShaderFactory._Addon_FX, Ternary.NA, (int)addon, ShaderFactory.ShaderKeyword_AddonFX, subMask, _AddonFXKeywordModifier);
            }
            if (addon != AddonFX.None)
            {
                m_activedAddonFXCount = cnt;
            }
            else
            {
                m_activedAddonFXCount = 0;
                // With AddonFX.None nothing stays enabled, so the mask is reset too.
                m_activedAddonFXMask = 0;
            }
            var current = GetCurrentState();
            if (null != current && current == GetDefaultState())
            {
                current.Commit();
            }
        }

        /// <summary>
        /// Each getter returns null when its setter has never been called.
        /// </summary>
        public Group? GetGroup()
        {
            return this.m_shaderGroup;
        }
        public Technique? GetTechnique()
        {
            return this.m_shaderTechnique;
        }
        public AddonFX? GetAddonFX()
        {
            return this.m_shaderAddonFX;
        }
        public MainFX? GetMainFX()
        {
            return this.m_shaderMainFX;
        }
        public LightFX? GetLightFX()
        {
            return this.m_shaderLightFX;
        }
        public Color? GetTintColor()
        {
            return m_tintColor;
        }
        /// <summary>
        /// Count from the last SetTechnique, 0 after Technique.None.
        /// </summary>
        public int GetActivedTechniqueCount()
        {
            return m_activedTechniqueCount;
        }
        public int GetActivedMainFXCount()
        {
            return m_activedMainFXCount;
        }
        public int GetActivedLightFXCount()
        {
            return this.m_activedLightFXCount;
        }
        public int GetActivedAddonFXCount()
        {
            return this.m_activedAddonFXCount;
        }
        public int GetActivedAddonFXMask()
        {
            return this.m_activedAddonFXMask;
        }
        public void UpdateFSM(float dt)
        {
            Update(dt);
        }
        /// <summary>
        /// Hides the base Update so the colour effects advance right after the state machine on
        /// every call, including the internal Update(0) pumps.
        /// </summary>
        public new bool Update(float dt)
        {
            bool ret = base.Update(dt);
            if (null != m_colorFXs)
            {
                int cnt = m_colorFXs.Count;
                // With several effects, RGB is reset to white before they run, so their modulated
                // colours combine in list order.
                if (cnt > 1)
                {
                    CommitPropsToShaders(ShaderFactory._Color, Color.white, ColorFieldMask.RGB, ColorModifyType.Modulate);
                }
                // Effects whose Update returns false are removed from the list; cnt is reread so
                // the loop stays within the shortened list.
                for (int i = 0; i < cnt;)
                {
                    if (!m_colorFXs[i].Update(dt))
                    {
                        m_colorFXs.RemoveAt(i);
                        cnt = m_colorFXs.Count;
                    }
                    else
                    {
                        ++i;
                    }
                }
            }
            return ret;
        }

        ///ARC 相关。
        private int _ChangeShaderTechnique(Technique tech)
        {
            // Switches every renderer's materials to the technique's vertex-skinning variant and
            // returns the count packed as (materials << 16) | shaders; the two halves are always
            // equal here.
            int ret_mtrl = 0, ret_shdr = 0;

            var matGrp = materials;
            int local = (int)tech;
            //如果时mobile技术 enabled 
            Ternary skinningFlag = tech == Technique.Mobile ? Ternary.Enabled : Ternary.Disabled;
            // vsk is the entry of the skinning keyword table indexed by the technique's integer
            // value, and the same value is written to the skinning property.
            int idVertexSkinning = ShaderFactory._VertexSkinning;
            var vdef = ShaderFactory.ShaderKeyword_VertexSkinning;
            var vsk = vdef[local];
            if (null != matGrp)
            {
                for (int i = 0; i < matGrp.Count; ++i)
                {
                    var mat = matGrp[i];
                    if (null == mat) continue;
                    var matRndGrp = mat.allRenderers;
                    if (null != matRndGrp)
                    {
                        for (int j = 0; j < matRndGrp.Count; ++j)
                        {
                            var matRnd = matRndGrp[j];
                            if (null == matRnd) continue;
                            var skin = matRnd.skinnedMeshInfo;
                            // For Mobile, renderers without skinned-mesh info, or whose
                            // EnableSMesh(true) fails, are skipped entirely; other techniques
                            // switch it off where it exists.
                            if (tech == Technique.Mobile)
                            {
                                if (null == skin)
                                    continue;
                                if (!skin.EnableSMesh(true))
                                    continue;
                            }
                            else
                            {
                                if (null != skin)
                                    skin.EnableSMesh(false);
                            }
                            if (null != matRnd && matRnd.renderer != null)
                            {
                                for (int k = 0; k < matRnd.materials.Length; ++k)
                                {
                                    // Each material pair holds a source material in _1 and the
                                    // instance that gets edited in _2.
                                    var dest = matRnd.materials[k]._2;
                                    if (null != dest)
                                    {
                                        int intValue = local;
                                        if (skinningFlag == Ternary.Enabled)
                                        {
                                            ShaderFactory.EnableKeyword(dest, vsk, vdef, true);
                                        }
                                        else if (skinningFlag == Ternary.Disabled)
                                        {
                                            ShaderFactory.EnableKeyword(dest, vsk, vdef, false);
                                        }
                                        else
                                        {
                                            var src = matRnd.materials[k]._1;
                                            // is already setted , credit original source.
                                            if (src.IsKeywordEnabled(vsk))
                                            {
                                                ShaderFactory.EnableKeyword(dest, vsk, vdef, true);
                                            }
                                            else
                                            {
                                                ShaderFactory.EnableKeyword(dest, vsk, vdef, false);
                                            }
                                            intValue = src.GetInt(idVertexSkinning);
                                        }
                                        // Written after the keyword so the property value matches
                                        // it, followed by a reset of the shadow-caster tag on the
                                        // same material.
                                        dest.SetInt(idVertexSkinning, intValue);
                                        ShaderFactory.ShaderUsageInfo.ResetShadowCasterTag(dest);
                                        ret_mtrl++;
                                        ret_shdr++;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Example: 3 materials changed gives (3 << 16) | 3 = 196611, and 0xFFFF & 196611 = 3.
            return ((ret_mtrl) << 16) | (ret_shdr);
        }
        /// <summary>
        /// Uses mask -1 so every cache with a positive overlap is included.
        /// </summary>
        private int _ChangeShader(string type, System.Func<Material, string, bool> changer)
        {
            int trash = -1;
            return _ChangeShader(type, changer, ref trash);
        }
        /// <summary>
        /// Applies changer to each material of caches whose mask overlap is positive, and returns
        /// (visited &lt;&lt; 16) | changed.
        /// </summary>
        private int _ChangeShader(string type, System.Func<Material, string, bool> changer, ref int subIdMask)
        {
            int ret_mtrl = 0, ret_shdr = 0;
            var material = materials;
            int curr = subIdMask;
            if (null != material)
            {
                for (int i = 0; i < material.Count; ++i)
                {
                    var entry = material[i];
                    if (null != entry && (subIdMask & entry.subIdMask) > 0)
                    {
                        var grp = entry.allRenderers;
                        if (null != grp)
                        {
                            for (int j = 0; j < grp.Count; ++j)
                            {
                                var rndEntry = grp[j];
                                if (null != rndEntry && null != rndEntry.renderer)
                                {
                                    for (int k = 0; k < rndEntry.materials.Length; ++k)
                                    {
                                        var dest = rndEntry.materials[k]._2;
                                        if (null != dest)
                                        {
                                            ret_mtrl++;
                                            // ret_mtrl counts every non-null material visited;
                                            // ret_shdr counts only those the changer reports as
                                            // switched.
                                            if (changer(dest, type))
                                            {
                                                ret_shdr++;
                                                curr |= entry.subIdMask;
                                            }
                                            else
                                            {
                                                curr &= ~entry.subIdMask;
                                            }

                                        }
                                    }
                                }

                            }
                        }
                    }

                }
            }

            return ((ret_mtrl) << 16) | (ret_shdr);
            
        }
        /// <summary>
        /// True when at least one material accepted the new shader state, read from the low half of
        /// the packed count.
        /// </summary>
        public bool ChangeShaderState(string state, int subMask = -1)
        {
            return (0xFFFF & _ChangeShader(state, ShaderFactory.ChangeShaderState, ref subMask)) > 0;
        }

        #region 启启用的FX
        /// <summary>
        /// One delegate instance is created once and shared by every addon keyword call.
        /// </summary>
        private static System.Func<Material, int,string[], int> _AddonFXKeywordModifier = new System.Func<Material, int,string[],int>(ShaderFactory.AddonFXKeywordModifier);
        #endregion

        /// <summary>
        /// Explicit IMaterialFSM member that forwards to the base Destroy.
        /// </summary>
        void IMaterialFSM.Destroy()
        {
            this.Destroy();
        }
    }
}
