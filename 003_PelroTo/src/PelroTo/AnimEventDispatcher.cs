/*
 * Queues animation events in pooled AnimEvent objects and replays them later, in arrival order.
 * Callers raise events through the On* methods, and HandleEventQueue drains the queue. For each
 * event it calls the matching slot delegate first and then the same method on target. Lua code
 * subscribes through the AddEventHandler_* methods, which wrap a LuaFunctor in a LuaDelegate, add
 * its csFunc to a slot and return the wrapper as the token that RemoveEventHandler_* needs.
 * OnSpawned and OnDespawned reset the target and the queue, and OnDespawned also clears the slots.
 * The queue is filled only while target is set, and OnDespawned and HandleEventQueue return queued
 * events to AnimEventPool.
 */
using System;
using System.Collections.Generic;
using Common;
using IxriNix.Base;
using UnityEngine;

namespace PelroTo
{
    [ExecuteInEditMode]
    public class AnimEventDispatcher : CachedMonoBehaviour
    {
        // ==========================================================
        static AnimEventDispatcher()
        {
            // A static constructor runs before the first instance is created, so the type is
            // registered before any dispatcher exists.
            CachedMonoBehaviour.RegisterCachedMonoBehaviourType(typeof (AnimEventDispatcher));
        }

        /// <summary>
        /// Finishing tears down the same way as despawning: queued events go back to the pool, the
        /// target is dropped and all slots are cleared.
        /// </summary>
        protected override void OnFinish()
        {
            OnDespawned();
        }
        // ==========================================================
        private readonly List<AnimEvent> m_eventQueue = new List<AnimEvent>();
        /// <summary>
        /// Signatures for the slots below. The int or string argument is the intValue or
        /// stringValue stored on the queued AnimEvent.
        /// </summary>
        public delegate void OnAnimEvent_ActionBegin();
        public delegate void OnAnimEvent_ActionEnd();
        public delegate void OnAnimEvent_Missile(int index);
        public delegate void OnAnimEvent_Hit(int index);
        public delegate void OnAnimEvent_BladeBegin();
        public delegate void OnAnimEvent_BladeEnd();
        public delegate void OnAnimEvent_PlaySFX(string name);
        public delegate void OnAnimEvent_FootStep();
        public delegate void OnAnimEvent_Command(string cmd);
        public delegate void OnAnimEvent_CameraShake(int shakeId);
        public delegate void OnAnimEvent_CameraZoom(int zoomId);

        /// <summary>
        /// Multicast slots, public so they can also be assigned directly. A null slot means no
        /// subscriber, and HandleEventQueue checks for null before invoking.
        /// </summary>
        public OnAnimEvent_ActionBegin slot_OnAnimEvent_ActionBegin;
        public OnAnimEvent_ActionEnd slot_OnAnimEvent_ActionEnd;
        public OnAnimEvent_Missile slot_OnAnimEvent_Missile;
        public OnAnimEvent_Hit slot_OnAnimEvent_Hit;
        public OnAnimEvent_BladeBegin slot_OnAnimEvent_BladeBegin;
        public OnAnimEvent_BladeEnd slot_OnAnimEvent_BladeEnd;
        public OnAnimEvent_PlaySFX slot_OnAnimEvent_PlaySFX;
        public OnAnimEvent_FootStep slot_OnAnimEvent_FootStep;
        public OnAnimEvent_Command slot_OnAnimEvent_Command;
        public OnAnimEvent_CameraShake slot_OnAnimEvent_CameraShake;
        public OnAnimEvent_CameraZoom slot_OnAnimEvent_CameraZoom;
        // ==========================================================
        public void OnSpawned() 
        {
            _OnSpawned();
        }

        /// <summary>
        /// Clear has to come before the capacity is lowered, because List.Capacity below Count
        /// throws. For example, a burst that grew the list to 64 slots is shrunk back to room for
        /// 10, while a list that never grew past 10 is left alone. Queued events are cleared here
        /// without being returned to the pool.
        /// </summary>
        private void _OnSpawned()
        {
            target = null;
            m_eventQueue.Clear();
            if(m_eventQueue.Capacity > 10){m_eventQueue.Capacity = 10;}
        }

