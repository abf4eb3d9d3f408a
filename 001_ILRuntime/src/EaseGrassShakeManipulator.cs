/*
 * Simulates grass blades as chains of bone transforms that sway under applied velocities and
 * spring back to rest. At Start, each direct child becomes the root of a chain followed down its
 * first children, and the root's sphere collider is mapped to that chain so that collisions and
 * overlap queries can find it. Pushes arrive as velocity slots on a chain, either from
 * populateCollisionTo or from the manager. The manager then calls UpdateShake each frame, which
 * integrates positions, restores bone lengths and writes transforms. Once the chain is still, it
 * snaps back to rest and reports sleep.
 */
using System.Collections.Generic;
using CalraBex;
using UnityEngine;

[ExecuteInEditMode]
public class EaseGrassShakeManipulator : MonoBehaviour
{
    /// <summary>
    /// Square-wave timer: iset flips each time accumulated time reaches targetTime, and the excess
    /// carries over. With targetTime 0.3 and ticks of 0.2, iset is true, then false at 0.4 (dt
    /// 0.1), then true again at 0.6; one tick flips it at most once.
    /// </summary>
    class PeriodLogic
    {
        public float targetTime;
        public float dt;
        public bool iset = true;

        public PeriodLogic(float time)
        {
            targetTime = time;
            reset();
        }

        public void reset()
        {
            dt = 0.0f;
            iset = true;
        }

        public void resetWithTiem(float time)
        {
            targetTime = time;
            reset();
        }

        public void tick(float d)
        {
            dt += d;
            if (dt >= targetTime)
            {
                dt -= targetTime;
                iset = !iset;
            }
        }
    }

    /// <summary>
    /// One applied velocity: vel, optionally scaled over normalized time by the curve dist, lasts
    /// time seconds, with oscillatedVel as the extra pulse added in on half-periods. A tag of -1
    /// marks an untagged push.
    /// </summary>
    class DragVelAndTime
    {
        public Vector3 vel = Vector3.zero;
        public Vector3 oscillatedVel = Vector3.zero;
        public AnimationCurve dist;
        public float time;
        public float timeAccum;

        public int tag = -1;
        public bool isUsed;
    }

    /// <summary>
    /// Simulation state for one bone: its rest position, current and previous positions for
    /// position-based integration, and its rest length and direction from the parent.
    /// </summary>
    class BoneData
    {
        public Vector3 defaultPos = Vector3.zero;
        public Vector3 pos = Vector3.zero;
        public Vector3 lastPos = Vector3.zero;

        public Vector3 boneDir = Vector3.zero;
        public BoneData parent;
        public Transform target;

        public float length;

        public void reset()
        {
            // Restores the rest pose only for bones that have a transform and a rest position
            // other than the zero vector.
            if (target != null && defaultPos != Vector3.zero)
            {
                target.position = lastPos = pos = defaultPos;
            }
        }

    }

    //把一颗骨头上的数据拆出一个类就方便了
    class GrassGroup : EaseGrassShakeBase
    {
        /// <summary>
        /// Squared-distance threshold for sleep, about 0.045 units (the square root of 0.002) of
        /// movement per frame or of offset from rest.
        /// </summary>
        const float COLD_ERROR_EPSILON = 0.002f;


        public BoneData root;
        public BoneData[] bones;

        EaseGrassShakeManipulator owner;

        bool RandomVelModify;

        /// <summary>
        /// Four slots, so at most four velocities act on a chain at once.
        /// </summary>
        public DragVelAndTime[] appliedVecBuf = new DragVelAndTime[4];

        public GrassGroup(EaseGrassShakeManipulator m)
        {
            owner = m;
            isSleep = false;
            appliedVecBuf = new DragVelAndTime[4];
            for (int i = 0; i < 4; i++)
            {
                appliedVecBuf[i] = new DragVelAndTime();
            }

            var r = EaseGrassManager.sharedInstance.GetRandomNumber();
            RandomVelModify = ((r & 1) == 0);
        }


