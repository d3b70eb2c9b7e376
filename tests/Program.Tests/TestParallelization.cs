using Xunit;

// The parts' tests share process-wide state (stand-in servers, certificate stores, ambient transactions of Mono's
// WCF, the registry): they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
