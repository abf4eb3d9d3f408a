/*
 * A simple timer with two separate ways to check for expiry. TimesUp adds up the deltas the caller
 * passes in, while OverTime compares Time.time with the start time set by the constructor or by
 * SetAlarm. OverTime can fire only after SetAlarm has been called, because only SetAlarm sets the
 * alarm flag. In ring-once mode the timer stops after it first fires. Both checks call the later
 * delegate when they fire, and SetAlarm calls the pre delegate.
 */
using UnityEngine;

namespace Common.CommonHelper
{
    /** 
	 *	简易计时器
	*/
    public class Clocks
    {
        private float m_lifeTime;   // 生命周期
        private float m_startTime;

        private float m_elapsedTime;
        private float m_lastInterval;

        private bool m_ringOnce;
        private bool m_alarm;

        /// <summary>
        /// Gates both TimesUp and OverTime. StopAlarm clears it, and so does the first firing in
        /// ring-once mode; SetAlarm sets it again.
        /// </summary>
        private bool m_switch = true;
        private System.Action myPreDelegate;
        private System.Action myLaterDelegate;

        public Clocks(float lifeTime, bool ringOnce = false, System.Action preDelegate = null, System.Action laterDelegate = null)
        {
            m_lifeTime = lifeTime;
            m_ringOnce = ringOnce;
            m_startTime = Time.time;
            this.myPreDelegate = preDelegate;
            this.myLaterDelegate = laterDelegate;
        }

        public float lifeTime
        {
            get
            {
                return m_lifeTime;
            }
        }

        /// <summary>
        /// Wall time since the constructor or the last SetAlarm, read from Time.time. It is not
        /// affected by the total that TimesUp adds up.
        /// </summary>
        public float Interval
        {
            get
            {
                return Time.time - m_startTime;
            }
        }

        public float lastInterval
        {
            get
            {
                return m_lastInterval;
            }
        }

        /// <summary>
        /// Adds the caller's delta and fires only when the total is strictly greater than lifeTime,
        /// so a total exactly equal to lifeTime does not fire.
        /// </summary>
        public bool TimesUp(float deltaTime)
        {
            if (m_switch)
            {
                m_elapsedTime += deltaTime;
                if (m_elapsedTime > m_lifeTime)
                {
                    m_lastInterval = m_elapsedTime;
                    // Keeps only the remainder past whole periods. With lifeTime 2 and a total of
                    // 5.5, floor(2.75) is 2, leaving 1.5, so one large delta fires once rather
                    // than once per period.
                    m_elapsedTime -= Mathf.Floor(m_elapsedTime / m_lifeTime) * m_lifeTime;

                    if (m_ringOnce)
                    {
                        m_switch = false;
                    }

                    if (this.myLaterDelegate != null)
                    {
                        myLaterDelegate();
                    }
                    return true;
                }
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Restarts both counting paths and is the only place that arms OverTime.
        /// </summary>
        public void SetAlarm()
        {
            m_startTime = Time.time;
            m_switch = true;
            m_alarm = true;
            m_elapsedTime = 0f;
            if (myPreDelegate != null)
            {
                myPreDelegate();
            }
        }

        public void StopAlarm()
        {
            m_alarm = false;
            m_switch = false;
        }

        public void SetToEnd()
        {
            this.StopAlarm();
            if (myLaterDelegate != null)
            {
                myLaterDelegate();
            }
        }

        /// <summary>
        /// The start time is not moved when it fires, so without ringOnce every later call returns
        /// true and calls the later delegate again.
        /// </summary>
        public bool OverTime()
        {
            bool ret = false;
            if (m_alarm && m_switch)
            {
                float now = Time.time;
                float elapsed = now - m_startTime;

                if (elapsed > m_lifeTime)
                {
                    m_lastInterval = elapsed;
                    if (m_ringOnce)
                    {
                        m_switch = false;
                    }

                    if (myLaterDelegate != null)
                    {
                        myLaterDelegate();
                    }
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Affects only the TimesUp total; OverTime still measures from the start time.
        /// </summary>
        public void ReCount(float setTime = 0f)
        {
            m_elapsedTime = setTime;
        }
    }
}
