using Xunit;

namespace Program.Tests
{
    /// <summary>The engine stand-in is one host per process: tests that run frames do not run side by side.</summary>
    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection { }
}
