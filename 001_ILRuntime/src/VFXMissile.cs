/*
 * Moves a missile effect from an owner slot toward a target transform or a fixed point along a
 * curve. It finishes when the curve stops, the target is reached or time runs out. The public
 * SetVFXMissileInfo overloads resolve slots, pick a curve through MissileCurveSelector, and store
 * speed, start, target and lifetime. Play arms a short tick counter. Each Tick then advances the
 * curve, turns the transform along the step and fires evenly spaced interpolation callbacks.
 * Finish flushes any remaining callbacks and resets state so the instance can be reused.
 */
using System;
using System.Collections.Generic;
using static EasyMath;
using PelroTo;
using UnityEngine;

public class VFXMissile : VFXffect
{
    enum EffectSettingTransition
    {
        DEFAULT = 0,        //Default
        SET_Transition,   //SET TargetInfo => Wait Next Tick
        WAIT_Transition ,    //Wait Next Tick => DO Transition Calculate
        DO_Transition,              //Do Transition Calculate
    }

    /// <summary>
    /// Compared with a squared distance, so 0.001 means being within about 0.0316 units of the
    /// target counts as arrival.
    /// </summary>
    const float EpsilonDistanceSq = 0.001f;
    /// <summary>
    /// Elapsed-flight times at which m_interpolationCall fires. SetInsertFunc fills them largest
    /// first, and PlayInsertCallBack consumes them from the end.
    /// </summary>
    List<float> m_insertTime = new List<float>();
    public Action<float> m_interpolationCall;

    private float m_speed = 10.0f;
    private float m_lifeTime = 0.5f;
    /// <summary>
    /// Seconds still needed to reach the target at m_speed, recomputed each Tick. A deltaTime at or
    /// above it ends the flight.
    /// </summary>
    private float m_epsilonLifeTime = 1.0f;
    private float m_elapsedTime = 0;
    protected Transform m_targetTran = null;
    protected Vector3 m_targetVec3 = Vector3.zero;
    protected Vector3 m_startPos = Vector3.zero;
    protected Vector3 m_targetPosition = Vector3.zero;
    private Vector3 m_lastPosition = Vector3.zero;
    private ConstCurve m_constCurve;
    private EffectSettingTransition m_effectSettingTransition = EffectSettingTransition.DEFAULT;

    /// <summary>
    /// Assigning a curve also adopts its lifetime, replacing any distance-based lifetime. Assigning
    /// null leaves m_lifeTime unchanged.
    /// </summary>
    public ConstCurve curve {
        set { 
            m_constCurve = value;
            if (m_constCurve != null)
            {
                m_lifeTime = m_constCurve.getCurveLifeTime;
            }
        }
    }

    public Vector3 position {
        get { return m_transform.position; }
    }
    /// <summary>
    /// Straight-line distance travelled since launch; this is the value passed to each
    /// interpolation callback.
    /// </summary>
    float distanceFromStartPoint {
        get { return Vector3.Distance(position , m_startPos); }
    }

    protected override void OnRelease()
    {
        ClearData(true); //释放时，全部清空
    }


    /// <summary>
    /// Pushes both timers to 30, the cap that Tick tests against, instead of finishing directly.
    /// </summary>
    public void FinishMissile()
    {
        m_elapsedTime = 30f;
        m_time = 30f;
    }

    /// <summary>
    /// Restores default speed, lifetime and timers, moves the transform to the origin and empties
    /// the insert times so a reused instance starts clean. Any curve is cleared and dropped.
    /// </summary>
    void ClearData(bool clearCurve = false)
    {
        m_speed = 10.0f;
        m_lifeTime = 0.5f;
        m_epsilonLifeTime = 1.0f;
        m_time = 0;
        m_elapsedTime = 0;
        m_targetTran = null;
        m_targetVec3 = Vector3.zero;

        m_targetPosition = Vector3.zero;
        m_transform.position = Vector3.zero;
        m_lastPosition = Vector3.zero;
        m_startPos = Vector3.zero;

        m_insertTime.Clear();
        m_effectSettingTransition = EffectSettingTransition.DEFAULT;
        if (m_constCurve != null)
        {
            m_constCurve.Clear();
            m_constCurve = null;
        }
    }

    /// <summary>
    /// Caches the target's current position and turns the missile toward it. A null transform keeps
    /// the previous target position.
    /// </summary>
    private bool SetTargetObject(Transform targetTran)
    {
        m_targetTran = targetTran;
        if(m_targetTran != null)
            m_targetPosition =m_targetTran.position;

        UpdateDirection();
        return true;
    }

