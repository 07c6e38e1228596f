/*
 * Room modifier that carries an encounter preset and enemy table chosen while the path is built,
 * and hands both to the combat scene's encounter when the room is set up.
 */
using LanraRen.BloodlessGame.Encounters;
using LanraRen.BloodlessGame.Roguelike.Encounters;
using LanraRen.BloodlessGame.UI;

namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
    public class EncounterSetupRoomMod : IRoomModifier
    {
        /// <summary>
        /// RandomizedRoomPath creates one of these per combat-type room, with a preset drawn at
        /// random from that encounter type's pool.
        /// </summary>
        private readonly EncounterPresetAssetBase encounterPreset;
        private readonly RoguelikeEnemyTable enemySet;

        public EncounterSetupRoomMod(EncounterPresetAssetBase encounterPreset, RoguelikeEnemyTable enemySet)
        {
            this.encounterPreset = encounterPreset;
            this.enemySet = enemySet;
        }

        public void SetupRoom(IngameScene context)
        {
            context.GetSceneRefs<RoguelikeCombatSceneRefs>().Encounter.SetupWithPreset(encounterPreset, enemySet);
        }
    }
}