        public void resetBones()
        {
            for (int i = 0, c = bones.Length; i < c; i++)
            {
                bones[i].reset();
            }

            // Also restarts the oscillation timer, so the next push begins in its on half-period.
            oscpl.reset();
        }

        PeriodLogic oscpl = new PeriodLogic(0.30f);

        public override void Activate()
        {
            isSleep = false;
        }

        public override void Deactivate()
        {
        }

        public override void RemoveVelocity(int tag)
        {
            for (int i = 0, c = appliedVecBuf.Length; i < c; i++)
            {
                var cur = appliedVecBuf[i];
                if (cur.tag == tag)
                {
                    cur.isUsed = false;
                }
            }
        }

        public override void LoadVelocity(Vector3 vec, float time, int tag = -1)
        {
            LoadVelocityDirectly(tag, vec, time);
        }

        public override void LoadVelocityVariant(Vector3 vec, AnimationCurve dist, float time, int tag)
        {
            LoadVelocityDirectly(tag, vec, time, dist);
        }

        /// <summary>
        /// Returns false without changing anything when a used slot carries the same tag or when
        /// all four slots are busy; otherwise it fills the first free slot. A repeated push from
        /// one source is therefore dropped until its slot expires, and untagged pushes all share
        /// tag -1, so they block each other the same way.
        /// </summary>
        bool LoadVelocityDirectly(int tag, Vector3 vec, float time, AnimationCurve dist = null)
        {
            int availableIndex = -1;
            int len = appliedVecBuf.Length;

            for (int i = 0; i < len; i++)
            {
                var cur = appliedVecBuf[i];
                if (cur.isUsed && cur.tag == tag)
                {
                    return false;
                }
            }

            for (int i = 0; i < len; i++)
            {
                if (appliedVecBuf[i].isUsed == false)
                {
                    availableIndex = i;
                    break;
                }
            }

            if (availableIndex >= 0)
            {
                // The half-period is read from the owner at each load, so inspector changes apply
                // on the next push.
                oscpl.targetTime = owner.OscillateTimeEachSecond;
                var cur = appliedVecBuf[availableIndex];

                //改为写死一个区间 在外面就非随机了
                if (RandomVelModify)
                {
                    cur.vel.x = vec.x * (1.0f + owner.RandomVelocityModify);
                    cur.vel.y = vec.y * (1.0f + owner.RandomVelocityModify);
                    cur.vel.z = vec.z * (1.0f + owner.RandomVelocityModify);
                }
                else
                {
                    cur.vel.x = vec.x * (1.0f - owner.RandomVelocityModify);
                    cur.vel.y = vec.y * (1.0f - owner.RandomVelocityModify);
                    cur.vel.z = vec.z * (1.0f - owner.RandomVelocityModify);
                }
                RandomVelModify = !RandomVelModify;

                cur.vel = vec;


                cur.dist = dist;
                cur.time = time;
                cur.timeAccum = 0.0f;

                // The pulse points along vel with a fraction of its size: vel (0,0,0.3) and ratio
                // 0.2 give (0,0,0.06).
                cur.oscillatedVel = cur.vel;
                cur.oscillatedVel.Normalize();
                cur.oscillatedVel *= cur.vel.magnitude * owner.OscillateVelocitRatio;

                cur.tag = tag;
                cur.isUsed = true;

                isSleep = false;
            }

            return availableIndex >= 0;
        }

