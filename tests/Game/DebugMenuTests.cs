/*
 * Tests of the debug menu. A DebugMenuTrigger bound to the DebugToggle action opens and closes the
 * popup, and a held pause blocks opening. Menu buttons are found by their label text and clicked
 * directly.
 */
using System.Linq;
using LanraRen.BloodlessGame.Debugging;
using LanraRen.TimeManipulation;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static LanraRen.Tests.Game.GameRig;

namespace LanraRen.Tests.Game
{
    public class DebugMenuTests : EngineTest
    {
        /// <summary>
        /// Looked up each time, so it turns null once the popup is gone.
        /// </summary>
        static DebugMenuPopup Menu => Object.FindObjectOfType<DebugMenuPopup>();

        static void Click(string entry)
        {
            // Matches the label by exact text and clicks the Button under the label's parent;
            // First throws if no label matches.
            var label = Menu.GetComponentsInChildren<TextMeshProUGUI>().First(t => t.text == entry);
            label.transform.parent.GetComponentInChildren<Button>().onClick.Invoke();
        }

        static void PlaceDebugTrigger()
        {
            var trigger = new GameObject("DebugMenuTrigger").AddComponent<DebugMenuTrigger>();
            trigger.input = Resources.Load<InputActionReference>("Input/Actions/DebugToggle");
            // One step lets the new trigger start before the toggle is pressed.
            Engine.Step();
        }

        [Fact]
        public void G14_DebugTriggerOpensMenu_AddCurrencyRaisesWallet_SkipToSceneLoadsIt()
        {
            IngameScene();
            PlaceDebugTrigger();
            Press("Input/Actions/DebugToggle");
            Assert.NotNull(Menu);

            Click("Add Currency");
            // One Add Currency click puts 100 into a wallet that starts empty.
            Assert.Equal(100, State.Economy.MannenWallet.Balance);

            Click("Skip To Forest");
            // Two seconds cover the scene load, which also takes the menu away.
            Run(2f);
            Assert.Null(Menu);
            Assert.Equal("Forest", SceneManager.GetActiveScene().name);
        }
    
        [Fact]
        public void SecondPressClosesTheMenu_AndItDoesNotOpenWhilePaused()
        {
            IngameScene();
            PlaceDebugTrigger();
            Press("Input/Actions/DebugToggle");
            Press("Input/Actions/DebugToggle");
            Assert.Null(Menu);

            // While a pause is held, the same press leaves the menu closed.
            PauseController.Instance.AddPause();
            Press("Input/Actions/DebugToggle");
            Assert.Null(Menu);
        }
    }
}
