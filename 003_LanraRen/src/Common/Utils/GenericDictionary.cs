using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LanraRen.Common.Utils {
    /// <summary>
    /// A dictionary that Unity can serialize and show in the inspector: the entries are kept in
    /// two parallel lists (keys[i] maps to values[i]), and the lookup table is rebuilt from them
    /// whenever the lists were replaced or changed size behind its back (deserialized, cloned,
    /// edited). A repeated key keeps its last value.
    /// </summary>
    [Serializable]
    public class GenericDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>> {
        [SerializeField] private List<TKey> keys = new List<TKey>();
        [SerializeField] private List<TValue> values = new List<TValue>();

        [NonSerialized] private Dictionary<TKey, TValue> table;
        [NonSerialized] private List<TKey> tableKeys;
        [NonSerialized] private List<TValue> tableValues;
        [NonSerialized] private int tableSourceCount;

        public GenericDictionary() {
        }

        /// <summary>
        /// Also lets serializers that read the entries as a list of key/value pairs build one.
        /// </summary>
        public GenericDictionary(IEnumerable<KeyValuePair<TKey, TValue>> entries) {
            foreach (var entry in entries) {
                this[entry.Key] = entry.Value;
            }
        }

        private Dictionary<TKey, TValue> Table {
            get {
                if (table == null || !ReferenceEquals(tableKeys, keys) || !ReferenceEquals(tableValues, values)
                    || tableSourceCount != keys.Count + values.Count) {
                    Rebuild();
                }

                return table;
            }
        }

        public TValue this[TKey key] {
            get => Table[key];
            set {
                var current = Table;
                if (current.ContainsKey(key)) {
                    values[keys.LastIndexOf(key)] = value;
                }
                else {
                    keys.Add(key);
                    values.Add(value);
                    tableSourceCount = keys.Count + values.Count;
                }

                current[key] = value;
            }
        }

        public Dictionary<TKey, TValue>.KeyCollection Keys => Table.Keys;
        public Dictionary<TKey, TValue>.ValueCollection Values => Table.Values;
        public int Count => Table.Count;

        public bool ContainsKey(TKey key) => Table.ContainsKey(key);

        public bool TryGetValue(TKey key, out TValue value) => Table.TryGetValue(key, out value);

        /// <summary>
        /// The live lookup table; changes made to it directly are not kept in the serialized lists.
        /// </summary>
        public Dictionary<TKey, TValue> GetDictionary() => Table;

        public Dictionary<TKey, TValue>.Enumerator GetEnumerator() => Table.GetEnumerator();

        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator() => GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private void Rebuild() {
            keys ??= new List<TKey>();
            values ??= new List<TValue>();

            table = new Dictionary<TKey, TValue>();
            // Entries without a partner in the other list, or with a null key, are skipped.
            int count = Mathf.Min(keys.Count, values.Count);
            for (int i = 0; i < count; i++) {
                if (keys[i] != null) {
                    table[keys[i]] = values[i];
                }
            }

            tableKeys = keys;
            tableValues = values;
            tableSourceCount = keys.Count + values.Count;
        }
    }
}