        public override void UpdateShake(float dt)
        {
            // A sleeping chain does no work, and a chain with no bones is skipped.
            if (isSleep || bones.Length == 0)
            {
                return;
            }


            //这里是叠加所有速度
            Vector3 vel;
            vel.x = vel.y = vel.z = 0.0f;

            Vector3 oscVel;
            oscVel.x = oscVel.y = oscVel.z = 0.0f;

            bool iset = false;
            bool isSleepTmp = true;
            bool isAnyUsedTmp = false;

            float animeFactorCur = 0.0f;


            oscpl.tick(dt);
            iset = oscpl.iset; //这个是震动时点头会有震动效果

            int vCount = appliedVecBuf.Length;

            // Expiry runs before accumulation, so a slot still applies on the frame its elapsed
            // time reaches time and is freed on the next frame.
            for (int i = vCount - 1; i >= 0; i--)
            {
                var vr = appliedVecBuf[i];
                if (vr.isUsed)
                {
                    if (vr.timeAccum >= vr.time)
                    {
                        vr.isUsed = false;
                    }
                }
            }

            for (int i = 0; i < vCount; i++)
            {
                var vr = appliedVecBuf[i];
                if (vr.isUsed)
                {
                    vr.timeAccum += dt;
                    if (vr.dist != null)
                    {
                        // The curve is sampled at elapsed time over duration: time 1.5 and
                        // timeAccum 0.75 sample it at 0.5.
                        animeFactorCur = vr.dist.Evaluate(vr.timeAccum / vr.time);
                        vel.x += vr.vel.x * animeFactorCur;
                        vel.y += vr.vel.y * animeFactorCur;
                        vel.z += vr.vel.z * animeFactorCur;
                    }
                    else
                    {
                        vel.x += vr.vel.x;
                        vel.y += vr.vel.y;
                        vel.z += vr.vel.z;
                    }
                    isAnyUsedTmp = true;
                }
            }

            //震动效果时点头
            if (iset)
            {
                // Pulses are summed only in on half-periods. Curve-driven slots here reuse
                // animeFactorCur as the summing loop left it, which is the factor of the
                // highest-index curve-driven slot.
                for (int i = 0; i < vCount; i++)
                {
                    var vr = appliedVecBuf[i];
                    if (vr.isUsed)
                    {
                        if (vr.dist != null)
                        {
                            oscVel.x += vr.oscillatedVel.x * animeFactorCur;
                            oscVel.y += vr.oscillatedVel.y * animeFactorCur;
                            oscVel.z += vr.oscillatedVel.z * animeFactorCur;
                        }
                        else
                        {
                            oscVel.x += vr.oscillatedVel.x;
                            oscVel.y += vr.oscillatedVel.y;
                            oscVel.z += vr.oscillatedVel.z;
                        }
                    }
                }
            }

            //根据数据把点一个个往上挪
            int boneLen = bones.Length;
            // Bone 0 is the anchored root and never moves. Each other bone keeps part of last
            // frame's displacement and adds the summed velocity and the restoring push, both times
            // dt.
            for (int i = 1; i < boneLen; ++i)
            {
                var bone = bones[i];

                var velX = bone.pos.x - bone.lastPos.x;
                var velY = bone.pos.y - bone.lastPos.y;
                var velZ = bone.pos.z - bone.lastPos.z;
                bone.lastPos = bone.pos;

                // Damping 0.05 keeps 95% of the previous step's displacement.
                var damping = 1.0f - owner.Damping;

                // The restoring push scales with how far the bone's rest direction lies along
                // InvGravity. An upright bone with boneDir (0,1,0) and InvGravity (0,0.3,0) gets
                // wg 0.3 and a push of (0,0.09,0) times dt.
                var wg = Vector3.Dot(owner.InvGravity, bone.boneDir);

                var tmpVelX = velX * damping + vel.x * dt + owner.InvGravity.x * wg * dt;
                var tmpVelY = velY * damping + vel.y * dt + owner.InvGravity.y * wg * dt;
                var tmpVelZ = velZ * damping + vel.z * dt + owner.InvGravity.z * wg * dt;

                if (iset)
                {
                    tmpVelX += oscVel.x * dt;
                    tmpVelY += oscVel.y * dt;
                    tmpVelZ += oscVel.z * dt;
                }

                bone.pos.x += tmpVelX;
                bone.pos.y += tmpVelY;
                bone.pos.z += tmpVelZ;
            }

            //保证点之间有距离
            for (int i = 0; i < boneLen - 1; i++)
            {
                // Walking from root to tip, each next bone is put back at its rest length along
                // the current direction, so corrections propagate outward. Coincident points
                // normalize to zero, and the next bone collapses onto the current one.
                var cur = bones[i];
                var curNext = bones[i + 1];
                var diffPos = new Vector3(curNext.pos.x - cur.pos.x, curNext.pos.y - cur.pos.y, curNext.pos.z - cur.pos.z);
                diffPos.Normalize();
                var length = curNext.length;

                curNext.pos.x = cur.pos.x + diffPos.x * length;
                curNext.pos.y = cur.pos.y + diffPos.y * length;
                curNext.pos.z = cur.pos.z + diffPos.z * length;
            }

            //更新草的结构节点位置
            for (int i = 1; i < boneLen; ++i)
            {
                // Positions are written to the transforms only after the constraints run, and the
                // root is skipped.
                var bone = bones[i];
                bone.target.position = bone.pos;
            }

            //如果没有作用外力
            if (isAnyUsedTmp == false)
            {
                // With no active slot, the chain stays awake while any bone moved more than the
                // threshold this frame or sits more than the threshold away from rest.
                for (int i = 1; i < boneLen; i++)
                {
                    var cur = bones[i];
                    Vector3 deltaL = new Vector3(cur.pos.x - cur.lastPos.x, cur.pos.y - cur.lastPos.y, cur.pos.z - cur.lastPos.z);

                    if (deltaL.sqrMagnitude > COLD_ERROR_EPSILON)
                    {
                        isSleepTmp = false;
                        break;
                    }

                    var deltaD = new Vector3(cur.pos.x - cur.defaultPos.x, cur.pos.y - cur.defaultPos.y, cur.pos.z - cur.defaultPos.z);
                    if (deltaD.sqrMagnitude > COLD_ERROR_EPSILON)
                    {
                        isSleepTmp = false;
                        break;
                    }
                }
            }
            else
            {
                isSleepTmp = false;
            }



            //这个节点停止每帧这段计算流程
            isSleep = isSleepTmp;
            if (isSleep)
            {
                // Snapping to rest on sleep removes the small leftover offset; the manager then
                // deactivates the chain and drops it.
                resetBones();
            }
        }
    }

