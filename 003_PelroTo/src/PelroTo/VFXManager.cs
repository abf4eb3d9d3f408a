/*
 * Tracks every live visual effect, loads effect prefabs through one shared spawn pool and returns
 * finished effects to that pool. Load and the PlayAt overloads resolve a path, picking a
 * quality-level or variant asset when one exists, and take an instance from the pool. They then
 * make sure the requested effect component is on it and register it through EnCache in an id
 * dictionary and a list. Update ticks the list and despawns effects whose state reads Finished.
 * While m_locked marks a walk over the list, new registrations go to a deferred list that the next
 * Update merges. Per-tag counters rise on registration and fall on despawn, and quality changes
 * are broadcast to subscribers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using Common;
using SolriTra;
using IxriNix.Base;
using SolriTra.Internal;
using Common.Collections.Generic;

namespace PelroTo
{
    public class VFXManager : Singleton<VFXManager>
    {
        /// <summary>
        /// Usage scopes that preloads give their pool entries (the assetUsageScopeMask argument of
        /// PreloadPrefab); AssetsPreload pins view assets, which carry the default scope.
        /// </summary>
        public static class UpdatePoolType
        {
            public const int View = (int)UserAssetUsageScopeMask.Default;
        }

        /// <summary>
        /// Subscribers receive the level before the change and the level after it, in that order.
        /// </summary>
        public delegate void NotifyVFXQualityLevelChanged(VFXQualityLevel oldVal, VFXQualityLevel newVal);

        /// <summary>
        /// Root and LODRoot match the literal folder prefixes that _FixPath writes: VFX/ for the
        /// plain path and LOD_VFX/ for reduced-quality assets.
        /// </summary>
        public const string Root = "VFX";
        public const string LODRoot = "LOD_VFX";
        public const string SecondaryRoot = "Prefab";

        /// <summary>
        /// LoadPrefab returns one of these placeholder prefabs when the requested instance is not
        /// available synchronously. It picks one by the simple name of the requested component type
        /// and falls back to Empty_VFXffect.
        /// </summary>
        public const string Empty_VFXffect = "Default/PlaceHolder/VFX/PlaceHolder_VFXffect";
        public const string Empty_VFXMissile = "Default/PlaceHolder/VFX/PlaceHolder_VFXMissile";
        public const string Empty_VFXiTweenSplicer = "Default/PlaceHolder/VFX/PlaceHolder_VFXiTweenSplicer";
        public const string Empty_VFXEffectTraction = "Default/PlaceHolder/VFX/PlaceHolder_VFXEffectTraction";

        public static Type Type_VFXMissile;
        public static Type Type_VFXiTweenSplicer;
        public static Type Type_VFXEffectTraction;

        public const int DefaultVFXPoolCullAbove = 4;

        /// <summary>
        /// Starts at DefaultVFXPoolCullAbove and is only read, through curPoolCullAbove, in this
        /// class.
        /// </summary>
        private int m_curPoolCullAbove = DefaultVFXPoolCullAbove;

        /// <summary>
        /// m_vfxContainer gives lookup by id and m_vfxList gives the order of iteration; both hold
        /// the same registered effects. m_deferredCache holds effects registered while m_locked was
        /// set, until Update merges them into the other two.
        /// </summary>
        private Common.Collections.Generic.Dictionary<uint, VFXBase> m_vfxContainer = new Common.Collections.Generic.Dictionary<uint, VFXBase> ();
        private List<VFXBase> m_vfxList = new List<VFXBase> ();
        private List<VFXBase> m_deferredCache = new List<VFXBase> ();
        /// <summary>
        /// True while a walk over m_vfxList is in progress. During that time EnCache appends to
        /// m_deferredCache instead, and Uninitialize does nothing.
        /// </summary>
        private bool m_locked = false;

        private VFXQualityLevel m_qualityLevel = VFXQualityLevel.Middle;

        private const int MaxVfxTagCount = 64;
        /// <summary>
        /// Counts live, non-placeholder effects for each vfxTag from 0 to 63. EnCache increments a
        /// counter and VFXFinished decrements it; tags outside that range are never counted.
        /// </summary>
        private int[] m_vfxTagCount = new int[MaxVfxTagCount];

        //-------------------------------
        private SpawnPool m_pool = null;
        public SpawnPool pool { get { return m_pool; } }

        /// <summary>
        /// The list is created on the first subscription and set back to null when the last handler
        /// is removed. The same handler may be added more than once, and each remove drops one
        /// copy.
        /// </summary>
        private List<NotifyVFXQualityLevelChanged> m_onNotifyVFXQualityLevelChanged = null;
        public event NotifyVFXQualityLevelChanged onNotifyVFXQualityLevelChanged {
            add
            {
                if (value != null)
                {
                    m_onNotifyVFXQualityLevelChanged = m_onNotifyVFXQualityLevelChanged ?? new List<NotifyVFXQualityLevelChanged>();
                    m_onNotifyVFXQualityLevelChanged.Add(value);
                }
            }
            remove
            {
                if (value != null && m_onNotifyVFXQualityLevelChanged != null)
                {
                    m_onNotifyVFXQualityLevelChanged.Remove(value);
                    if (m_onNotifyVFXQualityLevelChanged.Count == 0)
                    {
                        m_onNotifyVFXQualityLevelChanged = null;
                    }
                }
            }
        }

        public VFXQualityLevel qualityLevel {
            get { return m_qualityLevel; }
            set
            {
                // Assigning the current value does nothing: no broadcast and no log line.
                if (m_qualityLevel != value)
                {
                    var last = m_qualityLevel;
                    m_qualityLevel = value;
                    if (m_onNotifyVFXQualityLevelChanged != null)
                    {
                        // Listeners are copied first, so a handler may subscribe or unsubscribe
                        // during the broadcast. Each call is wrapped so that one throwing handler
                        // does not stop the rest.
                        var listeners = m_onNotifyVFXQualityLevelChanged.ToArray();
                        for (int i = 0; i < listeners.Length; i++)
                        {
                            try
                            {
                                listeners[i](last, m_qualityLevel);
                            }
                            catch (Exception ex)
                            {
                                LogFile.Instance.LogException(ex);
                            }
                        }
                    }

                    LogFile.Instance.Log("VFXQualityLevel changed: {0} -> {1}", last, m_qualityLevel);
                }
            }
        }

        public override void Initialize ()
        {
            // Every pool method below dereferences m_pool, so Initialize must run before any of
            // them.
            m_pool = MonoSingleton<GameObjectPool>.sharedInstance.GetPool(PoolName.VFX);
        }

        public int activeCount {
            get {
                // Effects still waiting in the deferred list count as active too.
                return m_deferredCache.Count + m_vfxList.Count;
            }
        }

        public int curPoolCullAbove
        {
            get { return m_curPoolCullAbove; }
        }

        public void TrimUnusedPrefabPools ()
        {
            var trimCount = m_pool.TrimUnusedPools ();
            LogFile.Instance.Log ("VFXManager.TrimUnusedPrefabPools: {0}", trimCount);
        }

        public void Sweep (bool force = false, bool includeImmortals = false)
        {
            AssetLoader.SweepPool (m_pool, force, includeImmortals);
        }

        public void ClearPoolWithAssetUsageScopeMask(int assetUsageScopeMask, bool includeImmortals)
        {
            AssetLoader.ClearPoolWithAssetUsageScopeMask(m_pool, assetUsageScopeMask, includeImmortals);
        }

        public void ClearPool(bool forceClearAll)
        {
            AssetLoader.ClearPool(m_pool, forceClearAll);
        }

        public void ClearExcludeVariant(string variant)
        {
            AssetLoader.ClearExcludeVariant(m_pool, variant);
        }

        public void ResetPoolGeneration()
        {
            AssetLoader.ResetPoolGeneration(m_pool);
        }

        public override void Uninitialize ()
        {
            // Skipped while m_locked is set, so the lists are not cleared under a loop that is
            // reading them.
            if (!m_locked) {
                if (m_pool != null) {
                    // Each effect is hidden, moved back under the pool group and despawned, which
                    // also lowers its tag count. An entry whose transform is null is only dropped
                    // by the Clear calls below and keeps its tag count.
                    for (int i = 0; i < m_deferredCache.Count; i++) {
                        var t = m_deferredCache[i].transform;
                        if (t != null) {
                            t.gameObject.SetActive(false);
                            if(t.parent != m_pool.group)
                            {
                                t.parent = m_pool.group;
                            }
                            VFXFinished (m_deferredCache[i]);
                        }
                    }
                    for (int i = 0; i < m_vfxList.Count; i++)
                    {
                        var t = m_vfxList[i].transform;
                        if (t != null)
                        {
                            t.gameObject.SetActive(false);
                            if (t.parent != m_pool.group)
                            {
                                t.parent = m_pool.group;
                            }
                            VFXFinished (m_vfxList[i]);
                        }
                    }
                }
                m_vfxContainer.Clear ();
                m_vfxList.Clear ();
                m_deferredCache.Clear ();
            }
        }

        /// <summary>
        /// Effects added while m_locked was set sit in m_deferredCache and are moved into the
        /// container and list first, so they are ticked from this frame on and Get/Contains find
        /// them in one place.
        /// </summary>
        public void Update (float deltaTime)
        {
            if (m_pool != null) {
                // first deffer to cache
                if (m_deferredCache.Count > 0) {
                    for (int i = 0; i < m_deferredCache.Count; i++) {
                        VFXBase vfx = m_deferredCache [i];
                        if (vfx != null) {
                            try {
                                m_vfxContainer.Add (vfx.id, vfx);
                                m_vfxList.Add (vfx);
                            }
                            catch (Exception e) {
                                // When the merge throws, the id is looked up again. If a different
                                // effect already owns that id, the deferred one goes back to the
                                // pool instead of being tracked. If the deferred effect is itself
                                // the registered entry, it is left as it is.
                                LogFile.Instance.LogError ("deffer to cache failed: {0}", e.ToString ());
                                VFXBase prev = null;
                                bool findPrev = m_vfxContainer.TryGetValue(vfx.id, out prev);
                                if (findPrev && prev != vfx) {
                                    var t = vfx.transform;
                                    if(t.parent != this.pool.group)
                                    {
                                        t.parent = this.pool.group;
                                    }
                                    VFXFinished (vfx);
                                }
                            }
                        }
                    }
                    m_deferredCache.Clear ();
                }

                // count is the index of the last slot still in play. A finished effect is removed
                // by copying that last slot over it and shrinking count, and the removeCount stale
                // tail slots are cut off after the loop.
                int count = m_vfxList.Count - 1;
                int removeCount = 0;


                try
                {
                    // While locked, EnCache routes new effects to m_deferredCache, so callbacks
                    // fired by Tick or VFXFinished cannot grow m_vfxList during the walk.
                    m_locked = true;
                    for (int i = 0; i <= count; i++)
                    {
                        var vfx = m_vfxList[i];
                        if (vfx != null)
                        {
                            vfx.Tick(deltaTime);
                            if (vfx.state != VFXState.Finished)
                            {
                                continue;
                            }
                        }
                        
                        // Remove
                        m_vfxContainer.Remove(vfx.id);
                        // Example: in the list A,B,C,D with B finished, count is 3 and i is 1. D
                        // is copied into slot 1, count becomes 2 and removeCount becomes 1. C is
                        // then visited at i 2, and RemoveRange(3, 1) leaves A,D,C. Because D now
                        // sits at an index already passed, it is next ticked in the following
                        // Update.
                        if (count != i)
                        {
                            m_vfxList[i] = m_vfxList[count];
                        }

                        // Reparenting before VFXFinished keeps the despawned instance under the
                        // pool group even if the effect was attached to a scene object.
                        if (vfx != null)
                        {
                            var t = vfx.transform;
                            if (t != null && t.parent != this.pool.group)
                            {
                                t.parent = this.pool.group;
                            }
                            VFXFinished(vfx);
                        }

                        count--;
                        removeCount++;
                    }

                    if (removeCount > 0)
                    {
                        m_vfxList.RemoveRange(m_vfxList.Count - removeCount, removeCount);
                        // Having more container entries than list entries means some container
                        // values compare equal to null. Their keys are gathered into a pooled
                        // buffer during the walk and removed only after it.
                        if (m_vfxContainer.Count > m_vfxList.Count)
                        {
                            using (var _l = GlobalBuffer<uint>.Get())
                            {
                                var buffer = (List<uint>)_l;
                                var it = m_vfxContainer.Begin();
                                while (it)
                                {
                                    if (it.Value == null)
                                    {
                                        buffer.Add(it.Key);
                                    }
                                    it.Next();
                                }
                                for (int i = 0, imax = buffer.Count; i < imax; ++i)
                                {
                                    m_vfxContainer.Remove(buffer[i]);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // Cleared in finally so that an exception from a Tick or a despawn does not
                    // leave later registrations stuck in the deferred list.
                    m_locked = false;
                }
            }

            if (m_pool != null) {
                // The pool gets a non-forced sweep on every call, even when nothing was removed.
                m_pool.Sweep (false, false);
            }
        }

        public void Dump ()
        {
            // Logs the hierarchy path of each listed effect that has not finished; deferred
            // effects are left out.
            LogFile.Instance.Log ("VFX dump begin...");
            if (m_vfxList.Count > 0) {
                for (int i = 0; i < m_vfxList.Count; i++) {
                    var vfx = m_vfxList [i];
                    if (vfx.state != VFXState.Finished) {
                        LogFile.Instance.Log ("\t {0}", vfx.transform.GetHierarchyPath ());
                    }
                }
            }
            LogFile.Instance.Log ("VFX dump end.");
        }

        public bool Remove (uint id)
        {
            // The id may also resolve to a deferred effect. An unknown id yields null, and so
            // false.
            return Remove (Get (id));
        }

        /// <summary>
        /// Finishes the effect and detaches it from any parent but does not despawn it; the next
        /// Update despawns it once its state reads Finished. Returns true for any non-null effect.
        /// </summary>
        public bool Remove(VFXBase vfx)
        {
            if (vfx != null)
            {
                vfx.Finish();
                if (vfx.transform != null)
                {
                    vfx.transform.parent = null;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Repeats until a pass finds no root-level effects. Each pass first runs Update(0), which
        /// merges deferred effects and despawns finished ones. It then finishes every listed effect
        /// whose transform has no parent, holding the lock so that effects created by Finish
        /// callbacks wait for the next pass. Effects passed to Remove are detached, so they are
        /// caught here as well.
        /// </summary>
        public void RemoveAllNoParentVFX()
        {
            int removeCount;
            do
            {
                Update(0);
                removeCount = 0;
                try
                {
                    m_locked = true;
                    for (int i = 0; i < m_vfxList.Count; i++)
                    {
                        var vfx = m_vfxList[i];
                        if (vfx != null && vfx.transform.parent == null)
                        {
                            try
                            {
                                removeCount++;
                                vfx.Finish();
                            }
                            catch (Exception ex)
                            {
                                // A failing Finish is logged and the pass continues. It still
                                // counts toward removeCount, so another pass follows.
                                UnityEngine.Debug.LogException(ex);
                            }
                        }
                    }
                }
                finally
                {
                    m_locked = false;
                }
            } while (removeCount != 0);

            var stringBuilder = StringUtils.newStringBuilder;
            // All tag counters are then forced to zero, and the ones that were not zero are logged
            // in a single message.
            for (int i = 0; i < m_vfxTagCount.Length; i++)
            {
                if (m_vfxTagCount[i] != 0)
                {
                    stringBuilder.AppendFormat("VFXManager: Reset tag counter[{0}] = {1}", i, m_vfxTagCount[i]).AppendLine();
                }
                m_vfxTagCount[i] = 0;
            }
            if (stringBuilder.Length > 0)
            {
                LogFile.Instance.Log(stringBuilder.ToString());
            }
        }

        /// <summary>
        /// Sets m_locked so that effects created by the predicate are deferred rather than appended
        /// to the list being scanned; the flag is restored in finally even on an early return.
        /// </summary>
        public VFXBase Find(Func<VFXBase, bool> func)
        {
            // Keeping the caller's earlier flag value matters when Find runs inside an Update
            // walk, which must stay locked. Effects still in m_deferredCache are not searched.
            bool wasLocked = m_locked;
            try
            {
                m_locked = true;
                for (int i = 0; i < m_vfxList.Count; i++)
                {
                    var vfx = m_vfxList[i];
                    if (vfx != null && func(vfx))
                    {
                        return vfx;
                    }
                }
            }
            finally
            {
                m_locked = wasLocked;
            }
            return null;
        }
        /// <summary>
        /// Like Find, it restores the earlier lock state rather than clearing it, and it does not
        /// search deferred effects. It always returns a new list, which is empty when nothing
        /// matches.
        /// </summary>
        public List<VFXBase> FindAll(Func<VFXBase, bool> func)
        {
            var list = new List<VFXBase>();
            bool wasLocked = m_locked;
            try
            {
                m_locked = true;
                for (int i = 0; i < m_vfxList.Count; i++)
                {
                    var vfx = m_vfxList[i];
                    if (vfx != null && func(vfx))
                    {
                        list.Add(vfx);
                    }
                }
            }
            finally
            {
                m_locked = wasLocked;
            }
            return list;
        }

        public VFXBase Get (uint id)
        {
            VFXBase vfx = null;
            m_vfxContainer.TryGetValue (id, out vfx);

            // Deferred effects are not in the container yet, so a miss falls back to a linear scan
            // of m_deferredCache.
            if (vfx == null) {
                if (m_deferredCache.Count > 0) {
                    for (int i = 0; i < m_deferredCache.Count; i++) {
                        if (m_deferredCache [i].id == id) {
                            vfx = m_deferredCache [i];
                            break;
                        }
                    }
                }
            }

            return vfx;
        }

        public bool Contains (uint id)
        {
            // Uses the same two-step lookup as Get: the dictionary first, then the deferred list.
            bool result = m_vfxContainer.ContainsKey (id);
            if (!result) {
                for (int i = 0; i < m_deferredCache.Count; i++) {
                    if (m_deferredCache [i].id == id) {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        public static T Require<T>(GameObject go) where T : VFXBase
        {
            // GetComponent<T> also matches a component whose type derives from T, and that
            // component is returned as it is.
            T vfx  = go.GetComponent<T>();

            if (vfx == null)
            {
                // When a specific subtype is requested, any other VFXBase components are despawned
                // and destroyed first, so the object carries only the new one. Destroy sits in
                // finally, so the component is removed even if OnDespawned throws.
                if (typeof(T) != typeof(VFXBase))
                {
                    // don't be a mixin
                    var vfxies = go.GetComponents<VFXBase>();
                    if (vfxies != null && vfxies.Length > 0)
                    {
                        Array.ForEach(vfxies, o =>
                        {
                            try
                            {
                                o.OnDespawned();
                            }
                            finally
                            {
                                UnityEngine.Object.Destroy(o);
                            }
                        });
                    }
                }

                // A newly added component is spawned and caches its components before it is
                // returned.
                vfx = go.AddComponent<T>();
                if (vfx != null)
                {
                    vfx.OnSpawned();
                    vfx.CacheComponents();
                }
            }

            return vfx;
        }

        public T RequireLoad<T>(
            string prefabPath, 
            int vfxTag, 
            bool withRootPath = true, 
            bool async = false,
            int assetUsageScopeMask = 0) where T : VFXBase
        {
            // LoadPrefab falls back to a placeholder, so go is null only if that fails too.
            // EnCache's result is not checked, so the effect is returned even when registration
            // fails.
            var go = LoadPrefab(prefabPath, withRootPath, async, typeof(T), null, assetUsageScopeMask);
            if (go != null)
            {
                T vfx = Require<T>(go.gameObject);
                if (vfx != null)
                {
                    vfx.vfxTag = vfxTag;
                    EnCache(vfx);
                    return vfx;
                }
            }
            return null;
        }

        public uint AsyncRequireLoad<T>(string prefabPath, 
            Action<T> action, 
            bool withRootPath = true,
            AssetLoadOption option = AssetLoadOption.InstantiatePrefab,
            int vfxTag = 0, 
            int assetUsageScopeMask = 0) where T : VFXBase
        {
            // The path is resolved once here. The callback receives null when the load fails, and
            // unlike LoadPrefab no placeholder is substituted.
            var fixPath = FixPath(prefabPath, withRootPath);
            uint loaderHandle;
            AssetLoader.LoadPrefabFromPoolAsync(fixPath,
                (Transform t) => 
            {
                if (t != null)
                {
                    T vfx = Require<T>(t.gameObject);
                    if (vfx != null)
                    {
                        vfx.vfxTag = vfxTag;
                        EnCache(vfx);
                    }
                    action.PCall(vfx);
                }
                else
                {
                    action.PCall<T>(null);
                }
            }, m_pool, out loaderHandle, option, AssetLoadFlag.StrongReferences, assetUsageScopeMask);
            return loaderHandle;
        }

        public VFXBase Load(string prefabPath, bool withRootPath = true, bool async = false, int vfxTag = 0, int assetUsageScopeMask = 0)
        {
            // Same as RequireLoad, with the component fixed to VFXffect.
            var go = LoadPrefab(prefabPath, withRootPath, async, typeof(VFXffect), null, assetUsageScopeMask);
            if (go != null)
            {
                var vfx = Require<VFXffect>(go.gameObject);
                if (vfx != null)
                {
                    vfx.vfxTag = vfxTag;
                    EnCache(vfx);
                    return vfx;
                }
            }
            return null;
        }

        public void PlayAtAsyncWhenReady(string prefabPath, Action doPlay, bool withPathRoot = true)
        {
            if (doPlay != null)
            {
                // The path is resolved once and then passed on with withRootPath false, so
                // AsyncRequireLoad does not resolve it a second time.
                var fixPath = FixPath(prefabPath, withPathRoot);
                if(ExistsInPoolWithFullPath(fixPath))
                {
                    doPlay.PCall();
                }
                else
                {
                    // Otherwise the prefab is loaded only to fill the pool: the effect handed back
                    // is finished at once and doPlay runs afterwards, even when the load gave
                    // null. Here doPlay is called directly, whereas the already-pooled branch uses
                    // PCall.
                    AsyncRequireLoad<VFXffect>(fixPath, (VFXffect vfx) =>
                    {
                        if (vfx != null)
                        {
                            vfx.Finish();
                        }
                        doPlay();
                    }, false, AssetLoadOption.LoadPrefabOnly, 0, 0);
                }
            }
        }

        public uint PlayAt(
            string prefabPath, Vector3 position, 
            int layer = 0, IVFXStateListener listener = null, float speedScale = 1f, 
            bool async = false, bool withPathRoot = true, float scale = 1f, int vfxTag = 0, int assetUsageScopeMask = 0)
        {
            // Turns the uniform scale into a vector, so 2 becomes (2, 2, 2), and forwards to the
            // Vector3 overload.
            return PlayAt(prefabPath, position, scale * Vector3.one, layer, listener, speedScale, async, withPathRoot, vfxTag, assetUsageScopeMask);
        }

        public uint PlayAt (
            string prefabPath, Vector3 position, Vector3 scale, 
            int layer = 0, IVFXStateListener listener = null, float speedScale = 1f, 
            bool async = false, bool withPathRoot = true, int vfxTag = 0, int assetUsageScopeMask = 0) 
        {
            // Returns 0 only when no instance or component was obtained. The id is read before
            // EnCache runs, and Play runs only if registration succeeded.
            uint id = 0;

            var go = LoadPrefab (prefabPath, withPathRoot, async, typeof (VFXffect), null, assetUsageScopeMask);
            if (go != null) {
                // SetLayerRecursively is skipped when the root already has the requested layer.
                if (go.gameObject.layer != layer) {
                    go.SetLayerRecursively (layer);
                }

                VFXffect vfx = Require<VFXffect> (go.gameObject);
                if (vfx != null) {
                    id = vfx.id;
                    vfx.vfxTag = vfxTag;
                    vfx.transform.position = position;
                    vfx.SetScaleSize (scale);
                    if (EnCache (vfx)) {
                        vfx.SetSpeedScale (speedScale);
                        vfx.Play (true);
                    }
                }
            }
            return id;
        }

        public uint PlayAt(
            string prefabPath, Transform parent, 
            int layer = 0, float scale = 1.0f, bool async = false, float speedScale = 1.0f, bool playOnce = true, 
            IVFXStateListener listener = null, bool withPathRoot = true, int vfxTag = 0, int assetUsageScopeMask = 0)
        {
            uint id = 0;

            var go = LoadPrefab (prefabPath, withPathRoot, async, typeof (VFXffect), null, assetUsageScopeMask);
            if (go != null) {
                if (go.gameObject.layer != layer) {
                    go.SetLayerRecursively (layer);
                }

                VFXffect vfx = Require<VFXffect> (go.gameObject);
                if (vfx != null) {
                    id = vfx.id;
                    vfx.vfxTag = vfxTag;
                    Transform t = vfx.transform;
                    // The instance is attached to parent and Reset is applied before scaling.
                    // playOnce is passed on to Play.
                    t.parent = parent;
                    t.Reset ();
                    vfx.SetScaleSize (scale * Vector3.one);
                    if (EnCache (vfx)) {
                        vfx.SetSpeedScale (speedScale);
                        vfx.Play (playOnce);
                    }
                }
            }

            return id;
        }

        public bool ExistsInPool(string prefabPath, bool withRootPath = true)
        {
            // Checks the pool for the resolved path, which may be a quality-level or variant path
            // rather than VFX/ plus prefabPath.
            return AssetLoader.IsInPool(FixPath(prefabPath, withRootPath), m_pool);
        }

        public bool ExistsInPoolWithFullPath(string fullPath)
        {
            return AssetLoader.IsInPool(fullPath, m_pool);
        }

        public bool ExistsInPoolWithFullPath(System.Text.StringBuilder fullPath)
        {
            using (var tempNTStr = StringHack.AllocNTString())
            {
                // The builder is turned into a temporary string from StringHack, which is released
                // when the using block ends.
                return AssetLoader.IsInPool(tempNTStr.MakeTempNTString(fullPath), m_pool);
            }
        }

        public void PreloadPrefab(string prefabPath, bool withPathRoot = true, bool async = false, 
            Action<SpawnPool, string> poolSetting = null, int assetUsageScopeMask = 0)
        {
            // An empty path is ignored. The loaded instance is despawned at once so it waits in
            // the pool; on an uncached async request, that instance is the placeholder LoadPrefab
            // returns. poolSetting is run inside LoadPrefab.
            if (!string.IsNullOrEmpty(prefabPath))
            {
                var p = LoadPrefab(prefabPath, withPathRoot, async, null, poolSetting, assetUsageScopeMask);
                if (p != null)
                {
                    m_pool.Despawn(p);
                }
            }
        }

        public void UnloadPrefab(ref Transform t)
        {
            // Moves the instance back under the pool group before despawning it; the caller's
            // reference is not cleared.
            if (t != null && m_pool != null)
            {
                if (t.parent != m_pool.group)
                {
                    t.parent = m_pool.group;
                }
                m_pool.Despawn(t);
            }
        }


        public Transform LoadPrefab(
            string prefabPath, 
            bool withPathRoot = true, 
            bool async = false, 
            Type type = null, 
            Action<SpawnPool, string> poolSetting = null, int assetUsageScopeMask = 0)
        {
            Transform p = null;
            type = type ?? typeof(VFXffect);

            string path = FixPath(prefabPath, withPathRoot);
            // Loads synchronously when async is false or the resolved path is already pooled.
            // poolSetting then receives the path, or an empty string when the load returned null.
            if (!async || AssetLoader.IsInPool(path, m_pool))
            {
                p = AssetLoader.LoadPrefabFromPool(path, m_pool, AssetLoadFlag.StrongReferences, assetUsageScopeMask);

                poolSetting.PCall(m_pool, (p != null ? path : string.Empty));
            }
            else
            {
                uint loaderHandle;
                string _path = path;
                bool _async = async;
                Action<SpawnPool, string> _poolSetting = poolSetting;
                SpawnPool _m_pool = m_pool;
                // Otherwise an async load is started. Its callback despawns the loaded instance
                // into the pool and calls poolSetting with the path, using the local copies
                // captured here.
                AssetLoader.LoadPrefabFromPoolAsync(path, 
                    (Transform o) => 
                {
                    var go = o;
                    if(_async)
                    {
                        if (go != null)
                        {
                            _m_pool.Despawn(go);
                        }
                        _poolSetting.PCall(_m_pool, _path);
                    }
                }, 
                    m_pool, out loaderHandle,
                    AssetLoadOption.AsyncLoadPrefabOnly, AssetLoadFlag.StrongReferences, assetUsageScopeMask);
            }
            // p can be null

            if (p == null)
            {
                // A failed or still-pending load returns a placeholder chosen by the type's simple
                // name. For example, an async request for a path not yet pooled with type
                // VFXMissile yields an Empty_VFXMissile instance while the real asset loads. The
                // placeholder load itself may return null.
                var path2 = Empty_VFXffect;
                if (type.Name == "VFXMissile")
                {
                    path2 = Empty_VFXMissile;
                }
                else if (type.Name == "VFXEffectTraction")
                {
                    path2 = Empty_VFXEffectTraction;
                }
                else if (type.Name == "VFXiTweenSplicer")
                {
                    path2 = Empty_VFXiTweenSplicer;
                }

                return AssetLoader.LoadPrefabFromPool(path2, m_pool, AssetLoadFlag.StrongReferences, assetUsageScopeMask);
            }

            return p;
        }

        public int GetVfxTagCount(int vfxTag)
        {
            // Tags outside 0 to 63 are never counted, so they report 0.
            if (vfxTag >= 0 && vfxTag < m_vfxTagCount.Length)
            {
                return m_vfxTagCount[vfxTag];
            }

            return 0;
        }

        public int GetAssetUsageScopeCount(int assetUsageScope)
        {
            return m_pool.GetAssetUsageScopeCount(assetUsageScope);
        }

        public Common.Collections.Generic.HashSet<int> GetAssetUsageScopeSet(int assetUsageScope)
        {
            return m_pool.GetAssetUsageScopeSet(assetUsageScope);
        }

        private void VFXFinished (VFXBase vfx)
        {
            if (vfx != null) {
                try
                {
                    // Despawn runs inside try so that the tag counter is still lowered in finally
                    // if it throws. This mirrors EnCache, which counts only non-placeholder
                    // effects with a tag in range.
                    m_pool.Despawn(vfx.transform);
                }
                finally
                {
                    if (!vfx.isPlaceholder)
                    {
                        int tag = vfx.vfxTag;
                        if (tag >= 0 && tag < m_vfxTagCount.Length)
                        {
                            m_vfxTagCount[tag]--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the asset path into stringBuffer and sets existsChecked only when an existence
        /// check passed for the returned path. The quality level is read from the singleton only
        /// when one is valid; otherwise the LOD stage is skipped.
        /// </summary>
        private static StringBuilder _FixPath(StringBuilder stringBuffer, 
            string prefabPath, bool withPathRoot, out bool existsChecked, string variant = null)
        {
            stringBuffer.Length = 0;
            if (Singleton<VFXManager>.valid)
            {
                var qualityLevel = Singleton<VFXManager>.sharedInstance.m_qualityLevel;
                // Below High quality, LOD paths are tried from the current level upward, and the
                // first one that exists wins: Low tries __lv1__ and then __lv2__, Middle tries
                // only __lv2__. Example: p = Fire/Hit at Low with no variant checks
                // LOD_VFX/Fire/Hit__lv1__, then LOD_VFX/Fire/Hit__lv2__. If neither exists, it
                // falls through to VFX/Fire/Hit.
                if (withPathRoot && qualityLevel < VFXQualityLevel.High)
                {
                    StringBuilder resultBuffer;
                    while (true)
                    {
                        resultBuffer = StringUtils.newStringBuilder;
                        if (!string.IsNullOrEmpty(variant))
                        {
                            resultBuffer.Append(variant);
                            resultBuffer.Append('/');
                        }
                        switch (qualityLevel)
                        {
                            case VFXQualityLevel.Low:
                                resultBuffer.Append("LOD_VFX/");
                                resultBuffer.Append(prefabPath);
                                resultBuffer.Append("__lv1__");
                                break;
                            case VFXQualityLevel.Middle:
                                resultBuffer.Append("LOD_VFX/");
                                resultBuffer.Append(prefabPath);
                                resultBuffer.Append("__lv2__");
                                break;
                        }
                        // A level below High that is neither Low nor Middle leaves the buffer
                        // empty and ends the search.
                        if (resultBuffer.Length <= 0)
                        {
                            break;
                        }

                        bool isNeedLoadScene = false;
                        bool exists;
                        using (var tempNtStr = StringHack.AllocNTString())
                        {
                            exists = AssetLoader.ExistsWithVariant(tempNtStr.MakeTempNTString(resultBuffer), typeof(GameObject), ref isNeedLoadScene);
                        }
                        if (exists)
                        {
                            break;
                        }
                        // Middle is the last LOD level. Clearing the buffer there makes the code
                        // below ignore the LOD attempt.
                        if (qualityLevel >= VFXQualityLevel.Middle)
                        {
                            resultBuffer.Length = 0;
                            break;
                        }
                        ++qualityLevel;
                    }

                    if (resultBuffer.Length > 0)
                    {
                        existsChecked = true;
                        StringHack.StringBuilder_Append(stringBuffer, resultBuffer);

                        return stringBuffer;
                    }
                }
            }

            // With a variant, variant/VFX/p is used if that asset exists. Otherwise the buffer is
            // cleared and the plain form is returned without a check: VFX/p, or p alone when no
            // root is wanted.
            if (withPathRoot && !string.IsNullOrEmpty(variant))
            {
                var resultBuffer = stringBuffer;
                resultBuffer.Append(variant);
                resultBuffer.Append("/VFX/");
                resultBuffer.Append(prefabPath);
                bool isNeedLoadScene = false;
                using (var tempNtStr = StringHack.AllocNTString())
                {
                    if (AssetLoader.ExistsWithVariant(tempNtStr.MakeTempNTString(resultBuffer), typeof(GameObject), ref isNeedLoadScene))
                    {
                        existsChecked = true;
                        return stringBuffer;
                    }
                }
            }

            stringBuffer.Length = 0;
            existsChecked = false;

            if (withPathRoot)
            {
                stringBuffer.Append("VFX/").Append(prefabPath);
            }
            else
            {
                stringBuffer.Append(prefabPath);
            }
            return stringBuffer;
        }

        public static StringBuilder FixPath(StringBuilder stringBuffer, string prefabPath, bool withPathRoot)
        {
            bool unused;
            // The current asset variant is tried first, and its result is kept only if an
            // existence check passed. Otherwise the path is rebuilt without the variant into the
            // same buffer.
            if (withPathRoot)
            {
                var curVariant = GlobalStatus.curAssetVariant;
                if (!string.IsNullOrEmpty(curVariant))
                {
                    bool isScene;
                    var builder = _FixPath(stringBuffer, prefabPath, withPathRoot, out isScene, curVariant);
                    if (isScene)
                    {
                        return builder;
                    }
                }
            }
            return _FixPath(stringBuffer, prefabPath, withPathRoot, out unused, null);
        }

        public static string FixPath(string prefabPath, bool withPathRoot)
        {
            var sb = StringUtils.AllocateStringBuilder();
            try
            {
                sb = FixPath(sb, prefabPath, withPathRoot);
                // Returns the caller's own string when no root is wanted or the resolved text
                // equals it, so no new string is allocated. The pooled builder is freed in finally
                // either way.
                return (!withPathRoot || StringHack.StringBuilder_Equals(sb, prefabPath)) ? prefabPath : sb.ToString();
            }
            finally
            {
                StringUtils.FreeStringBuilder(sb);
            }
        }

        private bool EnCache(VFXBase vfx)
        {
            bool result = false;
            if (!m_locked)
            {
                // When unlocked, the effect goes into both containers. If that throws, the id is
                // regenerated and the add retried, up to 10 attempts in all as maxCount counts
                // down. After that, false is returned and nothing is counted.
                int maxCount = 10;
                while (true)
                {
                    try
                    {
                        m_vfxContainer.Add(vfx.id, vfx);
                        m_vfxList.Add(vfx);
                        maxCount = 0;
                        result = true;
                    }
                    catch (Exception e)
                    {
                        LogFile.Instance.LogError("VFXffect instanceId already exists! exception: ", e.ToString());
                        maxCount--;
                        if (maxCount > 0)
                        {
                            vfx.ReGenInstId();
                            continue;
                        }
                    }
                    break;
                }
            }
            else
            {
                // When locked, the effect is parked without a duplicate check and reported as
                // registered; Update merges it and handles any id clash then.
                m_deferredCache.Add(vfx);
                result = true;
            }

            // A non-placeholder effect with a tag from 0 to 63 raises that tag's counter;
            // VFXFinished lowers it under the same conditions.
            if (result && !vfx.isPlaceholder)
            {
                int tag = vfx.vfxTag;
                if (tag >= 0 && tag < m_vfxTagCount.Length)
                {
                    m_vfxTagCount[tag]++;
                }
            }

            return result;
        }

        public void SetSkillDistortLayer(Transform trs, int layer)
        {
        }
    }
}
