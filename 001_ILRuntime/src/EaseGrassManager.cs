/*
 * Keeps the set of grass chains that are currently simulating and steps each one every frame until
 * it reports sleep, then deactivates it and drops it. Pushes arrive in two ways. ApplyWind and
 * ApplyExplosiveForce hit whatever grass colliders on the ground-cover layer overlap a sphere.
 * Tagged groups, one per wind source, remember which chains were found at their last collection,
 * so a moving source can strip its velocity from chains it left and give it to chains it reached.
 * Every push first activates the chain through TryActivate, which keeps the list and the hash set
 * in step.
 */
#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0169 // never used
#pragma warning disable 0414 // never used assigned

using CalraBex;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contract the manager drives: Activate when a chain joins the active list, UpdateShake each
/// frame, and Deactivate once isSleep turns true. Velocities are keyed by tag so that
/// RemoveVelocity can drop one source's push.
/// </summary>
public abstract class EaseGrassShakeBase
{
    public bool isSleep
    {
        get;
        protected set;
    }

    public abstract void Activate();
    public abstract void Deactivate();
    public abstract void LoadVelocity(Vector3 vec, float time, int tag = -1);
    public abstract void LoadVelocityVariant(Vector3 vec, AnimationCurve dist, float time, int tag = -1);

    public abstract void UpdateShake(float dt);
    public abstract void RemoveVelocity(int tag);
}

[ExecuteInEditMode]
public class EaseGrassManager : MonoSingleton<EaseGrassManager>
{
    /// <summary>
    /// Fixed-capacity buffer with a separate count, reused across calls so that collection and set
    /// differences allocate nothing once sizes settle. Add does no bounds check, so callers must
    /// stay within b.Length.
    /// </summary>
    class RawArray<T>
    {
        public T[] b;
        public int used;

        public RawArray(int size = 32)
        {
            b = new T[size];
        }

        /// <summary>
        /// Reallocates only when the buffer is too small, and only then resets used. A buffer that
        /// is already large enough keeps its count, so callers clear it themselves.
        /// </summary>
        public void EnsureSizeClear(int s)
        {
            if (b.Length < s)
            {
                b = new T[s];
                used = 0;
            }
        }

        public void Add(T o)
        {
            b[used++] = o;
        }

        /// <summary>
        /// Keeps one slot spare: with 128 slots, adding stops once 127 entries are stored.
        /// </summary>
        public bool IsOkToAddNextOne()
        {
            return used + 1 < b.Length;
        }

        public void Swap(RawArray<T> other)
        {
            var t = other.used;
            var buf = other.b;

            other.used = used;
            other.b = b;

            used = t;
            b = buf;
        }

        public void Clear()
        {
            used = 0;
        }

        /// <summary>
        /// Appends after the current count, so callers clear first to get a copy rather than a
        /// concatenation.
        /// </summary>
        public void copyFrom(T[] t, int len)
        {
            for (int i = 0; i < len; i++)
            {
                b[used++] = t[i];
            }
        }
    }

    /// <summary>
    /// Membership of one tagged wind group. set1 holds the chains found at the last collection;
    /// set2 is scratch for set differences and is cleared after each use.
    /// </summary>
    class SceneCullingNode
    {
        public int tag;
        public RawArray<EaseGrassShakeBase> set1 = new RawArray<EaseGrassShakeBase>();
        public RawArray<EaseGrassShakeBase> set2 = new RawArray<EaseGrassShakeBase>();

        public SceneCullingNode(int t)
        {
            tag = t;
        }

        /// <summary>
        /// Writes into result every element of from that does not occur in to, keeping order and
        /// searching linearly for each element; e.g. from {A,B,C} and to {B} give {A,C}.
        /// </summary>
        void ExceptWith(EaseGrassShakeBase[] from, int fromLen, EaseGrassShakeBase[] to, int toLen, RawArray<EaseGrassShakeBase> result)
        {
            result.EnsureSizeClear(fromLen);
            var buf = from;

            for (int i = 0, c = fromLen; i < c; i++)
            {
                var refFrom = buf[i];
                bool found = false;
                for (int k = 0; k < toLen; k++)
                {
                    if (refFrom == to[k])
                    {
                        found = true;
                        break;
                    }
                }

                if (found == false)
                {
                    result.Add(refFrom);
                }
            }
        }

        /// <summary>
        /// Chains in the old set but not in the new one lose this group's velocity, and the new
        /// list then replaces set1.
        /// </summary>
        public void ReceiveNewObjects(EaseGrassShakeBase[] objs, int len)
        {
            ExceptWith(set1.b, set1.used, objs, len, set2);
            {
                var buf = set2.b;
                for (int i = 0, c = set2.used; i < c; i++)
                {
                    buf[i].RemoveVelocity(tag);
                }
            }
            set2.Clear();

            set1.EnsureSizeClear(len);
            set1.Clear();

            set1.copyFrom(objs, len);
        }

