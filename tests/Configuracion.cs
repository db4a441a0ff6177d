// The game keeps its state in statics and singletons (the engine's frame loop, PlayerPrefs, Usuario),
// so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
