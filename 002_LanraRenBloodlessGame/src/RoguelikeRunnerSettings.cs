/*
 * A settings asset that bundles what the roguelike runner needs: the hub scene name used by
 * ResetToHub, the tutorial, room progression and challenge configs, and the default enemy table.
 * RoguelikeStartingState has no fields.
 */
using System;
using JammerTools.Common;
using LanraRen.BloodlessGame.Roguelike;
using LanraRen.BloodlessGame.Roguelike.Encounters;
using LanraRen.BloodlessGame.Roguelike.RoomProgression;
using LanraRen.BloodlessGame.UI;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    [CreateAssetMenu(menuName = "Bloodless/Settings/Roguelike Runner")]
    public class RoguelikeRunnerSettings : ScriptableObject
    {
        public string HubScene;
        public RoguelikeTutorialRunner.Settings tutorialSettings;
        public RoguelikeProgressionStatus.Configs roomProgressionSettings;
        public RoguelikeStartingState startingState;
        public RoguelikeEnemyTable defaultEnemyTable;
        public RoguelikeChallengesConfig challenges;
    }

    [Serializable]
    public class RoguelikeStartingState
    {
    }
}
