// Working replacement of the CI.QuickSave library: settings, writer, reader and raw access; values are JSON (Newtonsoft.Json). The code passes only default settings, so nothing is compressed or encrypted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Storage = CI.QuickSave.Core.Storage.FileAccess;

namespace CI.QuickSave
{
    public enum SecurityMode { None }
    public enum CompressionMode { None, Gzip }

    public class QuickSaveSettings { }

    public class QuickSaveException : Exception
    {
        public QuickSaveException(string message, Exception inner = null) : base(message, inner) { }
    }

    /// <summary>Reads and writes a root (one .json file): its keys with their JSON values.</summary>
    internal static class RootFile
    {
        internal static readonly JsonSerializerSettings Json = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ContractResolver = new FieldsOfEngineValues()
        };

        /// <summary>Engine value types (Vector3, Color, Quaternion ...) are written by their fields only, as Unity serializes them.</summary>
        sealed class FieldsOfEngineValues : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                if (objectType.IsValueType && objectType.Namespace != null && objectType.Namespace.StartsWith("UnityEngine"))
                    return new List<MemberInfo>(objectType.GetFields(BindingFlags.Public | BindingFlags.Instance));
                return base.GetSerializableMembers(objectType);
            }
        }

        internal static string FileName(string root) => root + ".json";

        internal static JObject Load(string root)
        {
            byte[] data = Storage.Load(FileName(root));
            if (data == null) return new JObject();
            try
            {
                using (var reader = new JsonTextReader(new StringReader(Encoding.UTF8.GetString(data))) { DateParseHandling = DateParseHandling.None })
                    return JObject.Load(reader);
            }
            catch (Exception e) when (!(e is QuickSaveException))
            {
                throw new QuickSaveException("Failed to read root " + root, e);
            }
        }

        internal static void Save(string root, JObject items) => Storage.Save(FileName(root), Encoding.UTF8.GetBytes(items.ToString(Formatting.Indented)));

        internal static JToken ToToken<T>(T value) =>
            JToken.ReadFrom(new JsonTextReader(new StringReader(JsonConvert.SerializeObject(value, typeof(T), Json))) { DateParseHandling = DateParseHandling.None });

        internal static T FromToken<T>(JToken token) => JsonConvert.DeserializeObject<T>(token.ToString(Formatting.None), Json);
    }

    public class QuickSaveWriter
    {
        readonly string root;
        readonly JObject items;

        QuickSaveWriter(string root)
        {
            this.root = root;
            // Keys already saved under this root are kept; Write adds or replaces.
            items = RootFile.Load(root);
        }

        public static QuickSaveWriter Create(string root) => new QuickSaveWriter(root);
        /// <summary>
        /// The settings argument is ignored here, unlike QuickSave, which applies its security and
        /// compression modes; roots are always written as plain indented JSON.
        /// </summary>
        public static QuickSaveWriter Create(string root, QuickSaveSettings settings) => new QuickSaveWriter(root);

        /// <summary>Keeps the value as it is now; nothing reaches the disk until Commit.</summary>
        public QuickSaveWriter Write<T>(string key, T value)
        {
            if (string.IsNullOrEmpty(key)) throw new ArgumentException("QuickSave key must not be empty");
            items[key] = RootFile.ToToken(value);
            return this;
        }

        public void Commit() => RootFile.Save(root, items);
    }

    public class QuickSaveReader
    {
        readonly string root;
        JObject items;

        QuickSaveReader(string root)
        {
            this.root = root;
            items = RootFile.Load(root);
        }

        public static QuickSaveReader Create(string root) => new QuickSaveReader(root);
        /// <summary>
        /// As with the writer, the settings are ignored here, unlike QuickSave, which uses them to
        /// decrypt and decompress; a root is always read as plain UTF-8 JSON.
        /// </summary>
        public static QuickSaveReader Create(string root, QuickSaveSettings settings) => new QuickSaveReader(root);

        /// <summary>Reads the root again from storage.</summary>
        public QuickSaveReader Reload()
        {
            items = RootFile.Load(root);
            return this;
        }

        public T Read<T>(string key)
        {
            if (!items.TryGetValue(key, out var token)) throw new QuickSaveException("Key does not exists: " + key);
            try { return RootFile.FromToken<T>(token); }
            catch (JsonException e) { throw new QuickSaveException("Failed to read key " + key, e); }
        }

        public bool TryRead<T>(string key, out T result)
        {
            result = default;
            if (!items.TryGetValue(key, out var token)) return false;
            try
            {
                result = RootFile.FromToken<T>(token);
                return true;
            }
            catch (JsonException) { return false; }
        }
    }

    /// <summary>Whole files in the QuickSave folder, by file name.</summary>
    public static class QuickSaveRaw
    {
        public static bool Exists(string filename) => Storage.Exists(filename);
    }
}
