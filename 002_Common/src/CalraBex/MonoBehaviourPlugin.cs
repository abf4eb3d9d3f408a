/*
 * Bundles optional hooks, one per MonoBehaviour lifecycle event, each taking a MonoBehaviour, plus
 * callMethodImp, which takes a component, an int and an SValue. Any field may be null, so callers
 * must check it before invoking.
 */
using UnityEngine;
using System;
using Common;

namespace CalraBex
{
    // The way to avoid from monobehaviour's events called.
    public class MonoBehaviourPlugin
    {
        public Action<MonoBehaviour> onAwake;
        public Action<MonoBehaviour> onStart;
        public Action<MonoBehaviour> onDestroy;
        public Action<MonoBehaviour> onSpawned;
        public Action<MonoBehaviour> onDespawned;
        public Action<MonoBehaviour> onUpdate;
        public Action<MonoBehaviour> onApplicationQuit;
        public Action<MonoBehaviour> onEnable;
        public Action<MonoBehaviour> onDisable;
        public Action<MonoBehaviour> onApplicationPause;
        public Func<Component, int, SValue, SValue> callMethodImp;
    }
}
