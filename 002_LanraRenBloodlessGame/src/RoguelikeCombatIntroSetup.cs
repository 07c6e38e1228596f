/*
 * Serializable settings for a roguelike room's combat intro: a challenge-dependent preset naming
 * the NPC idle and intro cutscene, the NPC, and the trigger that starts combat.
 */
using LanraRen.Common.Dialogue;
using LanraRen.GameStructure;
using Yarn.Unity;

namespace LanraRen.BloodlessGame
{
  [System.Serializable]
  public class RoguelikeCombatIntroSetup
  {
    [System.Serializable]
    public class Preset
    {
      public string npcIdle;
      public string introCutscene;
    }

    public ChallengeDependentPreset<Preset> preset;
    public DialogueCharacter npc;
    public PlayerSteppedTrigger combatStarterTrigger;
  }
}
