// The engine stand-in is one static scene, as Unity's is: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
