/*
 * Wraps a displayable item and overrides its name, description and other data with entries from a
 * localization string table. When an entry is missing, it falls back to the wrapped item. Keys are
 * built from the item's localization id plus a suffix. The table is fetched when the wrapper is
 * constructed.
 */
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

namespace LanraRen.Common.UI
{
    public class LocalizedDisplayableItem : IDisplayableItem
    {
        /// <summary>
        /// Default table name, used when no table or an empty table id is given.
        /// </summary>
        public const string itemTable = "ItemInfo";
        public const string nameSuffix = "_displayName";
        public const string descSuffix = "_description";

        public readonly IDisplayableItem OriginalItem;
        public string LocalizationId => OriginalItem.LocalizationId;
        /// <summary>
        /// For an id of "hat" the key is "hat_displayName"; if that entry is missing, the wrapped
        /// item's name is used.
        /// </summary>
        public string Name => GetEntry(LocalizationId + nameSuffix) ?? OriginalItem.Name;

        public string[] Description
        {
            get
            {
                string entryKey = LocalizationId + descSuffix;
                string desc = GetEntry(LocalizationId + descSuffix);
                if (desc == null)
                {
                    Debug.LogWarning($"Description Entry {entryKey} missing from table {(table ? table.name : itemTable)}, use default text", table);
                }
                // A localized entry "First line--Second line" yields two lines. A missing entry
                // logs a warning and returns the wrapped item's description.
                return desc == null ? OriginalItem.Description : desc.Split("--");
            }
        }

        public Sprite Icon => OriginalItem.Icon;
        public bool IsSelectable => OriginalItem.IsSelectable;

        private StringTable table;

        private LocalizedDisplayableItem(IDisplayableItem originalItem, StringTable table = null)
        {
            OriginalItem = originalItem;
            // Null means the default table.
            this.table = table ?? GetTable();
        }

        public object GetData(string id)
        {
            // Known ids are answered directly. "amount" and "asset" fall through to the generic
            // lookup below when the item lacks that capability.
            switch (id)
            {
                case "name":
                    return Name;
                case "description":
                    return Description;
                case "amount":
                    if (OriginalItem is IAmountDisplay amountDisplay)
                    {
                        return amountDisplay.Amount;
                    }
                    break;
                case "asset":
                    if (OriginalItem is ScriptableObject so)
                    {
                        return OriginalItem;
                    }
                    break;
            }

            Debug.LogWarning($"Trying to get unimplemented data with id '{id}', using fallback");
            // Unknown ids look up "{LocalizationId}_{id}", for example "hat_color" for id "color",
            // and then ask the wrapped item's own GetData.
            return GetEntry($"{LocalizationId}_{id}") ?? OriginalItem.GetData(id);
        }

        public static LocalizedDisplayableItem GenerateFromDefaultTable(IDisplayableItem item)
        {
            return new LocalizedDisplayableItem(item, null);
        }
        public static LocalizedDisplayableItem GenerateFromTable(IDisplayableItem item, string table)
        {
            return new LocalizedDisplayableItem(item, GetTable(table));
        }

        private static StringTable GetTable()
        {
            return LocalizationSettings.StringDatabase.GetTable(itemTable);
        }
        public static StringTable GetTable(string id)
        {
            // A null or empty id selects the default table.
            if (string.IsNullOrEmpty(id)) return GetTable();
            return LocalizationSettings.StringDatabase.GetTable(id);
        }

        private string GetEntry(string entryKey)
        {
            // Unity's bool check treats a null or destroyed table as missing, so every lookup then
            // falls back to the wrapped item.
            if (!table)
                return null;
            StringTableEntry entry = table.GetEntry(entryKey);
            if (entry == null)
            {
                return null;
            }
            return entry.GetLocalizedString();
        }
    }
}
