using System;
using System.IO;
using LanraRen.Basics;
using UnityEngine;

namespace LanraRen.Start
{
    /// <summary>
    /// Does Unity's part of starting the game and no more: points persistentDataPath at a folder, runs the
    /// start-up methods, and runs frames on the engine stand-in.
    /// Usage: dotnet run --project start [-- --data FOLDER] [--frames N]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
            int frames = 60;
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--data") data = args[i + 1];
                if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
            }
            Application.persistentDataPath = Path.GetFullPath(data);
            Debug.Log("Persistent data: " + Application.persistentDataPath);

            Engine.Boot(typeof(MonoSingleton).Assembly);
            for (int i = 0; i < frames; i++) Engine.Step(1f / 60f);
            Debug.Log($"Ran {Time.frameCount} frames ({Time.time:0.00} s)");
            return 0;
        }
    }
}