        /// <summary>
        /// Unlike spawn, this destroys every event still queued before clearing the list. Clearing
        /// the slots means handlers from this use of the object do not fire after it is reused.
        /// </summary>
        public void OnDespawned()
        {
            target = null;
            for (int i = 0; i < m_eventQueue.Count; i++){
                var ev = m_eventQueue[i];
                if (ev != null) { AnimEventPool.Destroy(ev); }
            }
            m_eventQueue.Clear();
            ClearAllSigSlots();
        }

        /// <summary>
        /// Receiver of every dispatched event. While it is null, the On* methods drop new events
        /// and HandleEventQueue leaves the queue untouched.
        /// </summary>
        public IAnimEventInterface target { get; set; }

        /// <summary>
        /// Formats a Unity AnimationEvent for logging and includes only the parameters that are
        /// non-zero or non-empty. For example, time 0.5, function "OnHit" and intParameter 2 give:
        /// { time = 0.5, func = "OnHit", arg_i = 2 }.
        /// </summary>
        public static string ToString(AnimationEvent ae)
        {
            var strbd = Common.StringUtils.newStringBuilder;
            strbd.Append("{ ");
            strbd.Append(string.Format("time = {0}, func = \"{1}\"", ae.time, ae.functionName));
            if(ae.intParameter != 0){ strbd.Append(string.Format(", arg_i = {0}", ae.intParameter)); }
            if (!string.IsNullOrEmpty(ae.stringParameter)) { strbd.Append(string.Format(", arg_s = \"{0}\"", ae.stringParameter)); }
            if (ae.floatParameter != 0) { strbd.Append(string.Format(", arg_f = {0}", ae.floatParameter)); }
            strbd.Append(" }");
            return strbd.ToString();
        }

        /// <summary>
        /// Drops every subscriber at once. The LuaDelegate wrappers are disposed only by the
        /// RemoveEventHandler_* methods, not here.
        /// </summary>
        public void ClearAllSigSlots()
        {
            slot_OnAnimEvent_ActionBegin = null;
            slot_OnAnimEvent_ActionEnd = null;
            slot_OnAnimEvent_Missile = null;
            slot_OnAnimEvent_Hit = null;
            slot_OnAnimEvent_BladeBegin = null;
            slot_OnAnimEvent_BladeEnd = null;
            slot_OnAnimEvent_PlaySFX = null;
            slot_OnAnimEvent_FootStep = null;
            slot_OnAnimEvent_Command = null;
            slot_OnAnimEvent_CameraShake = null;
            slot_OnAnimEvent_CameraZoom = null;
        }

