using Xunit;

// The program keeps its state in statics (the service provider, the signals, the engine stand-in's
// frame loop), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