    private bool SetTargetObject(Vector3 targetVec3)
    {
        m_targetVec3 = targetVec3;
        m_targetPosition = m_targetVec3;

        UpdateDirection();
        return true;
    }

    /// <summary>
    /// Forces every remaining interpolation callback before the base finish, so each scheduled call
    /// still happens when the flight ends early. Each receives the distance flown so far.
    /// </summary>
    public override bool Finish()
    {
        PlayInsertCallBack(true);
        
        bool retV = base.Finish();

        ClearData(false);

        return retV;
    }

    /// <summary>
    /// Arms the transition counter, which CheckTransition steps through SET, WAIT, DO and back to
    /// DEFAULT over the following ticks.
    /// </summary>
    public override bool Play(bool playOnce = true)
    {
        bool retV = base.Play(playOnce);
        m_effectSettingTransition = VFXMissile.EffectSettingTransition.SET_Transition;
        return retV;
    }

    public override void Tick(float deltaTime)
    {
        Vector3 orginPos = transform.position;
        //判断目标对象是否为空,如果不为空记录对象位置
        if (m_targetTran != null)
        {
            // The first tick without a curve builds a straight line from here. Later ticks re-aim
            // the existing curve at the target position cached on the previous tick.
            if (m_constCurve == null)
                SetBaseCurveInfo(ref orginPos);
            else
                m_constCurve.ResetTargetVector(m_targetPosition, true, orginPos);
            
            // The cache is refreshed only after the curve was re-aimed, so the curve follows a
            // moving target one tick behind.
            m_targetPosition = m_targetTran.position;
            // Remaining flight time at the current speed. For example, 8 units away at speed 10
            // gives 0.8 s.
            m_epsilonLifeTime = MathLib.GetDistance(ref m_targetPosition , ref orginPos) / m_speed;      
            
         }
        else
        {
            if (m_constCurve == null)
                SetBaseCurveInfo(ref orginPos);
            else
                m_constCurve.ResetTargetVector(m_targetPosition, true, orginPos);
            
            m_epsilonLifeTime = MathLib.GetDistance(ref m_targetPosition, ref orginPos) / m_speed;      
           // For a fixed point, the flight ends once elapsed time passes the lifetime; otherwise
           // callbacks whose times have come fire. The transform branch fires them only through
           // Finish.
           if (m_elapsedTime > m_lifeTime)
           {
               Finish();
               return;
           }
    
                PlayInsertCallBack();
        }

        // Any one condition ends the flight: the 30 s cap, the lifetime, or a frame step at least
        // as long as the time still needed. For example, 0.8 s left with deltaTime 0.016 keeps
        // flying.
        if (m_time >= 30f || m_time >= m_lifeTime || deltaTime >= m_epsilonLifeTime)
        {
            Finish();
            return;
        }

        if ((m_targetPosition - orginPos).sqrMagnitude < EpsilonDistanceSq)
        {
            Finish();
            return;
        }

        // Moves to the curve's next point and faces along the step just taken. When the curve
        // reports it has stopped moving, the missile finishes.
        if (m_constCurve != null)
        {
            bool movingState = false;
            var retPos = m_constCurve.UpdateCurvePosByDeltaTime(deltaTime, out movingState);
            if (movingState)
            {
                m_lastPosition = orginPos;
                m_transform.position = retPos;
                UpdateDirection(m_transform.position - m_lastPosition);
            }
            else
            {
                Finish();
                return;
            }
            
        }

        CheckTransition();
        // Timers advance only on ticks that did not finish.
        m_elapsedTime += deltaTime;
        m_time += deltaTime;
    }

    private void UpdateDirection(Vector3 dir)
    {
        m_transform.rotation = Quaternion.LookRotation(dir);
    }

    private void UpdateDirection()
    {
        m_transform.rotation = Quaternion.LookRotation(m_targetPosition - m_transform.position);
    }

    /// <summary>
    /// Splits the lifetime into count+1 equal parts and stores the inner boundaries largest first;
    /// lifetime 1.0 with count 3 stores 0.75, 0.5, 0.25. It uses the current m_lifeTime, so
    /// SetBaseCurveInfo re-runs it after recomputing the lifetime.
    /// </summary>
    public void SetInsertFunc(int insertFuncCount, Action<float> interpolationCall)
    {
        m_interpolationCall = interpolationCall;
        m_insertTime.Clear();

        if (insertFuncCount > 0)
        {
            float divisionTime = m_lifeTime / (insertFuncCount + 1);
            for (int index = insertFuncCount; index >= 1; index--)
            {
                m_insertTime.Add(divisionTime * index);
            }
        }
    }

