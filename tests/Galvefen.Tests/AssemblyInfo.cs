// The tests share the registry, the board file and the X display, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
