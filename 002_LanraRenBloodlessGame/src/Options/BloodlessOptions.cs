using System;

namespace LanraRen.BloodlessGame.Options
{
    /// <summary>
    /// The saved options, one entry per option key. Values are kept as invariant-culture text, so
    /// one list holds options of every value type. The default has no entries.
    /// </summary>
    [Serializable]
    public struct BloodlessOptions
    {
        [Serializable]
        public struct Entry
        {
            public string key;
            public string value;
        }

        public Entry[] entries;

        public bool TryGetValue(string key, out string value)
        {
            int index = IndexOf(key);
            value = index >= 0 ? entries[index].value : null;
            return index >= 0;
        }

        /// <summary>
        /// Replaces the value saved under key, or adds an entry for a new key.
        /// </summary>
        public void SetValue(string key, string value)
        {
            int index = IndexOf(key);
            if (index < 0)
            {
                index = entries?.Length ?? 0;
                Array.Resize(ref entries, index + 1);
                entries[index].key = key;
            }

            entries[index].value = value;
        }

        private int IndexOf(string key) => entries == null ? -1 : Array.FindIndex(entries, e => e.key == key);
    }
}
