using System.Linq;
using FMODUnity;
using LanraRen.BloodlessGame.Options;
using LanraRen.Common.UI;
using UnityEngine;
using UnityEngine.Localization.Settings;
using Xunit;

namespace LanraRen.Tests.Game
{
    public class OptionsTests : EngineTest
    {
        static ActionMenuContentGraph Menu => Resources.Load<ActionMenuContentGraph>("Options/OptionsMenu/OptionsMenu");
        static T Option<T>() => Menu.nodes.OfType<T>().First();
        static float MusicBus { get { RuntimeManager.GetBus("bus:/Music").getVolume(out var v); return v; } }

        /// <summary>A new run of the program on the same save folder.</summary>
        static void Restart()
        {
            Engine.Reset();
            OptionsManager.Instance.LoadOptions();
        }

        [Fact]
        public void G9_MusicVolumeAndLanguageAreSavedOnCloseAndAppliedOnNextLoad()
        {
            OptionsManager.Instance.LoadOptions();
            var music = (ChangeVolumeActionNode)Menu.nodes.First(n => n is ChangeVolumeActionNode v && v.Key == "MusicVolume");
            Assert.Equal(1f, music.Value);

            music.Value = 0.5f;
            Option<ChangeLanguageActionNode>().Value = "English";
            OptionsManager.Instance.SaveOptions(Menu);

            Restart();
            Assert.Equal(0.5f, MusicBus);
            Assert.Equal("en", LocalizationSettings.SelectedLocale.Identifier.Code);
            Assert.Equal("English", Option<ChangeLanguageActionNode>().Value);
        }

        [Fact]
        public void VolumeIsClampedAndAnUnavailableLanguageIsNotTaken()
        {
            OptionsManager.Instance.LoadOptions();
            var volume = Option<ChangeVolumeActionNode>();
            volume.Value = 3f;
            Assert.Equal(1f, volume.Value);
            volume.Value = -1f;
            Assert.Equal(0f, volume.Value);

            var language = Option<ChangeLanguageActionNode>();
            LocalizationSettings.SelectedLocale = UnityEngine.Localization.Locale.CreateLocale("ja");
            language.Value = "Klingon";
            Assert.Equal("English", language.Value);
            Assert.Equal("ja", LocalizationSettings.SelectedLocale.Identifier.Code);
        }
    }
}
