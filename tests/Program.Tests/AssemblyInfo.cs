// The engine stand-in keeps global state (scene, time, coroutines): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    static class TestAssemblyStart
    {
        // Common.ProjectPath reads the engine's paths once, as in the game, where they never change. Fix
        // them at the repo's Assets folder before any test points the engine elsewhere, whatever the order.
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Start()
        {
            P3Assets.Use();
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Common.ProjectPath).TypeHandle);
        }
    }
}