    private bool SetVFXMissileInfo(float missileSpeed, Transform ownerTran, Transform targetTran, EasyMath.ConstCurve setCurve = null)
    {
        // A zero speed or missing target logs a warning and marks the missile finished instead of
        // setting it up, returning false.
        if (missileSpeed == 0)
        {
            LogFile.Instance.LogWarning("MissileSpeed is 0!! force to Finish it");
            FinishMissile();
            return false;
        }

        if (targetTran == null)
        {
            LogFile.Instance.LogWarning("Missile Target is NULL!! force to Finish it");
            FinishMissile();
            return false;
        }

        m_speed = missileSpeed;
      SetTargetObject(targetTran);
      m_transform.position = ownerTran.position;
      // The start point is taken after moving to the owner slot, so distanceFromStartPoint
      // measures from the launch point.
      m_startPos = m_transform.position;

      // Without a curve, the lifetime is straight distance over speed; 12 units at speed 6 gives 2
      // s. When a curve is given, the assignment below takes its lifetime instead.
      if (setCurve == null)
      {
          m_lifeTime = Vector3.Distance(position , targetTran.position) / m_speed;
      }

            curve = setCurve;
        
        return true;
    }

    public bool SetVFXMissileInfo(string SkillMissileSfxSlot, string SkillBeAtkSlots, int SkillMissileSpeed, int SkillMissileSfxType, Transform ownerTran, Transform targetTran)
    {       
        if (ownerTran != null && targetTran != null)
        {
            // The hit point falls back from the named slot to the Mid slot, then to the target
            // transform itself.
            Transform attackSlotTran = (PelroTo.SlotTool.GetSlotTransform(targetTran.transform, SkillBeAtkSlots)
                ?? PelroTo.SlotTool.GetSlotTransform(targetTran.transform, PelroTo.SlotTool.Slot.Mid) ?? targetTran);
            Transform skillMissileSfxSlotTran = null;
            if (!string.IsNullOrEmpty(SkillMissileSfxSlot))
            {
                skillMissileSfxSlotTran = PelroTo.SlotTool.GetSlotTransform(ownerTran.transform, SkillMissileSfxSlot)
                    ?? ownerTran;
            }
            else
            {
                skillMissileSfxSlotTran = ownerTran;
            }

            int curMissileSpeed = SkillMissileSpeed;
            // Zero becomes 10 only for curve selection. The original speed is passed on, so the
            // inner overload still rejects zero.
            if (curMissileSpeed == 0) curMissileSpeed = 10;
            ConstCurve curve = PelnoTra.MissileCurveSelector.SelectCurve(SkillMissileSfxType, skillMissileSfxSlotTran.position, attackSlotTran.position, curMissileSpeed, 0);
            return SetVFXMissileInfo((float)SkillMissileSpeed, skillMissileSfxSlotTran, attackSlotTran, curve);
        }
        return false;
    }

    private void SetBaseCurveInfo(ref Vector3 orginPos)
    {
        // The lifetime is clamped to 0.05–2 s; 30 units at speed 10 gives 3 s, clamped to 2. The
        // straight line uses it, m_time restarts, and insert times are rebuilt with the same count
        // and callback.
        m_lifeTime = MathLib.GetDistance(ref m_targetPosition , ref orginPos) / m_speed;
        m_lifeTime = Mathf.Clamp(m_lifeTime, 0.05f, 2.0f);
        m_constCurve = new EasyMath.Straightline(m_lifeTime, orginPos, m_targetPosition, 10.0f);
        
        m_time = 0;
        var insertCount = m_insertTime.Count;
        var callBack = m_interpolationCall;
        SetInsertFunc(insertCount, callBack);
    }

    /// <summary>
    /// Advances one state per completed tick and stays at DEFAULT once reached.
    /// </summary>
    void CheckTransition()
    {
        if (EffectSettingTransition.DEFAULT == m_effectSettingTransition)
            return;

        if(EffectSettingTransition.SET_Transition == m_effectSettingTransition)
        {
            m_effectSettingTransition = EffectSettingTransition.WAIT_Transition;
        }
        else if (EffectSettingTransition.WAIT_Transition == m_effectSettingTransition)
        {
            m_effectSettingTransition = EffectSettingTransition.DO_Transition;
        }
        else if (EffectSettingTransition.DO_Transition == m_effectSettingTransition)
        {
            m_effectSettingTransition = EffectSettingTransition.DEFAULT;
        }
    }


