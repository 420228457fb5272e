using Xunit;

namespace Program.Tests
{
    /// <summary>The engine stand-in is one host per process: tests that run frames do not run side by side.</summary>
    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection
    {
        /// <summary>The run's data (PlayerPrefs) in a folder of the tests' own, not the player's.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void PointDataAtATestFolder() =>
            UnityEngine.Application.persistentDataPath = System.IO.Directory.CreateTempSubdirectory("program-tests-").FullName;
    }
}
