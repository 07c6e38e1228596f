/*
 * Scene component that sets up the roguelike tutorial from inspector parameters. On Start it
 * builds the combat steps and the end, heal and start flows. On destroy it cleans up the end flow,
 * and on request it clears the state of every listed encounter.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.BloodlessGame.Encounters;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike.Tutorial
{
    public class RoguelikeTutorialSceneFlow : MonoBehaviour
    {
        public List<Encounter> allEncounters;

        public RoguelikeTutorialStartFlow.Parameters startParameters;
        public List<RoguelikeTutorialCombatFlow.Parameters> stepsSettings;
        public RoguelikeTutorialHealFlow.Parameters healTutorialParameters;
        public RoguelikeTutorialEndFlow.Parameters endParameters;

        private List<RoguelikeTutorialCombatFlow> steps;
        private RoguelikeTutorialHealFlow healTutorial;
        private RoguelikeTutorialEndFlow endFlow;
        private RoguelikeTutorialStartFlow startFlow;

        private void Start()
        {
            // The start flow is built last, and its constructor runs its setup straight away, so
            // the other flows already exist when it runs.
            steps = stepsSettings.Select(s => new RoguelikeTutorialCombatFlow(s)).ToList();
            endFlow = new RoguelikeTutorialEndFlow(endParameters);
            healTutorial = new RoguelikeTutorialHealFlow(healTutorialParameters);
            startFlow = new RoguelikeTutorialStartFlow(startParameters);
        }

        private void OnDestroy()
        {
            // The null check covers destruction before Start ran.
            endFlow?.Cleanup();
        }

        /// <summary>
        /// Resets the state of every encounter in the list. It does nothing when the list is empty.
        /// </summary>
        public void CleanupEncounterState()
        {
            foreach (var e in allEncounters)
            {
                e.CleanupState();
            }
        }
    }
}