        /// <summary>
        /// Chains that left lose the velocity and chains new to the set receive it: old {A,B} and
        /// new {B,C} remove it from A, load it on C, leave B alone, and set1 becomes {B,C}.
        /// </summary>
        public void ReceiveNewObjectsWithVelocity(EaseGrassShakeBase[] objs, int len, Vector3 velocity, AnimationCurve dist, float time)
        {
            ExceptWith(set1.b, set1.used, objs, len, set2);
            {
                var buf = set2.b;
                for (int i = 0, c = set2.used ; i < c; i++)
                {
                    buf[i].RemoveVelocity(tag);
                }
            }
            set2.Clear();

            ExceptWith(objs, len, set1.b, set1.used, set2);
            {
                var buf = set2.b;
                for (int i = 0, c = set2.used; i < c; i++)
                {
                    buf[i].LoadVelocityVariant(velocity, dist, time, tag);
                }
            }
            set2.Clear();

            set1.EnsureSizeClear(len);
            set1.Clear();

            set1.copyFrom(objs, len);
        }

        /// <summary>
        /// Loads the velocity on every current member; a member still holding an active slot with
        /// this tag rejects it.
        /// </summary>
        public void LoadVelocity(Vector3 velocity, AnimationCurve dist, float time)
        {
            var buf = set1.b;
            for (int i = 0, c = set1.used; i < c; i++)
            {
                buf[i].LoadVelocityVariant(velocity, dist, time, tag);
            }
        }
    }

    public const int GROUND_COVER_LAYER = 10;
    const int MAX_TMP_EASEGRASS = 128;

    System.Random mRNG;

    static float SafeDeltaTime()
    {
        return Time.deltaTime;
    }

    HashSet<EaseGrassShakeBase> mAllNodesActiveHashed = new HashSet<EaseGrassShakeBase>();
    List<EaseGrassShakeBase> mAllNodesActive = new List<EaseGrassShakeBase>();
    Dictionary<int, SceneCullingNode> mGrouped = new Dictionary<int, SceneCullingNode>();

    /// <summary>
    /// Scratch list of the chains found by one collection; its capacity of 128 caps a group at 127
    /// members per collection.
    /// </summary>
    RawArray<EaseGrassShakeBase> mTmpBuf = new RawArray<EaseGrassShakeBase>(128);
    

    EaseGrassManager()
    {
    }

    protected override void OnInitialize()
    {

    }

    void _Update()
    {
        float dt = SafeDeltaTime();

        // Iterates backwards so that a swap-remove only moves an element already stepped this
        // frame. The last entry is swapped into slot i and the tail is removed, which keeps
        // removal O(1) at the cost of order.
        for (int i = mAllNodesActive.Count - 1; i >= 0; i--)
        {
            var node = mAllNodesActive[i];
            node.UpdateShake(dt);
            if (node.isSleep)
            {
                node.Deactivate();

                var last = mAllNodesActive.Count - 1;
                if (i != last)
                {
                    var buf = mAllNodesActive[last];
                    mAllNodesActive[last] = node;
                    mAllNodesActive[i] = buf;
                }

                mAllNodesActive.RemoveAt(last);
                mAllNodesActiveHashed.Remove(node);
            }
        }
    }

    void Update()
    {
        _Update();
    }

    public void RegisterGroup(int tag)
    {
        if (mGrouped.ContainsKey(tag) == false)
        {
            mGrouped.Add(tag, new SceneCullingNode(tag));
        }
    }

    /// <summary>
    /// The hash set gives constant-time membership so the list never holds a chain twice, and
    /// Activate runs only on first insertion.
    /// </summary>
    void TryActivate(EaseGrassShakeBase obj)
    {
        if (mAllNodesActiveHashed.Contains(obj) == false)
        {
            mAllNodesActiveHashed.Add((obj));
            mAllNodesActive.Add(obj);
            obj.Activate();
        }
    }

    Collider[] Collect(ref Vector3 pos, float radius)
    {
        // Only colliders on layer 10 count: the mask is 1 << 10 = 1024.
        var mask = (1 << EaseGrassManager.GROUND_COVER_LAYER);
        return Physics.OverlapSphere(pos, radius, mask);
    }

    public int GetRandomNumber()
    {
        if (mRNG == null)
        {
            // Seeded lazily from the frame count at the first call.
            mRNG = new System.Random(Time.frameCount);
        }

        return mRNG.Next();
    }

