/*
 * Drives one wind source: it registers a tag group with the manager, then alternates between an
 * idle stage and a shaking stage on timers. Once per second it checks whether the object moved
 * and, if so, recollects the grass within WindRadius. When Interval has elapsed while idle, it
 * pushes WindVelocity on the whole group for Duration. While shaking, grass newly reached gets the
 * push only for the time that remains.
 */
#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0169 // never used
#pragma warning disable 0414 // never used assigned

using CalraBex;
// ReSharper disable All
using UnityEngine;



//草的力控制类
public class EaseGrassWindController : MonoBehaviour
{
    private enum EControlStage
    {
        ECS_Idle,
        ECS_Shaking,
    }

    public Vector3 WindVelocity = new Vector3(0.0f, 0.0f, 0.3f);

    [Range(1, 100)]
    public float WindRadius = 5.0f;
    [Range(0.1f, 3600)]
    public float Duration = 1.5f;

    public AnimationCurve WindVelocityDistribution;
    [Range(0.1f, 3600)]
    public float Interval = 2.0f;

    static int sIdGenerator = 0;

    /// <summary>
    /// Each instance takes a distinct tag from the static counter (1, 2, 3 and so on), so
    /// controllers never share velocity slots.
    /// </summary>
    int mTag = GenWindTag();
    float mDt;
    EControlStage mStage = EControlStage.ECS_Idle;

    Vector3 mLastPos;
    float mDtCheckPosMoved;

    const float PERIOD_CULLING = 1.0f;

    static int GenWindTag()
    {
        return ++sIdGenerator;
    }

    static float SafeDeltaTime()
    {
        return Time.deltaTime;
    }

    void OnEnable()
    {
        mStage = EControlStage.ECS_Idle;
        // mDt starts at Interval and mDtCheckPosMoved at 1.0, so the first frame both collects,
        // since mLastPos at the origin makes any other position count as moved, and then fires a
        // gust on the fresh group.
        mDt = Interval;
        mDtCheckPosMoved = 1.0f;
        mLastPos.x = mLastPos.y = mLastPos.z = 0.0f;
    }

    void Start()
    {
        EaseGrassManager.sharedInstance.RegisterGroup(mTag);
    }

    void _Update()
    {
        bool posChanged = false;
        var midd = EaseGrassManager.sharedInstance;

        float dt = SafeDeltaTime();


        mDt += dt;
        mDtCheckPosMoved += dt;
        if (mDtCheckPosMoved >= PERIOD_CULLING)
        {
            mDtCheckPosMoved -= PERIOD_CULLING;
            var curPos = transform.position;
            // Movement under about 0.032 units (squared 0.001) per check is ignored.
            if ((curPos - mLastPos).sqrMagnitude >= 0.001f)
            {
                posChanged = true;
            }
            mLastPos = curPos;
        }

        //做激活和反激活判断
        if (mStage == EControlStage.ECS_Idle)
        {
            if (posChanged)
            {
                //检测碰撞并做相应操作
                midd.CullingWindGroup(mTag, mLastPos, WindRadius);
            }

            if (mDt >= Interval)
            {
                mDt -= Interval;

                mStage = EControlStage.ECS_Shaking;

                midd.CullingWindGroupApplyForce(mTag, WindVelocity, WindVelocityDistribution, Duration);
            }
        }
        else if (mStage == EControlStage.ECS_Shaking)
        {
            //摆动的时间够了 反激活
            if (mDt >= Duration)
            {
                mDt -= Duration;
                mStage = EControlStage.ECS_Idle;

                if (posChanged)
                {
                    midd.CullingWindGroup(mTag, mLastPos, WindRadius);
                }
            }
            else
            {
                //移动中则需要检测碰撞并做相应处理
                if (posChanged)
                {
                    // Grass reached mid-gust gets only the time left: Duration 1.5 and mDt 0.5
                    // give 1.0 s.
                    var last = Duration - mDt;
                    midd.CullingWindGroupWithVelocity(mTag, mLastPos, WindRadius, WindVelocity, WindVelocityDistribution, last);
                }
            }
        }
    }

    void Update()
    {
        _Update();
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, WindRadius);
    }
}
