/*
 * Serializable per-challenge reward presets, each holding cutscene names and the NPC inspectable
 * that hands out the reward.
 */
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame
{
  [System.Serializable]
  public class RoguelikeRewardSequenceSetup
  {
    [System.Serializable]
    public class Preset
    {
      public string cutscene;
      /// <summary>
      /// Keeps data saved under the earlier field name cutsceneRedeem.
      /// </summary>
      [FormerlySerializedAs("cutsceneRedeem")] public string cutsceneRewardCollected;
      public string cutsceneRewardCollectedBossPrelude;
      public GenericInteractionInspectable npcInspectable;
    }

    public ChallengeDependentPreset<Preset> presets;
  }
}
