// Part of the engine stand-in (no counterpart in the real engine): ticks the time-driven engine
// components (Animation, Animator, AudioSource, VideoPlayer, PlayableDirector) once per frame of the
// frame loop, so that animation events, clip ends and video end events happen without a caller
// reading them, and tells them when they became enabled and active (playOnAwake, playAutomatically):
// a component added to a live object counts as already enabled (its Awake had no clip yet), one
// cloned from a prefab or activated later becomes enabled at the next frame.
// Each component also catches up by itself whenever it is read (Time.time decides).
using System.Collections.Generic;

namespace UnityEngine
{
    internal interface IMediaTicked
    {
        // bring the component's state up to the current Time
        void Sync();
        // the component became enabled and active (true) or stopped being so (false)
        void EngineEnabled(bool on);
    }

    internal static class MediaClock
    {
        static readonly Dictionary<IMediaTicked, bool> s_items = new Dictionary<IMediaTicked, bool>(ReferenceEqualityComparer.Instance);
        static bool s_hooked;

        static bool IsOn(IMediaTicked item)
        {
            return item is Behaviour b && !b.m_destroyed && b.isActiveAndEnabled && !b.m_gameObject.m_isAsset;
        }

        public static void Register(IMediaTicked item)
        {
            lock (s_items)
            {
                if (!s_hooked) { EngineLoop.frameStarted += Tick; s_hooked = true; }
                s_items[item] = IsOn(item);
            }
        }

        static void Tick()
        {
            List<IMediaTicked> items;
            lock (s_items)
            {
                items = new List<IMediaTicked>();
                foreach (IMediaTicked i in new List<IMediaTicked>(s_items.Keys))
                {
                    if (i is Object o && o.m_destroyed) s_items.Remove(i);
                    else items.Add(i);
                }
            }
            foreach (IMediaTicked i in items)
            {
                try
                {
                    bool on = IsOn(i), was;
                    lock (s_items) { was = s_items[i]; s_items[i] = on; }
                    if (on != was) i.EngineEnabled(on);
                    i.Sync();
                }
                catch (System.Exception e) { Debug.LogException(e); }
            }
        }
    }
}
