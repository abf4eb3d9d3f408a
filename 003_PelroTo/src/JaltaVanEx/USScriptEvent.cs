/*
 * Calls a named method on a LuaBehaviour when the event fires. Up to three arguments are parsed
 * from the m_args and m_types strings by Message.ParseParams. The event keeps no state, so stop
 * and end do nothing.
 */
using UnityEngine;
using System;
using UnityEngine.Serialization;
using Common;
using PelroTo;
using JaltaVan;

namespace JaltaVanEx
{
    [USequencerEvent("Script/Call")]
    [USequencerFriendlyName("USScriptEvent")]
    public class USScriptEvent : USEventBase
    {
        public LuaBehaviour m_target;
        public string m_methodName = string.Empty;
        public string m_types = string.Empty;
        public string m_args = string.Empty;

        public override void FireEvent()
        {
            if (m_target != null && !string.IsNullOrEmpty(m_methodName))
            {

                Message.Params p = new Message.Params();
                Message.ParseParams(ref p, m_args, m_types);

                // The argument count picks the generic Call overload, with each argument passed as
                // object. With more than three parsed values no case matches and no call is made.
                switch (p.Count)
                {
                    case 0: m_target.Call(m_methodName); break;
                    case 1: m_target.Call<object>(m_methodName, p[0].Value); break;
                    case 2: m_target.Call<object, object>(m_methodName, p[0].Value, p[1].Value); break;
                    case 3: m_target.Call<object, object, object>(m_methodName, p[0].Value, p[1].Value, p[2].Value); break;
                }
            }
        }

        public override void ProcessEvent(float deltaTime)
        {
        }

        public override void StopEvent()
        {
        }

        public override void EndEvent()
        {
            StopEvent();
        }

        static USScriptEvent()
        {
        }
    }
}