    public void ApplyWind(Vector3 pos, float radius, Vector3 velocity, float time)
    {
        var hits = Collect(ref pos, radius);
        for (int i = 0, c = hits.Length; i < c; i++)
        {
            Collider col = hits[i];
            var tr = col.transform.parent;

            if (tr != null)
            {
                var shakeMan = tr.gameObject.GetComponent<EaseGrassShakeManipulator>();
                if (shakeMan != null)
                {
                    // The collider must be one the manipulator registered as a chain root, because
                    // the lookup uses the dictionary indexer, which throws for unknown keys.
                    var shaker = shakeMan.TranslateToShakeBase(col);
                    TryActivate(shaker);
                    shaker.LoadVelocity(velocity, time);
                }
            }
        }
    }

    public void ApplyWind(EaseGrassShakeBase eg, Vector3 velocity, float time)
    {
        TryActivate(eg);
        eg.LoadVelocity(velocity, time);
    }

    public void ApplyExplosiveForce(Vector3 pos, float radius, float force)
    {
        var hits = Collect(ref pos, radius);
        for (int i = 0, c = hits.Length; i < c; i++)
        {
            Collider col = hits[i];
            var tr = col.transform.parent;
            if (tr != null)
            {
                var shakeMan = tr.gameObject.GetComponent<EaseGrassShakeManipulator>();
                if (shakeMan != null)
                {

                    var shaker = shakeMan.TranslateToShakeBase(col);

                    // Pushes outward from the center with magnitude force for a fixed 0.1 s.
                    // Center (0,0,0), collider at (3,0,4) and force 2 give (1.2,0,1.6); a collider
                    // exactly at the center normalizes to zero and gets no push.
                    var selfPos = col.transform.position;
                    var vel = new Vector3(selfPos.x - pos.x, selfPos.y - pos.y, selfPos.z - pos.z);
                    vel.Normalize();
                    vel.x *= force;
                    vel.y *= force;
                    vel.z *= force;

                    TryActivate(shaker);
                    shaker.LoadVelocity(vel, 0.1f);
                }

            }
        }
    }

    static EaseGrassShakeBase GetAttachedEaseGrassFrom(Collider co)
    {
        // Assumes the collider has a parent carrying an EaseGrassShakeManipulator.
        return co.transform.parent.GetComponent<EaseGrassShakeManipulator>().TranslateToShakeBase(co);
    }

    public void CullingWindGroupApplyForce(int tag, Vector3 velocity, AnimationCurve dist, float time)
    {
        SceneCullingNode node;
        if (mGrouped.TryGetValue(tag, out node))
        {
            // Acts only on the membership recorded by the last collection. Activation comes first
            // so the chains are stepped while the velocity runs.
            int count = node.set1.used;
            if (count != 0)
            {
                var buf = node.set1.b;
                for (int i = 0; i < count; i++)
                {
                    TryActivate(buf[i]);
                }

                node.LoadVelocity(velocity, dist, time);
            }
        }
    }

    public void CullingWindGroup(int tag, Vector3 pos, float radius)
    {
        SceneCullingNode node;
        if (mGrouped.TryGetValue(tag, out node))
        {
            // Clearing the shared scratch buffer before collecting keeps the results of earlier
            // calls out.
            mTmpBuf.Clear();

            var results = Collect(ref pos, radius);
            for (int i = 0, c = results.Length; i < c; i++)
            {
                var ge = GetAttachedEaseGrassFrom(results[i]);
                if (ge != null && mTmpBuf.IsOkToAddNextOne())
                {
                    mTmpBuf.Add(ge);
                }
            }

            node.ReceiveNewObjects(mTmpBuf.b, mTmpBuf.used);
        }
    }

    public void CullingWindGroupWithVelocity(int tag, Vector3 pos, float radius, Vector3 velocity, AnimationCurve dist, float time)
    {
        SceneCullingNode node;
        if (mGrouped.TryGetValue(tag, out node))
        {
            mTmpBuf.Clear();

            var results = Collect(ref pos, radius);
            for (int i = 0, c = results.Length; i < c; i++)
            {
                var ge = GetAttachedEaseGrassFrom(results[i]);
                if (ge != null && mTmpBuf.IsOkToAddNextOne())
                {
                    // Every chain found is activated, though inside ReceiveNewObjectsWithVelocity
                    // only newcomers receive the velocity.
                    TryActivate(ge);
                    mTmpBuf.Add(ge);
                }
            }

            node.ReceiveNewObjectsWithVelocity(mTmpBuf.b, mTmpBuf.used, velocity, dist, time);
        }
    }
}
