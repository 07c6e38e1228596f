/*
 * Tests the options menu. A music volume and a language chosen in the popup must be saved when it
 * closes and applied again after a restart. Values set out of range must be clamped, and an
 * unknown language must be refused. Both tests read their option nodes from the OptionsMenu graph
 * asset.
 */
using System.Linq;
using FMODUnity;
using LanraRen.BloodlessGame.Options;
using LanraRen.BloodlessGame.UI;
using LanraRen.Common.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization.Settings;
using Xunit;

namespace LanraRen.Tests.Game
{
    public class OptionsTests : EngineTest
    {
        static ActionMenuContentGraph Menu => Resources.Load<ActionMenuContentGraph>("Options/OptionsMenu/OptionsMenu");
        /// <summary>
        /// The first node of type T in the options graph; each test uses only one node per option
        /// type.
        /// </summary>
        static T Option<T>() => Menu.nodes.OfType<T>().First();
        /// <summary>
        /// Reads the live volume of the FMOD music bus, where the saved option ends up.
        /// </summary>
        static float MusicBus { get { RuntimeManager.GetBus("bus:/Music").getVolume(out var v); return v; } }

        /// <summary>A new run of the program on the same save folder.</summary>
        static void Restart()
        {
            // Resetting the engine drops all in-memory state, so whatever LoadOptions brings back
            // must come from the save folder.
            Engine.Reset();
            OptionsManager.Instance.LoadOptions();
        }

        [Fact]
        public void G9_MusicVolumeAndLanguageSetInTheMenuAreSavedOnCloseAndAppliedOnNextLoad()
        {
            OptionsManager.Instance.LoadOptions();
            // The popup's UI elements need an EventSystem in the scene.
            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("OptionsButton").AddComponent<OpenOptionsMenu>().Open();
            Engine.Step();
            var popup = Object.FindObjectOfType<OptionsPopup>();

            // The spinner works on a 0 to 100 scale: setting 50 is expected to give a bus volume
            // of 0.5 after the restart.
            popup.GetComponentsInChildren<NumericSpinnerElement>()[0].Set(50); // Music Volume, the first entry
            // Next moves the language to the following entry, which the test expects to be the
            // "ja" locale.
            popup.GetComponentInChildren<LabelListSpinnerElement>().Next();
            popup.Close();
            Engine.Step();

            Restart();
            Assert.Equal(0.5f, MusicBus);
            Assert.Equal("ja", LocalizationSettings.SelectedLocale.Identifier.Code);
        }

        [Fact]
        public void VolumeIsClampedAndAnUnavailableLanguageIsNotTaken()
        {
            OptionsManager.Instance.LoadOptions();
            var volume = Option<ChangeVolumeActionNode>();
            volume.Value = 3f;
            // Values are clamped to the range 0 to 1: 3 reads back as 1 and −1 as 0.
            Assert.Equal(1f, volume.Value);
            volume.Value = -1f;
            Assert.Equal(0f, volume.Value);

            var language = Option<ChangeLanguageActionNode>();
            LocalizationSettings.SelectedLocale = UnityEngine.Localization.Locale.CreateLocale("ja");
            // An unavailable name is refused: the node reports "English" and leaves the selected
            // "ja" locale as it was.
            language.Value = "Klingon";
            Assert.Equal("English", language.Value);
            Assert.Equal("ja", LocalizationSettings.SelectedLocale.Identifier.Code);
        }
    }
}
