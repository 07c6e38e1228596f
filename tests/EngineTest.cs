using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The engine stand-in is static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LanraRen.Tests
{
    /// <summary>Each test starts on a fresh engine stand-in, with the shipped Resources and an empty save folder.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "lanraren-tests-" + Guid.NewGuid().ToString("N"));

        protected EngineTest()
        {
            Engine.Reset();
            Resources.Root = ShippedResources();
            Application.persistentDataPath = SaveFolder;
        }

        static string ShippedResources([CallerFilePath] string here = "") => Path.Combine(Path.GetDirectoryName(here), "..", "Resources");

        /// <summary>Runs frames until the given seconds of game time have passed.</summary>
        protected static void Run(float seconds) => Engine.Run(seconds);

        public void Dispose()
        {
            Engine.Reset();
            if (Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
        }
    }
}
