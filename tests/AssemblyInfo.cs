using Xunit;

// The windows share the options and the settings, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
