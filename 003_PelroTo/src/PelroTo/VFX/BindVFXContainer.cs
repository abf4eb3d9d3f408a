/*
 * Keeps the ids of visual effects that belong to one owner Transform and resolves them through the
 * shared VFXManager singleton, which holds the effect objects. Play and OwnId add ids, while Stop,
 * StopAll, StopAllBinded and the Separate methods remove them. Update prunes ids whose effect is
 * gone or Finished, and the query and Play methods call it first so the list stays current. A
 * bound effect is one whose transform has a parent, and separating an effect detaches it to the
 * scene root and stops tracking it. Removal swaps with the last element, so id order is not
 * preserved.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PelroTo.VFX
{
    public class BindVFXContainer
    {
        Transform m_owner = null;
        /// <summary>
        /// Setting owner directly does not stop existing effects; Bind does that.
        /// </summary>
        public Transform owner
        {
            set { m_owner = value; }
            get { return m_owner; }
        }
        public int count
        {
            get { return m_vfxIds == null ? 0 : m_vfxIds.Count; }
        }
        /// <summary>
        /// These are manager handles, not object references, so an id can outlive its effect until
        /// Update prunes it.
        /// </summary>
        List<uint> m_vfxIds = new List<uint>();

        public void Bind(Transform owner)
        {
            // Changing to a different owner, including null, stops and clears every tracked effect
            // first; rebinding the same owner keeps them.
            if(m_owner != owner)
            {
                StopAll();
            }
            m_owner = owner;
        }
        public List<uint> GetAliveList()
        {
            List<uint> list = new List<uint>();
            Update();
            VFXManager mgr = Singleton<VFXManager>.sharedInstance;
            for(int i = 0; i < m_vfxIds.Count; ++i)
            {
                VFXBase vfx = mgr.Get(m_vfxIds[i]);
                if(vfx != null && vfx.state != VFXState.Finished)
                {
                    list.Add(m_vfxIds[i]);
                }
            }
            return list;
        }
        public List<uint> GetPlayingList()
        {
            List<uint> list = new List<uint>();
            Update();
            VFXManager mgr = Singleton<VFXManager>.sharedInstance;
            for (int i = 0; i < m_vfxIds.Count; ++i)
            {
                VFXBase vfx = mgr.Get(m_vfxIds[i]);
                // Unlike GetAliveList there is no null check here; it relies on the Update call
                // above having dropped ids the manager no longer resolves.
                if (vfx.state == VFXState.Playing)
                {
                    list.Add(m_vfxIds[i]);
                }
            }
            return list;
        }
        public int Update()
        {
            if(m_vfxIds.Count > 0)
            {
                VFXManager mgr = Singleton<VFXManager>.sharedInstance;
                // Swap-removal in one pass: a dead entry is swapped with the element at last, last
                // shrinks, and i steps back so the swapped-in element is checked too. Example: in
                // [a,b,c] with b finished, b swaps with c to give [a,c,b], last becomes 1, c is
                // rechecked and kept, and RemoveRange(2,1) leaves [a,c].
                int last = m_vfxIds.Count - 1;
                int removeNum = 0;
                for (int i = 0; i <= last; i++)
                {
                    VFXBase vfx = mgr.Get(m_vfxIds[i]);
                    if(vfx == null || vfx.state == VFXState.Finished)
                    {
                        if(last != i)
                        {
                            uint temp = m_vfxIds[last];
                            m_vfxIds[last] = m_vfxIds[i];
                            m_vfxIds[i] = temp;
                        }
                        last--;
                        i--;
                        removeNum++;
                    }
                }
                if(removeNum > 0)
                {
                    // Every removed entry was moved past last, so all of them sit at the tail and
                    // one call cuts them off.
                    m_vfxIds.RemoveRange(m_vfxIds.Count - removeNum, removeNum);
                }
            }
            return m_vfxIds.Count;
        }
        /// <summary>
        /// Moves effects that hang under another hierarchy onto this container's owner. Each effect
        /// under owner is re-parented to the node in m_owner's hierarchy that has the same name as
        /// its current parent, and is then tracked here. An effect whose parent name has no match,
        /// or that is not under owner at all, is finished and detached to the root; ids of the
        /// second kind are also added to oRemains. Ids the manager cannot resolve are skipped.
        /// </summary>
        public int SetVFXIds(Transform owner, List<uint> ids, List<uint> oRemains = null)
        {
            int count = 0;
            VFXManager mgr = Singleton<VFXManager>.sharedInstance;
            for (int i = 0; i < ids.Count; ++i)
            {
                uint id = ids[i];
                VFXBase vfx = mgr.Get(id);
                if(vfx != null)
                {
                    Transform new_parent = null;
                    Transform tran = vfx.transform;
                    if(Common.UnityUtils.FindParent(tran, owner) != null)
                    {
                        string str = tran.parent ? tran.parent.name : string.Empty;
                        new_parent = Common.UnityUtils.SearchHierarchy(m_owner, str, false);
                        if(new_parent != null){
                            m_vfxIds.Add(id);
                        }else{
                            LogFile.Instance.LogWarning("vfx parent[{0}] not found on [{1}]!", str, Common.UnityUtils.GetHierarchyPath(m_owner));
                            vfx.Finish();
                        }
                    }else{
                        if(oRemains != null)
                        {
                            oRemains.Add(id);
                        }
                        LogFile.Instance.LogWarning("vfx[{0}] is not belong to the owner you specified!", vfx.id);
                        vfx.Finish();
                    }
                    if(new_parent != null){
                        tran.parent = new_parent;
                        Common.UnityUtils.Reset(tran);
                    }else{
                        tran.parent = null;
                    }
                }
            }
            return count;
        }
        /// <summary>
        /// 将所有绑定上去的vfx特效分离开
        /// </summary>
        /// <returns>复位到父节点的vfx id</returns>
        public List<uint> SeparateAllBindedVFXIds()
        {
            // Stays null when nothing is tracked, so a caller must handle a null result as well as
            // an empty list.
            List<uint> oReseted_ids = null;
            if(m_vfxIds.Count > 0)
            {
                VFXManager mgr = Singleton<VFXManager>.sharedInstance;
                List<uint> left_ids = new List<uint>();
                oReseted_ids = new List<uint>();
                for (int i = 0, imax = m_vfxIds.Count; i < imax; ++i)
                {
                    uint id = m_vfxIds[i];
                    VFXBase vfx = mgr.Get(id);
                    if(vfx != null)
                    {
                        // Parented effects are detached and dropped from tracking. Effects already
                        // at the root stay tracked, and ids the manager no longer resolves are
                        // dropped.
                        if(vfx.transform.parent != null)
                        {
                            vfx.transform.parent = null;
                            oReseted_ids.Add(id);
                        }else{
                            left_ids.Add(id);
                        }
                    }
                }
                m_vfxIds = left_ids;
                // Update also drops kept ids whose effect has Finished.
                Update();
            }
            return oReseted_ids;
        }
        /// <summary>
        /// 将绑定上去的vfx特效分离开
        /// </summary>
        /// <param name="id"></param>
        /// <returns>true，复位到父节点； false，未复位父节点</returns>
        public bool SeparateBindedVFXId(uint id)
        {
            int index = m_vfxIds.IndexOf(id);
            if(index < 0)
            {
                return false;
            }
            bool bResetParent = false;
            VFXBase vfx = Singleton<VFXManager>.sharedInstance.Get(id);
            // An id whose effect is gone is dropped but reports false. An effect with no parent
            // stays tracked and also reports false, so true means the effect was actually
            // detached.
            if(vfx == null || (vfx != null && vfx.transform.parent != null))
            {
                _RemoveAt(m_vfxIds, index);
                if(vfx != null)
                {
                    vfx.transform.parent = null;
                    bResetParent = true;
                }
            }
            return bResetParent;
        }

        public int StopAllBinded()
        {
            int stop_num = 0;
            if(m_vfxIds.Count > 0)
            {
                VFXManager mgr = Singleton<VFXManager>.sharedInstance;
                if(mgr != null)
                {
                    for(int i = 0, imax = m_vfxIds.Count; i < imax; ++i)
                    {
                        uint id = m_vfxIds[i];
                        VFXBase vfx = mgr.Get(id);
                        // Only parented effects are removed, and effects at the root stay tracked.
                        // Update afterwards prunes whatever the manager no longer resolves or
                        // reports as Finished.
                        if(vfx != null && vfx.transform.parent != null)
                        {
                            stop_num += mgr.Remove(id) ? 1 : 0;
                        }
                    }
                    Update();
                }
            }
            return stop_num;
        }

        public int StopAll()
        {
            int stop_num = 0;
            if(m_vfxIds.Count > 0)
            {
                VFXManager mgr = Singleton<VFXManager>.sharedInstance;
                if(mgr != null)
                {
                    for(int i = 0, imax = m_vfxIds.Count; i < imax; ++i)
                    {
                        stop_num += mgr.Remove(m_vfxIds[i]) ? 1 : 0;
                    }
                }
                // The list is cleared even when the manager instance is null or some removals
                // failed, so those ids are forgotten here.
                m_vfxIds.Clear();
            }
            return stop_num;
        }

        public T Play<T>(ref VFXPlayParams param, out uint vfxId) where T : VFXBase
        {
            // Pruning first stops the list from growing with ids of finished effects across
            // repeated plays.
            Update();
            T vfx = Singleton<VFXManager>.sharedInstance.RequireLoad<T>(
                param.prefabPath,
                param.vfxTag,
                param.withRootPath == VFXPathWithRoot.True,
                param.@async == VFXUseAsyncLoad.True,
                param.assetUsageScopeMask);
            // An id of 0 marks a failed load; the caller then gets a null effect and vfxId 0, and
            // nothing is tracked.
            if((vfx != null) && (vfx.id != 0))
            {
                Singleton<VFXManager>.sharedInstance.SetSkillDistortLayer(vfx.transform, LayerUtils.SkillEffect);
                // Binding needs both the bind flag and an owner: the effect is then parented to
                // param.trans if given, otherwise to the owner, at its local origin. Otherwise it
                // stays at the root and CopyTransformSRT is applied from param.trans or the owner.
                if(param.bind == VFXBindType.True && m_owner != null)
                {
                    vfx.transform.parent = param.trans ?? m_owner;
                    vfx.transform.localPosition = Vector3.zero;
                }else{
                    vfx.transform.parent = null;
                    Common.UnityUtils.CopyTransformSRT(param.trans ?? m_owner, vfx.transform);
                }
                // These lines run after either branch, so an unbound effect also ends with
                // identity rotation and unit scale, whatever CopyTransformSRT set.
                vfx.transform.localRotation = Quaternion.identity;
                vfx.transform.localScale = Vector3.one;
                vfx.OnSetupLOD();
                vfx.SetSpeedScale(param.speedScale);
                vfx.SetScaleSize(param.scaleSize * Vector3.one);
                vfx.SetParticleDensity(param.particleDensity);
                vfx.Play();
                vfxId = vfx.id;
                m_vfxIds.Add(vfx.id);
                return vfx;
            }
            vfxId = 0u;
            return default(T);
        }
        public uint Play(ref VFXPlayParams param)
        {
            Update();
            // Unlike Play<T>, this loads through Load with the tag after the path flags, and it
            // applies the direction and local position overrides from param.
            VFXBase vfx = Singleton<VFXManager>.sharedInstance.Load(
                param.prefabPath,
                param.withRootPath == VFXPathWithRoot.True,
                param.@async == VFXUseAsyncLoad.True,
                param.vfxTag,
                param.assetUsageScopeMask);
            if((vfx != null) && (vfx.id != 0))
            {
                Singleton<VFXManager>.sharedInstance.SetSkillDistortLayer(vfx.transform, LayerUtils.SkillEffect);
                if(param.bind == VFXBindType.True && m_owner != null)
                {
                    vfx.transform.parent = param.trans ?? m_owner;
                    vfx.transform.localScale = Vector3.one;
                    vfx.transform.localPosition = Vector3.zero;
                    vfx.transform.localRotation = Quaternion.identity;
                }else{
                    vfx.transform.parent = null;
                    Common.UnityUtils.CopyTransformSRT(param.trans ?? m_owner, vfx.transform);
                }
                //try get component 
                VFXffect vfxff = vfx.GetComponent<VFXffect>();
                // An effect with particle systems gets its lossy scale reset, and the requested
                // size is multiplied by the resulting local x scale. For example, scaleSize 2 with
                // a local x scale of 0.5 passes (1,1,1) to SetScaleSize.
                if (vfxff != null && vfxff.m_particleSystems != null && vfxff.m_particleSystems.Length > 0 )
                {
                    //reset transform scale to localscale
                    Common.UnityUtils.ResetLossyScale(vfx.transform);
                    vfx.SetScaleSize(param.scaleSize * vfx.transform.localScale.x * Vector3.one);
                }
                else
                {
                    vfx.SetScaleSize(param.scaleSize * Vector3.one);
                }
                
                vfx.OnSetupLOD();
                // This is set after parenting, so the world rotation replaces the identity local
                // rotation of a bound effect.
                if(param.usedirection)
                {
                    vfx.transform.rotation = Quaternion.LookRotation(param.direction);
                }

                if (param.uselocalPosition)
                {
                    // This is applied after parenting, so the position is relative to the parent
                    // when the effect is bound and in world space when it is not.
                    vfx.transform.localPosition = param.localPosition;
                }
                
                vfx.SetParticleDensity(param.particleDensity);
                vfx.SetSpeedScale(param.speedScale);
                vfx.Play();
                m_vfxIds.Add(vfx.id);
                return vfx.id;
            }
            // A result of 0 means nothing was loaded or tracked.
            return 0;
        }

        public bool HasId(uint id)
        {
            // This is a linear search over the tracked ids.
            if(m_vfxIds.IndexOf(id) < 0)
            {
                return false;
            }
            return true;
        }

        public bool OwnId(uint id, bool bind = false, Transform trans = null)
        {
            // Returns false for 0 and for an id already tracked. Otherwise it returns true even
            // when the manager has no such effect, and in that case nothing is added.
            if(id == 0)
            {
                return false;
            }
            if(m_vfxIds.IndexOf(id) >= 0)
            {
                return false;
            }
            VFXBase vfx = Singleton<VFXManager>.sharedInstance.Get(id);
            if(vfx != null)
            {
                m_vfxIds.Add(id);
                // Without bind, or with no owner, the effect is parented to m_owner, which puts it
                // at the scene root when the owner is null.
                if (bind && m_owner != null)
                    vfx.transform.parent = trans ?? m_owner;
                else 
                    vfx.transform.parent = m_owner;
                Common.UnityUtils.Reset(vfx.transform);
                Update();
            }
            return true;
        }

        public bool Stop(uint id)
        {
            if(id == 0)
            {
                return false;
            }
            int index = m_vfxIds.IndexOf(id);
            if(index < 0)
            {
                return false;
            }
            // The id leaves the list only when the manager reports it removed. If the removal
            // fails, the id stays tracked but the method still returns true.
            if(Singleton<VFXManager>.sharedInstance.Remove(id))
            {
                int last = m_vfxIds.Count - 1;
                if(last != index)
                {
                    uint temp = m_vfxIds[last];
                    m_vfxIds[last] = id;
                    m_vfxIds[index] = temp;
                }
                m_vfxIds.RemoveAt(last);
            }
            return true;
        }

        /// <summary>
        /// Removes in constant time by swapping with the last element, so the order changes:
        /// removing index 0 from [a,b,c] leaves [c,b].
        /// </summary>
        static void _RemoveAt(List<uint> list, int index)
        {
            int last = list.Count - 1;
            if (last != index)
            {
                uint temp = list[last];
                list[last] = list[index];
                list[index] = temp;
            }
            list.RemoveAt(last);
        }
    }
}
