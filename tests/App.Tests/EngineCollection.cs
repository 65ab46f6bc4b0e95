using UnityEngine;
using Xunit;

// Every test drives the one static engine stand-in (Host), so none run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Frames run in real time, as in the program: the content server answers while game time passes.
[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection : ICollectionFixture<EngineCollection>
{
    public EngineCollection()
    {
        Host.RealTime = true;
    }
}
