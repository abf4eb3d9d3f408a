/*
 * Multiplies up to four speed modifiers into one factor held in value. The list is created on the
 * first Add and dropped when its last entry is removed. A fifth Add is ignored but still
 * recomputes. Reset sets value directly and drops the list, so value stays as given until the next
 * Add or Remove recomputes it from 1. Because this is a struct, copies share the list, while
 * CopyFrom clones it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PelroTo
{
    internal struct ModSpeedStack
    {
        public ModSpeedStack(float value, List<float> stack)
        {
            m_curValue = value;
            m_valueStack = stack;
        }

        private float m_curValue;
        private List<float> m_valueStack;

        public float value {
            get { return m_curValue; }
        }

        public void CopyFrom(ref ModSpeedStack other)
        {
            m_curValue = other.m_curValue;
            m_valueStack = null;
            if (other.m_valueStack != null) {
                m_valueStack = new List<float>(other.m_valueStack.Count);
                for (int i = 0; i < other.m_valueStack.Count; i++) {
                    m_valueStack.Add(other.m_valueStack[i]);
                }
            }
        }

        public float UpdateValue()
        {
            m_curValue = 1.0f;
            if (m_valueStack != null) {
                for (int i = 0; i < m_valueStack.Count; i++) {
                    m_curValue *= m_valueStack[i];
                }
            }

            return m_curValue;
        }

        public float Add(float speed)
        {
            if (m_valueStack == null) {
                m_valueStack = new List<float>();
            }

            if (m_valueStack.Count < 4) {
                m_valueStack.Add(speed);
            }

            return UpdateValue();
        }

        public float Remove(float speed)
        {
            if (m_valueStack != null) {
                // List.Remove takes out only the first equal entry, so two Adds of 0 need two
                // Removes of 0 before the product leaves 0.
                m_valueStack.Remove(speed);
                if (m_valueStack.Count == 0) {
                    m_valueStack = null;
                }
            }

            return UpdateValue();
        }

        public void Reset(float value)
        {
            m_curValue = value;
            m_valueStack = null;
        }
    }
}
