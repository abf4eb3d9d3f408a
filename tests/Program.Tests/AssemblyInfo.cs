// The engine stand-in keeps global state (scene, time, coroutines): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
