// Plain stand-in of the Unity Localization API (Settings): LocalizationSettings (selected and project locale, change events) and the string database.
// GetTable gives an empty StringTable for its collection name and locale code (no tables are loaded). The project locale defaults to "en";
// the selected locale defaults to the project locale. Engine.Reset clears all of it.
using System;
using System.Collections.Generic;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization.Settings
{
    public class LocalizedStringDatabase
    {
        readonly Dictionary<(string, string), StringTable> m_EmptyTables = new Dictionary<(string, string), StringTable>();

        /// <summary>The table of the collection for the locale (the selected one when null): an empty table.</summary>
        public StringTable GetTable(TableReference tableReference, Locale locale = null)
        {
            var name = tableReference.TableCollectionName ?? "";
            var code = (locale != null ? locale : LocalizationSettings.SelectedLocale)?.Identifier.Code ?? "";
            if (!m_EmptyTables.TryGetValue((name, code), out var table) || table == null)
            {
                table = ScriptableObject.CreateInstance<StringTable>();
                table.name = $"{name}_{code}";
                table.TableCollectionName = name;
                table.LocaleIdentifier = code;
                m_EmptyTables[(name, code)] = table;
            }
            return table;
        }
    }

    public class LocalizationSettings : ScriptableObject
    {
        static LocalizationSettings s_Instance;

        [NonSerialized] LocalizedStringDatabase m_StringDatabase = new LocalizedStringDatabase();
        [NonSerialized] Locale m_SelectedLocale;
        [NonSerialized] Locale m_ProjectLocale;

        public event Action<Locale> OnSelectedLocaleChanged;

        static LocalizationSettings() => Engine.Resetting += () =>
        {
            s_Instance = null;
            SmartFormat.Extensions.PersistentVariablesSource.ResetState();
        };

        public static LocalizationSettings Instance
        {
            get
            {
                if (s_Instance == null) s_Instance = CreateInstance<LocalizationSettings>();
                return s_Instance;
            }
            set => s_Instance = value;
        }

        public static LocalizedStringDatabase StringDatabase => Instance.GetStringDatabase();
        public static Locale SelectedLocale { get => Instance.GetSelectedLocale(); set => Instance.SetSelectedLocale(value); }
        public static Locale ProjectLocale { get => Instance.GetProjectLocale(); set => Instance.m_ProjectLocale = value; }

        public static event Action<Locale> SelectedLocaleChanged
        {
            add => Instance.OnSelectedLocaleChanged += value;
            remove => Instance.OnSelectedLocaleChanged -= value;
        }

        public LocalizedStringDatabase GetStringDatabase() => m_StringDatabase ?? (m_StringDatabase = new LocalizedStringDatabase());

        public Locale GetProjectLocale()
        {
            if (m_ProjectLocale == null) m_ProjectLocale = Locale.CreateLocale("en");
            return m_ProjectLocale;
        }

        public Locale GetSelectedLocale() => m_SelectedLocale != null ? m_SelectedLocale : GetProjectLocale();

        /// <summary>Selects the locale (null: back to the project locale); raises OnSelectedLocaleChanged when it changes.</summary>
        public void SetSelectedLocale(Locale locale)
        {
            var before = GetSelectedLocale();
            m_SelectedLocale = locale;
            var after = GetSelectedLocale();
            if (ReferenceEquals(before, after)) return;
            OnSelectedLocaleChanged?.Invoke(after);
        }
    }
}