    [Range(0.01f, 0.2f)]
    public float Damping = 0.05f;
    /// <summary>
    /// Length in seconds of each on and each off half-period of the pulse.
    /// </summary>
    [Range(0, 1)]
    public float OscillateTimeEachSecond = 0.3f;
    [Range(0.1f, 0.5f)]
    public float OscillateVelocitRatio = 0.20f;
    [Range(0, 0.50f)]
    public float RandomVelocityModify = 0.10f;
    /// <summary>
    /// Direction and strength of the push that draws bones back along their rest direction.
    /// </summary>
    public Vector3 InvGravity = new Vector3(0.0f, 0.3f, 0.0f);

    private List<GrassGroup> mGroups = new List<GrassGroup>();

    /// <summary>
    /// Keyed by each chain root's SphereCollider; both collision forwarding and overlap queries
    /// look chains up here.
    /// </summary>
    Dictionary<Collider, GrassGroup> mMapColliderToBoneRoot = new Dictionary<Collider, GrassGroup>();

    void resetToDefaultPose()
    {
        for (int i = 0, c = mGroups.Count; i < c; i++)
        {
            mGroups[i].resetBones();
        }
    }

    /// <summary>
    /// Counts the chain by following only the first child: root, a, b gives 3, and other children
    /// are ignored.
    /// </summary>
    static int CountBones(Transform root)
    {
        int val = 0;
        Transform bone = root;
        while (bone != null)
        {
            val++;

            if (bone.childCount != 0)
            {
                bone = bone.GetChild(0);
            }
            else
            {
                bone = null;
            }
        }
        return val;
    }

