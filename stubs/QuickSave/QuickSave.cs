// Working replacement of the CI.QuickSave library: settings, writer, reader and raw access; values are JSON (Newtonsoft.Json), optionally Gzip-compressed and AES-encrypted.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Storage = CI.QuickSave.Core.Storage.FileAccess;

namespace CI.QuickSave
{
    public enum SecurityMode { None, Aes }
    public enum CompressionMode { None, Gzip }

    public class QuickSaveSettings
    {
        public SecurityMode SecurityMode { get; set; }
        public string Password { get; set; }
        public CompressionMode CompressionMode { get; set; }
    }

    public class QuickSaveException : Exception
    {
        public QuickSaveException(string message, Exception inner = null) : base(message, inner) { }
    }

    /// <summary>Reads and writes a root (one .json file): its keys with their JSON values.</summary>
    internal static class RootFile
    {
        static readonly byte[] Salt = Encoding.UTF8.GetBytes("CI.QuickSave.Salt");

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

        internal static JObject Load(string root, QuickSaveSettings settings)
        {
            byte[] data = Storage.Load(FileName(root));
            if (data == null) return new JObject();
            try
            {
                if (settings != null && settings.SecurityMode == SecurityMode.Aes) data = Aes(data, settings.Password, false);
                if (data.Length > 1 && data[0] == 0x1f && data[1] == 0x8b)
                {
                    using (var gz = new GZipStream(new MemoryStream(data), System.IO.Compression.CompressionMode.Decompress))
                    using (var ms = new MemoryStream())
                    {
                        gz.CopyTo(ms);
                        data = ms.ToArray();
                    }
                }
                using (var reader = new JsonTextReader(new StringReader(Encoding.UTF8.GetString(data))) { DateParseHandling = DateParseHandling.None })
                    return JObject.Load(reader);
            }
            catch (Exception e) when (!(e is QuickSaveException))
            {
                throw new QuickSaveException("Failed to read root " + root, e);
            }
        }

        internal static void Save(string root, QuickSaveSettings settings, JObject items)
        {
            byte[] data = Encoding.UTF8.GetBytes(items.ToString(Formatting.Indented));
            if (settings != null && settings.CompressionMode == CompressionMode.Gzip)
            {
                using (var ms = new MemoryStream())
                {
                    using (var gz = new GZipStream(ms, System.IO.Compression.CompressionMode.Compress)) gz.Write(data, 0, data.Length);
                    data = ms.ToArray();
                }
            }
            if (settings != null && settings.SecurityMode == SecurityMode.Aes) data = Aes(data, settings.Password, true);
            Storage.Save(FileName(root), data);
        }

        static byte[] Aes(byte[] data, string password, bool encrypt)
        {
            using (var aes = System.Security.Cryptography.Aes.Create())
            {
                aes.Key = Rfc2898DeriveBytes.Pbkdf2(password ?? "", Salt, 1000, HashAlgorithmName.SHA256, 32);
                if (encrypt)
                {
                    aes.GenerateIV();
                    using (var enc = aes.CreateEncryptor())
                    {
                        byte[] body = enc.TransformFinalBlock(data, 0, data.Length);
                        var result = new byte[16 + body.Length];
                        Buffer.BlockCopy(aes.IV, 0, result, 0, 16);
                        Buffer.BlockCopy(body, 0, result, 16, body.Length);
                        return result;
                    }
                }
                var iv = new byte[16];
                Buffer.BlockCopy(data, 0, iv, 0, 16);
                aes.IV = iv;
                using (var dec = aes.CreateDecryptor()) return dec.TransformFinalBlock(data, 16, data.Length - 16);
            }
        }

        internal static JToken ToToken<T>(T value) =>
            JToken.ReadFrom(new JsonTextReader(new StringReader(JsonConvert.SerializeObject(value, typeof(T), Json))) { DateParseHandling = DateParseHandling.None });

        internal static T FromToken<T>(JToken token) => JsonConvert.DeserializeObject<T>(token.ToString(Formatting.None), Json);
    }

    public class QuickSaveWriter
    {
        readonly string root;
        readonly QuickSaveSettings settings;
        readonly JObject items;

        QuickSaveWriter(string root, QuickSaveSettings settings)
        {
            this.root = root;
            this.settings = settings ?? new QuickSaveSettings();
            // Keys already saved under this root are kept; Write adds or replaces.
            items = RootFile.Load(root, this.settings);
        }

        public static QuickSaveWriter Create(string root) => new QuickSaveWriter(root, null);
        public static QuickSaveWriter Create(string root, QuickSaveSettings settings) => new QuickSaveWriter(root, settings);

        /// <summary>Keeps the value as it is now; nothing reaches the disk until Commit.</summary>
        public QuickSaveWriter Write<T>(string key, T value)
        {
            if (string.IsNullOrEmpty(key)) throw new ArgumentException("QuickSave key must not be empty");
            items[key] = RootFile.ToToken(value);
            return this;
        }

        public bool Exists(string key) => items.ContainsKey(key);

        public QuickSaveWriter Delete(string key)
        {
            items.Remove(key);
            return this;
        }

        public void Commit() => RootFile.Save(root, settings, items);
    }

    public class QuickSaveReader
    {
        readonly string root;
        readonly QuickSaveSettings settings;
        JObject items;

        QuickSaveReader(string root, QuickSaveSettings settings)
        {
            this.root = root;
            this.settings = settings ?? new QuickSaveSettings();
            items = RootFile.Load(root, this.settings);
        }

        public static QuickSaveReader Create(string root) => new QuickSaveReader(root, null);
        public static QuickSaveReader Create(string root, QuickSaveSettings settings) => new QuickSaveReader(root, settings);

        /// <summary>Reads the root again from storage.</summary>
        public QuickSaveReader Reload()
        {
            items = RootFile.Load(root, settings);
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

        public bool Exists(string key) => items.ContainsKey(key);
    }

    /// <summary>Whole files in the QuickSave folder, by file name.</summary>
    public static class QuickSaveRaw
    {
        public static bool Exists(string filename) => Storage.Exists(filename);
        public static void Delete(string filename) => Storage.Delete(filename);
    }
}