    /// <summary>
    /// 设置VFX导弹信息
    /// </summary>
    /// <param name="SkillMissileSfxSlot">挂点</param>
    /// <param name="SkillMissileSpeed">速度</param>
    /// <param name="SkillMissileSfxType">导弹类型</param>
    /// <param name="SkillMissileTime">时间</param>
    /// <param name="ownerTran">拥有者</param>
    /// <param name="targetVec2">XZ目标点位置</param>
    /// <returns></returns>
    public bool SetVFXMissileInfo(string SkillMissileSfxSlot, int SkillMissileSpeed, int SkillMissileSfxType, float SkillMissileTime, Transform ownerTran, Vector2 targetVec2)
    {
        // The 2D point supplies X and Z, and Y is the owner's current height.
        return SetVFXMissileInfo(SkillMissileSfxSlot, SkillMissileSpeed, SkillMissileSfxType, SkillMissileTime, ownerTran, new Vector3(targetVec2.x, ownerTran.position.y, targetVec2.y));
    }

    /// <summary>
    /// 设置VFX导弹信息
    /// </summary>
    /// <param name="SkillMissileSfxSlot">挂点</param>
    /// <param name="SkillMissileSpeed">速度</param>
    /// <param name="SkillMissileSfxType">导弹类型</param>
    /// <param name="SkillMissileTime">时间</param>
    /// <param name="ownerTran">拥有者</param>
    /// <param name="targetVec3">目标点位置</param>
    /// <returns></returns>
    public bool SetVFXMissileInfo(string SkillMissileSfxSlot, int SkillMissileSpeed, int SkillMissileSfxType, float SkillMissileTime, Transform ownerTran, Vector3 targetVec3)
    {
        if (ownerTran != null)
        {
            Transform skillMissileSfxSlotTran = null;
            if (!string.IsNullOrEmpty(SkillMissileSfxSlot))
            {
                skillMissileSfxSlotTran = PelroTo.SlotTool.GetSlotTransform(ownerTran.transform, SkillMissileSfxSlot)
                    ?? ownerTran;
            }
            else
            {
                skillMissileSfxSlotTran = ownerTran;
            }

            //选择曲线
            ConstCurve curve = PelnoTra.MissileCurveSelector.SelectCurve(SkillMissileSfxType, skillMissileSfxSlotTran.position, targetVec3, SkillMissileSpeed, SkillMissileTime);
            return SetVFXMissileInfo((float)SkillMissileSpeed, skillMissileSfxSlotTran, targetVec3, curve);
        }
        return false;
    }

    private bool SetVFXMissileInfo(float missileSpeed, Transform ownerTran, Vector3 targetVec3, EasyMath.ConstCurve setCurve = null)
    {
        if (missileSpeed == 0)
        {
            LogFile.Instance.LogWarning("MissileSpeed is 0!! force to Finish it");
            FinishMissile();
            return false;
        }

        // Clearing the transform target makes Tick take the fixed-point branch.
        m_targetTran = null;
        m_speed = missileSpeed;
        SetTargetObject(targetVec3);
        m_transform.position = ownerTran.position;
        m_startPos = m_transform.position;

        if (setCurve == null)
        {
            m_lifeTime = Vector3.Distance(position, targetVec3) / m_speed;
        }

        curve = setCurve;

        return true;
    }

    /// <summary>
    /// Walks backward so RemoveAt does not shift entries not yet visited; because the list is
    /// descending, the earliest times are checked first. Each due time fires once and is removed,
    /// and forced mode fires all of them.
    /// </summary>
    private void PlayInsertCallBack(bool forcaToCall = false)
    {
        if (m_insertTime != null && m_insertTime.Count > 0)
        {
            for (int index = m_insertTime.Count - 1; index >= 0; index--)
            {
                var runTime = m_insertTime[index];
                if (forcaToCall || m_elapsedTime >= runTime)
                {
                    if (m_interpolationCall != null)
                    {
                        m_interpolationCall(distanceFromStartPoint);
                    }
                    m_insertTime.RemoveAt(index);
                }
            }
        }
    }
}