    void buildBones()
    {
        var root = gameObject.transform;
        for (int i = 0, c = root.childCount; i < c; i++)
        {
            // Each direct child starts a chain. Each bone records its position at this moment,
            // plus its length and direction to the parent, and the simulation treats these as rest
            // from then on.
            BoneData parent = null;
            var curRoot = root.GetChild(i);
            var no = CountBones(curRoot);
            var bone = curRoot;

            var group = new GrassGroup(this);

            group.bones = new BoneData[no];

            var ind = 0;
            while (true)
            {
                var node = new BoneData();

                node.parent = parent;
                node.target = bone;
                node.pos = bone.position;
                node.lastPos = node.pos;
                node.defaultPos = node.pos;

                if (parent != null)
                {
                    var selfPos = node.pos;
                    var parentPos = parent.pos;
                    var diff = selfPos - parentPos;
                    node.length = diff.magnitude;

                    node.boneDir = diff.normalized;
                }


                group.bones[ind++] = node;
                if (bone.childCount == 0)
                {
                    break;
                }

                parent = node;
                bone = bone.GetChild(0);
            }
            group.root = group.bones[0];
            mGroups.Add(group);
            // Dictionary.Add throws when the child has no SphereCollider (a null key) or when the
            // collider is already mapped.
            var collider = curRoot.GetComponent<SphereCollider>();
            mMapColliderToBoneRoot.Add(collider, group);
        }
    }

    // Use this for initialization
    void Awake()
    {
    }

    void OnEnable()
    {
        // Before Start has built the chains this does nothing; on later re-enables it snaps every
        // chain back to rest.
        resetToDefaultPose();
    }

    // Use this for initialization
    void Start()
    {
        //点都挂在一个节点下 生成点结构
        var skinnedMeshRenderer = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
        // Chains are built only when a skinned mesh with a root bone is found among the children.
        // Otherwise no chains exist and collider lookups throw.
        if (skinnedMeshRenderer != null && skinnedMeshRenderer.rootBone != null)
        {
            buildBones();
        }

    }

    public void populateCollisionTo(Collider self, Collider other)
    {
        float forceVal = 0.0f;
        float duration = 0.0f;

        EaseGrassForceConfig cfg = other.gameObject.GetComponent<EaseGrassForceConfig>();
        if (cfg != null)
        {
            forceVal = cfg.Force;
            duration = cfg.Duration;
        }



        // An object without EaseGrassForceConfig leaves both values at zero and applies nothing.
        if (forceVal > 0 && duration > 0)
        {
            GrassGroup tmpNode;
            mMapColliderToBoneRoot.TryGetValue(self, out tmpNode);
            if (tmpNode != null)
            {
                //根据碰撞体的位置获取的方向*一个系数得到系统需要施加的外力
                var colPos = self.transform.position;
                var othPos = other.transform.position;
                // The push points from the other object to this collider: self at (1,0,0), other
                // at the origin and force 2 give (2,0,0). It is applied untagged, so it is dropped
                // while an earlier untagged push on the chain is still active.
                Vector3 vel = new Vector3(colPos.x - othPos.x, colPos.y - othPos.y, colPos.z - othPos.z);
                vel.Normalize();
                vel.x *= forceVal;
                vel.y *= forceVal;
                vel.z *= forceVal;

                //施加力模拟草的晃动感
                EaseGrassManager.sharedInstance.ApplyWind(tmpNode, vel, duration);
            }
        }
    }

    public EaseGrassShakeBase TranslateToShakeBase(Collider c)
    {
        // Uses the indexer, so a collider not registered in buildBones throws
        // KeyNotFoundException.
        return mMapColliderToBoneRoot[c];
    }
}
