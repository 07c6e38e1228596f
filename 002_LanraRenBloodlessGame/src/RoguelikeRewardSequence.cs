/*
 * Runs the reward cutscenes for one roguelike room. The constructor picks the active challenge
 * preset, optionally swaps in the chest's trigger, and hides the NPC of every preset. Show, which
 * runs at most once, reveals the chosen NPC and starts its cutscene. When the NPC's inspectable
 * completes, the reward-collected cutscene plays and onEntireFlowFinished runs when it ends.
 */
using System;
using System.Linq;
using LanraRen.BakuEngine.Utils;
using LanraRen.Basics;
using LanraRen.Common.Dialogue;

namespace LanraRen.BloodlessGame
{
  public class RoguelikeRewardSequence
  {
    private readonly RoguelikeRewardSequenceSetup rewardSetup;
    private readonly RoguelikeRewardSequenceSetup.Preset preset;
    private bool shown;
    private readonly Action onEntireFlowFinished;
    private readonly bool isFinalBossPrelude;

    public RoguelikeRewardSequence(RoguelikeRewardSequenceSetup rewardSetup, ContextCallbackTrigger chestReward, bool IsFinalBossPrelude, Action onEntireFlowFinished = null)
    {
      this.rewardSetup = rewardSetup;
      preset = rewardSetup.presets.FindActivePreset();
      isFinalBossPrelude = IsFinalBossPrelude;

      if (chestReward != null)
      {
        // A chest reward replaces the trigger on the preset's NPC inspectable.
        preset.npcInspectable.trigger = chestReward;
      }

      preset.npcInspectable.Completed += OnRewardGiven;
      this.onEntireFlowFinished = onEntireFlowFinished;
      DisableNpcs();
    }

    private void DisableNpcs()
    {
      // Distinct hides an NPC shared by several presets only once.
      foreach (var npc in rewardSetup.presets.entries.Select(p => p.preset.npcInspectable).Distinct())
      {
        npc.BaseGameObject.SetActive(false);
      }
    }

    public void Show()
    {
      // Show may be called both when the encounter ends and by a trigger; only the first call
      // runs.
      if (shown)
        return;

      shown = true;
      // Includes inactive objects, since DisableNpcs deactivated the NPC.
      preset.npcInspectable.GetComponentInParent<DialogueCharacter>(true).gameObject.SetActive(true);
      MonoSingleton<DialogueManager>.Instance.StartChat(preset.cutscene);
    }

    public void OnRewardGiven()
    {
      // Uses the boss-prelude cutscene only when this is the boss prelude and that name is
      // non-empty; otherwise it uses cutsceneRewardCollected.
      var cutscene = isFinalBossPrelude && !string.IsNullOrEmpty(preset.cutsceneRewardCollectedBossPrelude)
        ? preset.cutsceneRewardCollectedBossPrelude
        : preset.cutsceneRewardCollected;
      MonoSingleton<DialogueManager>.Instance.StartChat(cutscene, onEntireFlowFinished);
    }
  }
}
