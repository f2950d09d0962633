// The library keeps its session and settings in static state (SesionManager, ComprobanteManager),
// as the programs that use it do: test classes run one at a time so they don't overwrite each other's.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
