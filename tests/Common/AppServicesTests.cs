/*
 * Tests three app-wide services in one engine run: the ApplicationHasFocus flag that
 * ApplicationCallbacksManager keeps in step with window focus, lookup of a currency asset by its
 * Id through CurrencyRefs, and LocalizationFontSwitcher picking a TextMeshPro font and size from a
 * LocalizedFontSet for the selected locale. The helpers build the font set as a loaded asset and a
 * label whose switcher is configured while its object is inactive, so the switcher wakes with its
 * fields in place. The second test turns focus tracking off through the singleton config before
 * asking for the manager, then destroys the manager.
 */
using System.Linq;
using LanraRen.Blackboards;
using LanraRen.BloodlessGame.Shops;
using LanraRen.Common;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using Xunit;

namespace LanraRen.Tests.Common
{
    public class AppServicesTests : EngineTest
    {
        static FlagVariable FocusFlag => Resources.Load<FlagVariable>("Variables/System/ApplicationHasFocus");

        static TMP_FontAsset Font(string name)
        {
            var font = ScriptableObject.CreateInstance<TMP_FontAsset>();
            font.name = name;
            return font;
        }

        // The font set is an asset: built here, then loaded as the game loads it.
        static LocalizedFontSet FontSet(TMP_FontAsset fallback, Locale locale, TMP_FontAsset font)
        {
            var set = ScriptableObject.CreateInstance<LocalizedFontSet>();
            set.defaultFont = fallback;
            set.defaultFontSizePresets = new[] { 30 };
            set.entries = new[] { new LocalizedFontSet.Entry { locale = locale, font = font, fontSizePresets = new[] { 24f } } };
            Engine.LoadAsAssets(set);
            return set;
        }

        static TextMeshProUGUI Label(LocalizedFontSet fonts)
        {
            var go = new GameObject("Label");
            go.SetActive(false);
            var text = go.AddComponent<TextMeshProUGUI>();
            var switcher = go.AddComponent<LocalizationFontSwitcher>();
            (switcher.preset, switcher.useSizePreset, switcher.sizePreset) = (fonts, true, 0);
            // Activated only after configuration; size preset 0 picks the first value of the set's
            // size arrays: 30 from the defaults, 24 from the English entry.
            go.SetActive(true);
            return text;
        }

        [Fact]
        public void C17_FocusLossLowersTheFlag_AssetsAreFoundById_FontFollowsTheLocale()
        {
            // Pinging makes the manager exist; the test then expects the flag up before any focus
            // change.
            ApplicationCallbacksManager.PingInstance();
            Assert.True(FocusFlag.IsUp);
            Application.SetFocus(false);
            Assert.Equal(0, FocusFlag.RawValue);
            Application.SetFocus(true);
            Assert.True(FocusFlag.IsUp);

            var mannen = Resources.Load<ShopCurrency>("Economy/Currencies/Mannen");
            Assert.Same(mannen, Resources.Load<CurrencyRefs>("Refs/Currencies")[mannen.Id]);

            var english = Resources.Load<Locale>("Locales/English");
            var japanese = Locale.CreateLocale("ja");
            var (fallback, latin) = (Font("Fallback"), Font("Latin"));
            // Japanese has no entry in the set, so after a step the label is expected to use the
            // default font and the first default size, 30.
            LocalizationSettings.SelectedLocale = japanese;
            var label = Label(FontSet(fallback, english, latin));
            Engine.Step();
            Assert.Equal((fallback, 30f), (label.font, label.fontSize));
            LocalizationSettings.SelectedLocale = english;
            // No step follows this locale change: the font and size are expected to switch as soon
            // as the locale is selected.
            Assert.Equal((latin, 24f), (label.font, label.fontSize));
        }

        [Fact]
        public void FocusFlagStaysUpWhenTrackingIsOff_AndDropsWhenTheManagerGoes()
        {
            var configs = Resources.LoadAll<ApplicationCallbacksConfigs>("SingletonConfigs").First();
            configs.enableFocusFlag = false;
            var manager = ApplicationCallbacksManager.Instance;
            Application.SetFocus(false);
            Assert.True(FocusFlag.IsUp);

            Application.SetFocus(true);
            configs.enableFocusFlag = true;
            Object.Destroy(manager.gameObject);
            Engine.Step();
            Assert.False(FocusFlag.IsUp);
        }
    }
}
