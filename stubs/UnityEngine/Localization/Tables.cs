// Plain stand-in of the Unity Localization API (Tables): table and entry references, StringTable and StringTableEntry (entries kept in memory, from the asset's fields).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Localization.Tables
{
    [Serializable]
    public struct TableReference
    {
        public enum Type { Empty, Guid, Name }

        [SerializeField] string m_TableCollectionName;

        public string TableCollectionName => m_TableCollectionName;
        public Type ReferenceType => string.IsNullOrEmpty(m_TableCollectionName) ? Type.Empty : Type.Name;

        public static implicit operator TableReference(string tableCollectionName) => new TableReference { m_TableCollectionName = tableCollectionName };
        public override string ToString() => m_TableCollectionName ?? "";
    }

    [Serializable]
    public struct TableEntryReference
    {
        public enum Type { Empty, Name, Id }

        [SerializeField] long m_KeyId;
        [SerializeField] string m_Key;

        public string Key => m_Key;
        public long KeyId => m_KeyId;
        public Type ReferenceType => !string.IsNullOrEmpty(m_Key) ? Type.Name : m_KeyId != 0 ? Type.Id : Type.Empty;

        public static implicit operator TableEntryReference(string key) => new TableEntryReference { m_Key = key };
        public override string ToString() => ReferenceType == Type.Id ? m_KeyId.ToString() : m_Key ?? "";
    }

    /// <summary>One entry as the asset stores it.</summary>
    [Serializable]
    public class TableEntryData
    {
        [SerializeField] public long m_Id;
        [SerializeField] public string m_Key;
        [SerializeField] public string m_Localized;
    }

    public class StringTableEntry
    {
        internal StringTableEntry(StringTable table, TableEntryData data)
        {
            Table = table;
            Data = data;
        }

        internal TableEntryData Data { get; }
        public StringTable Table { get; }
        public string Key => Data.m_Key;
        public long KeyId => Data.m_Id;
        public string Value { get => Data.m_Localized; set => Data.m_Localized = value; }

        public string GetLocalizedString(params object[] args) => LocalizationFormat.Format(Value, args);
        public override string ToString() => $"{Key}: {Value}";
    }

    public class StringTable : ScriptableObject
    {
        [SerializeField] string m_TableCollectionName;
        [SerializeField] LocaleIdentifier m_LocaleId;
        [SerializeField] List<TableEntryData> m_TableData = new List<TableEntryData>();
        [NonSerialized] List<StringTableEntry> m_Entries;

        /// <summary>Settable in the stand-in (Unity reads it from the shared table data).</summary>
        public string TableCollectionName { get => m_TableCollectionName; set => m_TableCollectionName = value; }
        public LocaleIdentifier LocaleIdentifier { get => m_LocaleId; set => m_LocaleId = value; }

        List<StringTableEntry> Entries()
        {
            if (m_Entries == null)
            {
                m_TableData = m_TableData ?? new List<TableEntryData>();
                m_Entries = m_TableData.Select(d => new StringTableEntry(this, d)).ToList();
            }
            return m_Entries;
        }

        public StringTableEntry GetEntry(string key) => key == null ? null : Entries().FirstOrDefault(e => e.Key == key);
        public StringTableEntry GetEntry(long keyId) => Entries().FirstOrDefault(e => e.KeyId == keyId);
        public StringTableEntry GetEntryFromReference(TableEntryReference entryReference) =>
            entryReference.ReferenceType == TableEntryReference.Type.Id ? GetEntry(entryReference.KeyId) : GetEntry(entryReference.Key);

        public override string ToString() => $"{TableCollectionName}({LocaleIdentifier})";
    }
}
