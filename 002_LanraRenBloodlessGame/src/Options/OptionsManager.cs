using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LanraRen.Basics;
using LanraRen.BloodlessGame.Persistence;
using LanraRen.Common.UI;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace LanraRen.BloodlessGame.Options
{
    /// <summary>
    /// Applies the saved options to the option entries of a menu graph, and saves them back into
    /// the user info through the persistence manager. Also gives the languages the options offer.
    /// </summary>
    public class OptionsManager : ConfigurableSingleton<OptionsManager, OptionsConfig>
    {
        protected override Mode InstanceMode => Mode.Application;

        /// <summary>
        /// Applies the saved options through the configured options menu content, so volumes and
        /// language are set without the menu being opened. A config without menu content has no
        /// options to apply.
        /// </summary>
        public void LoadOptions()
        {
            if (config.optionsMenuContent == null)
            {
                return;
            }

            LoadOptions(config.optionsMenuContent);
        }

        /// <summary>
        /// Every option entry of the graph gets its saved value, or its default when none is saved.
        /// </summary>
        public void LoadOptions(ActionMenuContentGraph content)
        {
            BloodlessOptions saved = MonoSingleton<PersistenceManager>.Instance.GetUserInfo().options;

            foreach (var node in content.nodes)
            {
                // Only float and string options exist; another value type needs its case here and
                // in SaveOptions.
                switch (node)
                {
                    case ITypedOption<float> option:
                        Apply(option, saved);
                        break;
                    case ITypedOption<string> option:
                        Apply(option, saved);
                        break;
                }
            }
        }

        /// <summary>
        /// Stores the value of every option entry of the graph and writes the user info. Saved
        /// options of other graphs are kept.
        /// </summary>
        public void SaveOptions(ActionMenuContentGraph content)
        {
            var persistence = MonoSingleton<PersistenceManager>.Instance;
            BloodlessUserInfo info = persistence.GetUserInfo();

            foreach (var node in content.nodes)
            {
                switch (node)
                {
                    case ITypedOption<float> option:
                        Store(option, ref info.options);
                        break;
                    case ITypedOption<string> option:
                        Store(option, ref info.options);
                        break;
                }
            }

            persistence.SaveUserInfo(info);
        }

        private static void Apply<T>(ITypedOption<T> option, BloodlessOptions saved)
        {
            option.Value = saved.TryGetValue(option.Key, out string text)
                ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture)
                : option.Default;
        }

        private static void Store<T>(ITypedOption<T> option, ref BloodlessOptions saved)
        {
            saved.SetValue(option.Key, Convert.ToString(option.Value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The available languages by name, followed by the work-in-progress ones while their
        /// variable is on. A new dictionary on each call.
        /// </summary>
        public IDictionary<string, Locale> GetLanguagesConfig()
        {
            var languages = new Dictionary<string, Locale>(config.availableLanguages.GetDictionary());

            // Without the variable the work-in-progress languages stay hidden.
            if (config.enableWIPLanguagesVariable != null && config.enableWIPLanguagesVariable.Value)
            {
                foreach (var language in config.WIPLanguages)
                {
                    languages[language.Key] = language.Value;
                }
            }

            return languages;
        }

        /// <summary>
        /// The language key that matches the system language: a key named like it (e.g.
        /// "English"), else a locale whose culture has that English name (ChineseSimplified matches
        /// "Chinese (Simplified)"), else the project locale's key, else the first key.
        /// </summary>
        public string GetSystemLanguage()
        {
            var languages = GetLanguagesConfig();
            string system = Application.systemLanguage.ToString();

            foreach (var language in languages)
            {
                if (string.Equals(language.Key, system, StringComparison.OrdinalIgnoreCase))
                {
                    return language.Key;
                }
            }

            foreach (var language in languages)
            {
                if (language.Value != null && LettersOf(language.Value.Identifier.CultureInfo.EnglishName)
                        .StartsWith(system, StringComparison.OrdinalIgnoreCase))
                {
                    return language.Key;
                }
            }

            Locale projectLocale = LocalizationSettings.ProjectLocale;
            foreach (var language in languages)
            {
                if (language.Value != null && language.Value == projectLocale)
                {
                    return language.Key;
                }
            }

            return languages.Keys.FirstOrDefault();
        }

        private static string LettersOf(string text) => new string(text.Where(char.IsLetter).ToArray());
    }
}
