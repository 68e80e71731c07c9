using Xunit;

// The engine stand-in, App and the stores are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
