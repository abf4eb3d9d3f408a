/*
 * Tests MonoSingleton through three small subclasses. sharedInstance creates the object on first
 * use, names it after the type in brackets, parents it under Root.node and registers the type with
 * MonoSingletonSaver, and Destroy removes that registration. The saver drives Update of
 * ExecuteInEditMode singletons, and no instance is made after quit. Each test begins with
 * EngineLoop.Reset because the singletons and loop flags are static.
 */
using CalraBex;
using Common;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class CommonSingletonFoo : MonoSingleton<CommonSingletonFoo> { }

    public class CommonSingletonQuit : MonoSingleton<CommonSingletonQuit> { }

    [ExecuteInEditMode]
    public class CommonSingletonEditor : MonoSingleton<CommonSingletonEditor>
    {
        public int updates;
        void Update() { ++updates; }
    }

    public class CommonSingletonTests
    {
        [Fact]
        public void SharedInstanceIsCreatedNamedParentedAndSaved()
        {
            EngineLoop.Reset();
            using (var log = new CommonLog())
            {
                var foo = CommonSingletonFoo.sharedInstance;

                Assert.Equal("[CommonSingletonFoo]", foo.name);
                Assert.Same(Root.node.transform, foo.transform.parent);
                Assert.True(MonoSingletonSaver.Exists(typeof(CommonSingletonFoo)));
                // Create hands back the existing instance instead of making a second one.
                Assert.Same(foo, CommonSingletonFoo.Create());
                Assert.Contains("Base => Initialize MonoSingleton CommonSingletonFoo...", log.lines);
            }

            CommonSingletonFoo.Destroy();
            Assert.False(CommonSingletonFoo.valid);
            Assert.False(MonoSingletonSaver.Exists(typeof(CommonSingletonFoo)));
        }

        [Fact]
        public void SaverRunsUpdateOfEditModeSingletonsOnlyOutsidePlayMode()
        {
            EngineLoop.Reset();
            var ed = CommonSingletonEditor.sharedInstance;

            // After Reset the loop counts as playing, so the saver leaves Update uncalled and the
            // count stays 0.
            MonoSingletonSaver.UpdateInEditMode();
            Assert.Equal(0, ed.updates);

            EngineLoop.isPlaying = false;
            try
            {
                MonoSingletonSaver.UpdateInEditMode();
                Assert.Equal(1, ed.updates);
            }
            finally
            {
                EngineLoop.isPlaying = true;
                CommonSingletonEditor.Destroy();
            }
        }

        [Fact]
        public void NoNewInstanceAfterApplicationQuitInPlayMode()
        {
            EngineLoop.Reset();
            var first = CommonSingletonQuit.sharedInstance;
            EngineLoop.SendApplicationQuit();
            // With quit sent and the only instance destroyed, sharedInstance returns null rather
            // than building a new object.
            Object.DestroyImmediate(first.gameObject);

            Assert.Null(CommonSingletonQuit.sharedInstance);
        }
    }
}