        /// <summary>
        /// Count is read again on every iteration, so events queued by a handler during dispatch
        /// are delivered in the same pass. If a slot throws, target is skipped for that event, the
        /// exception is logged and the loop moves on to the next event.
        /// </summary>
        public void HandleEventQueue()
        {
            // Returning here keeps the queued events, which are delivered on a later call once a
            // target is set.
            if (target == null) { return; }
            if (m_eventQueue.Count > 0)
            {
                for (int j = 0; j < m_eventQueue.Count; j++)
                {
                    var ev = m_eventQueue[j];
                    try
                    {
                        // Each branch calls the slot before target, so slot subscribers always see
                        // an event before the target does. An id without a branch is skipped and
                        // its event is still returned to the pool.
                        switch (ev.id)
                        {
                            case AnimEventId.ActionBegin:
                            {
                                if(slot_OnAnimEvent_ActionBegin != null){ slot_OnAnimEvent_ActionBegin(); }
                                // safe for Lua end
                                target.OnAnimEvent_ActionBegin();
                                break;
                            }
                            case AnimEventId.ActionEnd:
                            {
                                if(slot_OnAnimEvent_ActionEnd != null){ slot_OnAnimEvent_ActionEnd(); }
                                // safe for Lua end
                                target.OnAnimEvent_ActionEnd();
                                break;
                            }
                            case AnimEventId.Hit:
                            {
                                if(slot_OnAnimEvent_Hit != null){ slot_OnAnimEvent_Hit(ev.intValue); }
                                // safe for Lua end
                                target.OnAnimEvent_Hit(ev.intValue);
                                break;
                            }
                            case AnimEventId.Missile:
                            {
                                if(slot_OnAnimEvent_Missile != null){ slot_OnAnimEvent_Missile(ev.intValue); }
                                // safe for Lua end
                                target.OnAnimEvent_Missile(ev.intValue);
                                break;
                            }
                            case AnimEventId.PlaySFX:
                            {
                                if(slot_OnAnimEvent_PlaySFX != null){ slot_OnAnimEvent_PlaySFX(ev.stringValue); }
                                // safe for Lua end
                                target.OnAnimEvent_PlaySFX(ev.stringValue);
                                break;
                            }
                            case AnimEventId.FootStep:
                            {
                                if(slot_OnAnimEvent_FootStep != null){ slot_OnAnimEvent_FootStep(); }
                                // safe for Lua end
                                target.OnAnimEvent_FootStep();
                                break;
                            }
                            case AnimEventId.Command:
                            {
                                if(slot_OnAnimEvent_Command != null){ slot_OnAnimEvent_Command(ev.stringValue); }
                                // safe for Lua end
                                target.OnAnimEvent_Command(ev.stringValue);
                                break;
                            }
                            case AnimEventId.CameraShake:
                            {
                                if(slot_OnAnimEvent_CameraShake != null){ slot_OnAnimEvent_CameraShake(ev.intValue); }
                                // safe for Lua end
                                target.OnAnimEvent_CameraShake(ev.intValue);
                                break;
                            }
                            case AnimEventId.CameraZoom:
                            {
                                if(slot_OnAnimEvent_CameraZoom != null){ slot_OnAnimEvent_CameraZoom(ev.intValue); }
                                // safe for Lua end
                                target.OnAnimEvent_CameraZoom(ev.intValue);
                                break;
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Logging instead of rethrowing keeps one failing handler from stopping
                        // the remaining events or leaving them undestroyed.
                        Debug.LogException(ex);
                    }
                    finally
                    {
                        // A handler may have called OnDespawned, which already destroyed this
                        // event and emptied the list. Count is then 0, so the event is not
                        // destroyed twice. Setting the entry to null lets a later OnDespawned
                        // inside this loop skip it.
                        if (j < m_eventQueue.Count && object.ReferenceEquals(m_eventQueue[j], ev))
                        {
                            m_eventQueue[j] = null;
                            AnimEventPool.Destroy(ev);
                        }
                    }
                }
                // Every entry is null or already handed back by this point, so clearing only
                // empties the list.
                m_eventQueue.Clear();
            }
        }

        // ==========================================================
        // 动画开始事件
        public void OnActionBegin()
        {
            // The event is dropped rather than queued when there is no target or the pool returns
            // null. The id set here selects the branch in HandleEventQueue.
            if(target == null){return;}
            var ev = AnimEventPool.Create();
            if(ev == null){return;}
            ev.id = AnimEventId.ActionBegin;
            m_eventQueue.Add(ev);
        }

        // 动画播放完成事件
        public void OnActionEnd()
        {
            if(target == null){return;}
            var ev = AnimEventPool.Create();
            if (ev == null) { return; }
            ev.id = AnimEventId.ActionEnd;
            m_eventQueue.Add(ev);
        }

        /// <summary>
        /// The index is stored in intValue and passed unchanged to both the Hit slot and target.
        /// </summary>
        public void OnHit(int index)
        {
            if (target == null) { return; }
            var ev = AnimEventPool.Create();
            if (ev == null) { return; }
            ev.id = AnimEventId.Hit;
            ev.intValue = index;
            m_eventQueue.Add(ev);
        }

        /// <summary>
        /// Same path as OnHit, but it goes through the Missile branch.
        /// </summary>
        public void OnMissile(int index)
        {
            if (target == null) { return; }
            var ev = AnimEventPool.Create();
            if (ev == null) { return; }
            ev.id = AnimEventId.Missile;
            ev.intValue = index;
            m_eventQueue.Add(ev);
        }

        /// <summary>
        /// The name is stored as given, null included, and handed to both receivers as stringValue.
        /// </summary>
        public void OnPlaySFX(string name)
        {
            if (target == null) { return; }
            var ev = AnimEventPool.Create();
            if (ev == null) { return; }
            ev.id = AnimEventId.PlaySFX;
            ev.stringValue = name;
            m_eventQueue.Add(ev);
        }

        public void OnFootStep()
        {
            if (target == null) { return; }
            var ev = AnimEventPool.Create();
            if (ev == null) { return; }
            ev.id = AnimEventId.FootStep;
            m_eventQueue.Add(ev);
        }

        /// <summary>
        /// The command string goes through stringValue exactly like the sound name in OnPlaySFX.
        /// </summary>
        public void OnCommand(string cmd)
        {
            if (target == null) { return; }
            var ev = AnimEventPool.Create();
            if (ev == null) { return; }
            ev.id = AnimEventId.Command;
            ev.stringValue = cmd;
            m_eventQueue.Add(ev);
        }

        /// <summary>
        /// The shake id goes through intValue. OnCameraZoom below uses the same field for the zoom
        /// id.
        /// </summary>
        public void OnCameraShake(int shakeId)
        {
            if (target == null) { return; }
            var ev = AnimEventPool.Create();
            if (ev == null) { return; }
            ev.id = AnimEventId.CameraShake;
            ev.intValue = shakeId;
            m_eventQueue.Add(ev);
        }

        public void OnCameraZoom(int zoomId)
        {
            if (target == null) { return; }
            var ev = AnimEventPool.Create();
            if (ev == null) { return; }
            ev.id = AnimEventId.CameraZoom;
            ev.intValue = zoomId;
            m_eventQueue.Add(ev);
        }

        /// <summary>
        /// Adding the same LuaFunctor twice creates two separate wrappers, so it fires twice and
        /// each wrapper must be removed with its own token.
        /// </summary>
        public object AddEventHandler_ActionBegin(UniLuax.LuaFunctor function)
        {
            var change = new LuaDelegate<OnAnimEvent_ActionBegin>(function, delegate { function.Invoke(); });
            slot_OnAnimEvent_ActionBegin += change.csFunc;
            return change;
        }

        /// <summary>
        /// Removal works only with a token returned by the matching Add method. A token of another
        /// wrapper type, such as one from AddEventHandler_ActionEnd, fails the cast and returns
        /// false without removing anything. The wrapper is unsubscribed before it is disposed.
        /// </summary>
        public bool RemoveEventHandler_ActionBegin(object function)
        {
            var f = function as LuaDelegate<OnAnimEvent_ActionBegin>;
            if (f != null)
            {
                slot_OnAnimEvent_ActionBegin -= f.csFunc;
                f.Dispose();
                return true;
            }
            return false;
        }

        public object AddEventHandler_ActionEnd(UniLuax.LuaFunctor function)
        {
            var change = new LuaDelegate<OnAnimEvent_ActionEnd>(function, delegate { function.Invoke(); });
            slot_OnAnimEvent_ActionEnd += change.csFunc;
            return change;
        }

        public bool RemoveEventHandler_ActionEnd(object function)
        {
            var f = function as LuaDelegate<OnAnimEvent_ActionEnd>;
            if (f != null)
            {
                slot_OnAnimEvent_ActionEnd -= f.csFunc;
                f.Dispose();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The missile index is forwarded to the Lua function as its single argument.
        /// </summary>
        public object AddEventHandler_Missile(UniLuax.LuaFunctor function)
        {
            var change = new LuaDelegate<OnAnimEvent_Missile>(function, delegate(int index) { function.Invoke(index); });
            slot_OnAnimEvent_Missile += change.csFunc;
            return change;
        }

        public bool RemoveEventHandler_Missile(object function)
        {
            var f = function as LuaDelegate<OnAnimEvent_Missile>;
            if (f != null)
            {
                slot_OnAnimEvent_Missile -= f.csFunc;
                f.Dispose();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The hit index that HandleEventQueue passes to the slot reaches the Lua function
        /// unchanged.
        /// </summary>
        public object AddEventHandler_Hit(UniLuax.LuaFunctor function)
        {
            var change = new LuaDelegate<OnAnimEvent_Hit>(function, delegate(int index) { function.Invoke(index); });
            slot_OnAnimEvent_Hit += change.csFunc;
            return change;
        }

        public bool RemoveEventHandler_Hit(object function)
        {
            var f = function as LuaDelegate<OnAnimEvent_Hit>;
            if (f != null)
            {
                slot_OnAnimEvent_Hit -= f.csFunc;
                f.Dispose();
                return true;
            }
            return false;
        }

        /// <summary>
        /// This subscribes to a slot that the HandleEventQueue switch never invokes.
        /// </summary>
        public object AddEventHandler_BladeBegin(UniLuax.LuaFunctor function)
        {
            var change = new LuaDelegate<OnAnimEvent_BladeBegin>(function, delegate { function.Invoke(); });
            slot_OnAnimEvent_BladeBegin += change.csFunc;
            return change;
        }

        public bool RemoveEventHandler_BladeBegin(object function)
        {
            var f = function as LuaDelegate<OnAnimEvent_BladeBegin>;
            if (f != null)
            {
                slot_OnAnimEvent_BladeBegin -= f.csFunc;
                f.Dispose();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The BladeEnd slot is likewise not invoked by the HandleEventQueue switch.
        /// </summary>
        public object AddEventHandler_BladeEnd(UniLuax.LuaFunctor function)
        {
            var change = new LuaDelegate<OnAnimEvent_BladeEnd>(function, delegate { function.Invoke(); });
            slot_OnAnimEvent_BladeEnd += change.csFunc;
            return change;
        }

        public bool RemoveEventHandler_BladeEnd(object function)
        {
            var f = function as LuaDelegate<OnAnimEvent_BladeEnd>;
            if (f != null)
            {
                slot_OnAnimEvent_BladeEnd -= f.csFunc;
                f.Dispose();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The sound name string is forwarded to the Lua function, null included.
        /// </summary>
        public object AddEventHandler_PlaySFX(UniLuax.LuaFunctor function)
        {
            var change = new LuaDelegate<OnAnimEvent_PlaySFX>(function, delegate(string str) { function.Invoke(str); });
            slot_OnAnimEvent_PlaySFX += change.csFunc;
            return change;
        }

        public bool RemoveEventHandler_PlaySFX(object function)
        {
            var f = function as LuaDelegate<OnAnimEvent_PlaySFX>;
            if (f != null)
            {
                slot_OnAnimEvent_PlaySFX -= f.csFunc;
                f.Dispose();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The wrapper takes no arguments, so the Lua function is invoked with none.
        /// </summary>
        public object AddEventHandler_FootStep(UniLuax.LuaFunctor function)
        {
            var change = new LuaDelegate<OnAnimEvent_FootStep>(function, delegate { function.Invoke(); });
            slot_OnAnimEvent_FootStep += change.csFunc;
            return change;
        }

        public bool RemoveEventHandler_FootStep(object function)
        {
            var f = function as LuaDelegate<OnAnimEvent_FootStep>;
            if (f != null)
            {
                slot_OnAnimEvent_FootStep -= f.csFunc;
                f.Dispose();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The command string from stringValue is forwarded to the Lua function unchanged.
        /// </summary>
        public object AddEventHandler_Command(UniLuax.LuaFunctor function)
        {
            var change = new LuaDelegate<OnAnimEvent_Command>(function, delegate(string cmd) { function.Invoke(cmd); });
            slot_OnAnimEvent_Command += change.csFunc;
            return change;
        }

        public bool RemoveEventHandler_Command(object function)
        {
            var f = function as LuaDelegate<OnAnimEvent_Command>;
            if (f != null)
            {
                slot_OnAnimEvent_Command -= f.csFunc;
                f.Dispose();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The shake id taken from intValue becomes the Lua function's argument.
        /// </summary>
        public object AddEventHandler_CameraShake(UniLuax.LuaFunctor function)
        {
            var change = new LuaDelegate<OnAnimEvent_CameraShake>(function, delegate(int shakeId) { function.Invoke(shakeId); });
            slot_OnAnimEvent_CameraShake += change.csFunc;
            return change;
        }

        public bool RemoveEventHandler_CameraShake(object function)
        {
            var f = function as LuaDelegate<OnAnimEvent_CameraShake>;
            if (f != null)
            {
                slot_OnAnimEvent_CameraShake -= f.csFunc;
                f.Dispose();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The lambda parameter receives the zoom id that HandleEventQueue passes from intValue.
        /// </summary>
        public object AddEventHandler_CameraZoom(UniLuax.LuaFunctor function)
        {
            var change = new LuaDelegate<OnAnimEvent_CameraZoom>(function, delegate(int zoomTime) { function.Invoke(zoomTime); });
            slot_OnAnimEvent_CameraZoom += change.csFunc;
            return change;
        }

        /// <summary>
        /// This behaves like the other Remove methods: a cast check, then unsubscribe, then
        /// Dispose, and false for a foreign token.
        /// </summary>
        public bool RemoveEventHandler_CameraZoom(object function)
        {
            var f = function as LuaDelegate<OnAnimEvent_CameraZoom>;
            if (f != null)
            {
                slot_OnAnimEvent_CameraZoom -= f.csFunc;
                f.Dispose();
                return true;
            }
            return false;
        }
    }
}
