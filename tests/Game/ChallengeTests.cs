/*
 * Tests of roguelike challenge tiers. A run is won through RoguelikeRunner, and its result popup
 * is closed with one UI submit press. The first test then checks MaxDefeatedTier, the hub scene,
 * and what a save slot's progress display shows after the engine is reset. The second test checks
 * which tiers TrySetActiveChallengeIndex refuses, and that a lower win leaves the record as it
 * was.
 */
using LanraRen.Basics;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Input;
using LanraRen.BloodlessGame.Persistence;
using LanraRen.Blackboards;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.SceneManagement;
using Xunit;
using static LanraRen.Tests.Game.GameRig;

namespace LanraRen.Tests.Game
{
    public class ChallengeTests : EngineTest
    {
        /// <summary>
        /// Read through the runner singleton on every access rather than cached, so it names the
        /// runner of the engine that is currently up.
        /// </summary>
        static RoguelikeChallengesStatus Challenges => RoguelikeRunner.Instance.ChallengesStatus;

        /// <summary>A won run: the result popup shows, with no retry prompt, and its close takes the run back to the hub.</summary>
        static void WinRun()
        {
            RoguelikeRunner.Instance.OnVictory();
            // A tenth of a second lets the popup appear before it is looked for.
            Run(0.1f);
            Assert.NotNull(Object.FindObjectOfType<RoguelikeResultPopup>());
            // The empty retry-prompt list is what marks this result as a win rather than a loss.
            Assert.Empty(RoguelikeTests.ResultPrompts);
            var submit = MonoSingleton<BloodlessInputManager>.Instance.Input.UI.Submit;
            // The submit is held for exactly one Engine.Step, so the popup sees a single press;
            // the 0.5 s after release covers the move back to the hub.
            submit.Press();
            Engine.Step();
            submit.Release();
            Run(0.5f);
        }

        /// <summary>The roguelike progress part of a save slot button in the menu.</summary>
        static TextMeshProUGUI SlotProgress(BloodlessSaveSlotInfo slot)
        {
            var go = new GameObject("Progress");
            // The display is wired by hand with a {0}/{1} format, so the challenge text reads as
            // tiers beaten over the total, for example 6/6.
            var display = go.AddComponent<RoguelikeSaveSlotProgressDisplay>();
            display.textRegular = new GameObject("Regular").AddComponent<TextMeshProUGUI>();
            display.textChallenge = new GameObject("Challenge").AddComponent<TextMeshProUGUI>();
            display.textRegularRun = new LocalizedString("Menu", "{0}/{1}");
            display.textChallenges = new LocalizedString("Menu", "{0}/{1}");
            display.Refresh(slot);
            return display.textChallenge;
        }

        [Fact]
        public void G4_ChallengeTiersWonAreSavedAndShownOnTheSlot_ATier5WinClearsIt()
        {
            EnterSlot(0, true, BloodlessGameMode.Roguelike);
            IngameScene();
            WinRun();
            // A win with no challenge active (index -1) leaves the record at -1.
            Assert.Equal(-1, Challenges.MaxDefeatedTier);

            // The loop relies on each win making the next tier selectable: the first plain win
            // opens tier 0, tier 0 opens tier 1, and so on up to 5.
            for (var tier = 0; tier <= 5; tier++)
            {
                Assert.True(Challenges.TrySetActiveChallengeIndex(tier));
                WinRun();
            }
            Assert.Equal(5, Challenges.MaxDefeatedTier);
            Assert.Equal("RoguelikeHub", SceneManager.GetActiveScene().name);

            // Reset drops all in-memory state but keeps the save folder, so the slot info below
            // can only come from what was written to disk.
            Engine.Reset();
            Persistence.SetGameMode(BloodlessGameMode.Roguelike);
            var slot = Persistence.GetSaveSlotInfo(0);
            Assert.True(slot.cleared);
            // Tiers 0 to 5 are six tiers, all beaten, so the text reads 6/6.
            Assert.Equal("6/6", SlotProgress(slot).text);
        }
    
        [Fact]
        public void TiersAboveTheUnlockedOneAreRefused_AndALowerWinKeepsTheRecord()
        {
            EnterSlot(0, true, BloodlessGameMode.Roguelike);
            // On a new slot even tier 0 is refused, and -2 lies below the no-challenge value of
            // -1.
            Assert.False(Challenges.TrySetActiveChallengeIndex(0));
            Assert.False(Challenges.TrySetActiveChallengeIndex(-2));
            Assert.Equal(-1, Challenges.ActiveChallengeIndex);

            Challenges.UnlockAllChallenges();
            // Even with everything unlocked, 6 is refused, since the highest tier is 5.
            Assert.False(Challenges.TrySetActiveChallengeIndex(6));
            Assert.True(Challenges.TrySetActiveChallengeIndex(0));
            // Choosing a tier also writes it to the shared ActiveChallenge integer variable.
            Assert.Equal(0, Resources.Load<IntegerVariable>("Variables/Roguelike/ActiveChallenge").Value);
            // OnVictory is called straight on the status, with no run. The record of 5 stays,
            // because a tier-0 win is lower.
            Challenges.OnVictory();
            Assert.Equal(5, Challenges.MaxDefeatedTier);
        }
    }
}
