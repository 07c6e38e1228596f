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
        static readonly TextWriter ConsoleError = Console.Error;

        protected EngineTest()
        {
            Engine.Reset();
            Resources.Root = ShippedResources();
            Application.persistentDataPath = SaveFolder;
        }

        static string ShippedResources([CallerFilePath] string here = "") => Path.Combine(Path.GetDirectoryName(here), "..", "Resources");

        /// <summary>Runs frames until the given seconds of game time have passed.</summary>
        protected static void Run(float seconds) => Engine.Run(seconds);

        /// <summary>What Debug writes as warnings and errors from now on, until the test ends.</summary>
        protected static StringWriter CaptureWarningsAndErrors()
        {
            var log = new StringWriter();
            Console.SetError(log);
            return log;
        }

        public void Dispose()
        {
            Engine.Reset();
            Console.SetError(ConsoleError);
            if (Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
        }
    }
}
