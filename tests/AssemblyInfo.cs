using Xunit;

// The stand-ins listen on fixed ports and the client keeps static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
