using Xunit;

// Every test drives the one static engine stand-in (Host), so none run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection
{
}
