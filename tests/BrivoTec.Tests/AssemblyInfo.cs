// The tests share one process environment (settings, printer folders, the opener's log).
[assembly: CollectionBehavior(DisableTestParallelization = true)]
