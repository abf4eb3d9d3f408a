/*
 * Tracks a 2-second cooldown from the last Reset using realtimeSinceStartup; remainTime counts
 * down, clamped to 0..2, and isCDing holds while any time remains.
 */
using PelroTo;
using UnityEngine;
using CalraBex;


namespace PelnoTra
{
	public class TeleportTriggerCD
	{
		const float TimeCD = 2f;
		float m_lastTime = 0f;

		public float remainTime
		{
			get { return Mathf.Clamp(TimeCD -(Time.realtimeSinceStartup - m_lastTime), 0, 2f); }	
		}

        public bool isCDing 
        { 
            get 
            { 
                return remainTime > 0; 
            } 
        }

		public void Reset()
		{
			m_lastTime = Time.realtimeSinceStartup;
		}
	}
}
