// Plain stand-in of the Unity Localization API: Locale, LocaleIdentifier and LocalizedString.
// A LocalizedString gives the entry of the selected locale's StringTable (the stand-in's tables are empty), else its entry key;
// either is string.Format'ted with its arguments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
    /// <summary>
    /// LocalizedString finds its entry through LocalizationSettings.StringDatabase, and
    /// LocalizationFormat formats the text in the culture of the selected locale's identifier,
    /// giving back the unformatted text on a format error. A Locale's name comes from that
    /// culture's English name, or is the bare code when no culture matches it.
    /// </summary>
    [Serializable]
    public struct LocaleIdentifier : IEquatable<LocaleIdentifier>
    {
        [SerializeField] string m_Code;
        [NonSerialized] CultureInfo m_CultureInfo;

        public LocaleIdentifier(string code)
        {
            m_Code = code ?? "";
            m_CultureInfo = null;
        }

        public string Code => m_Code ?? "";

        /// <summary>The culture of the code; the invariant culture when the code names none.</summary>
        public CultureInfo CultureInfo
        {
            get
            {
                if (m_CultureInfo == null)
                {
                    try { m_CultureInfo = string.IsNullOrEmpty(m_Code) ? CultureInfo.InvariantCulture : CultureInfo.GetCultureInfo(m_Code); }
                    catch (CultureNotFoundException) { m_CultureInfo = CultureInfo.InvariantCulture; }
                }
                return m_CultureInfo;
            }
        }

        public static implicit operator LocaleIdentifier(string code) => new LocaleIdentifier(code);
        public bool Equals(LocaleIdentifier other) => string.Equals(Code, other.Code, StringComparison.OrdinalIgnoreCase);
        public override bool Equals(object obj) => obj is LocaleIdentifier other && Equals(other);
        public override int GetHashCode() => Code.ToLowerInvariant().GetHashCode();
        public override string ToString() => Code;
    }

    public class Locale : ScriptableObject
    {
        [SerializeField] LocaleIdentifier m_Identifier;
        [SerializeField] string m_LocaleName;

        public LocaleIdentifier Identifier { get => m_Identifier; set => m_Identifier = value; }
        public string LocaleName { get => string.IsNullOrEmpty(m_LocaleName) ? name : m_LocaleName; set => m_LocaleName = value; }

        public static Locale CreateLocale(string code) => CreateLocale(new LocaleIdentifier(code));

        public static Locale CreateLocale(LocaleIdentifier identifier)
        {
            var locale = CreateInstance<Locale>();
            locale.m_Identifier = identifier;
            var culture = identifier.CultureInfo;
            locale.m_LocaleName = culture == CultureInfo.InvariantCulture ? identifier.Code : $"{culture.EnglishName} ({identifier.Code})";
            locale.name = locale.m_LocaleName;
            return locale;
        }

        public override string ToString() => LocaleName;
    }

    [Serializable]
    public class LocalizedString
    {
        [SerializeField] TableReference m_TableReference;
        [SerializeField] TableEntryReference m_TableEntryReference;
        [NonSerialized] IList<object> m_Arguments;

        public LocalizedString() { }

        public LocalizedString(TableReference tableReference, TableEntryReference entryReference)
        {
            m_TableReference = tableReference;
            m_TableEntryReference = entryReference;
        }
        public IList<object> Arguments { get => m_Arguments; set => m_Arguments = value; }
        public bool IsEmpty => m_TableReference.ReferenceType == TableReference.Type.Empty || m_TableEntryReference.ReferenceType == TableEntryReference.Type.Empty;

        public string GetLocalizedString() => GetLocalizedString(m_Arguments);

        public string GetLocalizedString(params object[] arguments) => GetLocalizedString((IList<object>)arguments);

        public string GetLocalizedString(IList<object> arguments)
        {
            if (IsEmpty) return "";
            var entry = LocalizationSettings.StringDatabase.GetTable(m_TableReference)?.GetEntryFromReference(m_TableEntryReference);
            var text = entry != null ? entry.Value : m_TableEntryReference.ToString();
            return LocalizationFormat.Format(text, arguments == null || arguments.Count == 0 ? m_Arguments : arguments);
        }

        public override string ToString() => $"{m_TableReference}/{m_TableEntryReference}";
    }

    internal static class LocalizationFormat
    {
        /// <summary>string.Format in the selected locale's culture; text that is no format string (e.g. a smart string) is left as it is.</summary>
        public static string Format(string text, IList<object> arguments)
        {
            if (text == null || arguments == null || arguments.Count == 0) return text;
            try { return string.Format(LocalizationSettings.SelectedLocale?.Identifier.CultureInfo ?? CultureInfo.InvariantCulture, text, arguments.ToArray()); }
            catch (FormatException) { return text; }
        }
    }
}
