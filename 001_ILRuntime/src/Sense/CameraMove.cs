/*
 * Moves this object's local x back and forth between 0 and m_offset at m_speed units per second,
 * starting leftwards from the origin set in Awake. m_checkLeft and m_checkRight let each bound
 * reverse the direction only once per sweep. With the defaults, a one-way sweep of 9 units at 1.2
 * takes 7.5 seconds.
 */
using UnityEngine;

namespace Sense
{
    public class CameraMove : MonoBehaviour
    {

        private float m_time = 15;
        private float m_speed = 1.2f;
        private float m_offset = -9;
        private float m_tempNum;
        private bool m_isLeft = true;
        private bool m_checkRight = true;
        private bool m_checkLeft;


        void Awake()
        {
            transform.localPosition = new Vector3(0, 0, 0);
        }
        
        void FixedUpdate()
        {
            float deltaTime = Time.deltaTime;
            m_time -= deltaTime;
            if (m_time <= 0)
            {
                m_time = 20;
            }

            if (m_checkLeft)
            {
                if (m_tempNum >= 0)
                {
                    m_isLeft = true;
                    m_checkLeft = false;
                    m_checkRight = true;
                }
            }
            if (m_checkRight)
            {
                if (m_tempNum <= m_offset)
                {
                    m_isLeft = false;
                    m_checkRight = false;
                    m_checkLeft = true;
                }
            }

            if (m_isLeft)
            {
                m_tempNum -= (deltaTime * m_speed);
                
            }
            else
            {
                m_tempNum += (deltaTime * m_speed);
            }
            // The direction flips only after a bound is crossed, so x can pass 0 or m_offset by up
            // to one step.
            transform.localPosition = new Vector3(m_tempNum,0,0);
        }
    }
}
