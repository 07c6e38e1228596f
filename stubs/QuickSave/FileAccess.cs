// Working replacement of the CI.QuickSave library (patched build): file storage under Application.persistentDataPath, with the folder selector and compound saves.
using System.Collections.Generic;
using System.IO;
using LanraRen.Basics;
using UnityEngine;

namespace CI.QuickSave.Core.Storage
{
    public static class FileAccess
    {
        static readonly Dictionary<string, byte[]> pending = new Dictionary<string, byte[]>();
        static int compoundDepth;

        /// <summary>Picks the subfolder of persistentDataPath the files go to (none when null or empty).</summary>
        public static IFolderSelector FolderSelector { get; set; }

        static FileAccess()
        {
            Engine.Resetting += () => { pending.Clear(); compoundDepth = 0; };
        }

        /// <summary>Until the matching EndCompoundSave, writes are kept in memory and land on disk together.</summary>
        public static void BeginCompoundSave() => compoundDepth++;

        public static void EndCompoundSave()
        {
            if (compoundDepth == 0) return;
            if (--compoundDepth > 0) return;
            foreach (var kv in pending) WriteNow(kv.Key, kv.Value);
            pending.Clear();
        }

        internal static string BasePath
        {
            get
            {
                string folder = FolderSelector?.FolderName;
                return string.IsNullOrEmpty(folder) ? Application.persistentDataPath : Path.Combine(Application.persistentDataPath, folder);
            }
        }

        internal static string PathOf(string filename) => Path.Combine(BasePath, filename);

        internal static bool Exists(string filename)
        {
            string path = PathOf(filename);
            return pending.ContainsKey(path) || File.Exists(path);
        }

        internal static byte[] Load(string filename)
        {
            string path = PathOf(filename);
            if (pending.TryGetValue(path, out var data)) return data;
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        internal static void Save(string filename, byte[] data)
        {
            string path = PathOf(filename);
            if (compoundDepth > 0) pending[path] = data;
            else WriteNow(path, data);
        }

        static void WriteNow(string path, byte[] data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
        }
    }
}
