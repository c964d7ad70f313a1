using Xunit;

// The engine stand-in holds one world, so tests that run scenes take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
