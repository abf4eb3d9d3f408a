/*
 * Checks two engine components. A binder destroys the MonoBehaviour it replaces, and a tracker
 * logs its Awake and runs an onDestroy hook without letting the hook's exception escape
 * DestroyImmediate.
 */
using System;
using CalraBex;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class CommonComponentTests
    {
        class Binder : BaseMonoBehaviourBinder { }

        class Payload : MonoBehaviour { }

        [Fact]
        public void BinderDestroysTheInstanceItReplaces()
        {
            EngineLoop.Reset();
            var go = new GameObject("binder");
            var binder = go.AddComponent<Binder>();
            var first = go.AddComponent<Payload>();
            var second = go.AddComponent<Payload>();

            binder.instance = first;
            binder.instance = second;
            // Assigning a second instance destroyed the first. After the frame, the engine's ==
            // reports the destroyed object as null.
            EngineLoop.Frame();

            Assert.True(first == null);
            Assert.Same(second, binder.instance);
            Func<object, MonoBehaviour> get = BaseMonoBehaviourBinder.GetInstanceFunc();
            Assert.Same(second, get(binder));
            // The getter delegate gives null for anything that is not a binder instead of
            // throwing.
            Assert.Null(get("not a binder"));
        }

        [Fact]
        public void TrackerLogsAwakeAndCallsItsDestroyHookSwallowingErrors()
        {
            EngineLoop.Reset();
            using (var log = new CommonLog())
            {
                var go = new GameObject("tracked");
                var tracker = go.AddComponent<MonoBehaviourTracker>();
                Assert.Contains("MonoBehaviourTracker.Awake", log.lines);

                bool called = false;
                tracker.onDestroy = () => { called = true; throw new InvalidOperationException("hook"); };
                // The hook throws, yet the test goes on, so the exception stays inside the
                // destroy. No OnDestroy line is logged.
                UnityEngine.Object.DestroyImmediate(go);

                Assert.True(called);
                Assert.DoesNotContain("MonoBehaviourTracker.OnDestroy", log.lines);
            }
        }
    }
}
