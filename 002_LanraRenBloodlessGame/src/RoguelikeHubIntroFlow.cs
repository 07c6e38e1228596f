/*
 * Chooses which hub dialogue plays when the hub loads. A quest step index of -1 triggers the quest
 * and plays the first-time intro. A later visit after a lost run, or with no recorded run, plays a
 * respawn line. After a victory it plays the clear dialogue for that challenge level when one
 * applies, then marks the result as shown and saves the checkpoint. Each chat is wrapped in a task
 * that completes when the chat's end callback fires.
 */
using System.Threading.Tasks;
using LanraRen.Basics;
using LanraRen.Common.Debugging;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Quests;
using LanraRen.Common.Utils;

namespace LanraRen.BloodlessGame
{
  public class RoguelikeHubIntroFlow
  {
    [System.Serializable]
    public class Config
    {
      public QuestAsset questAsset;
      public GenericDictionary<int, string> challengeClearDialogues;
      public ManualCheckpoint checkpoint;
      public string introFirstTime = "introduction_base";
      public string respawnDefault = "hub_respawn_base";
      public string respawnRedeem = "hub_respawn_redeem";
    }

    private const string DebugCategoryTag = "Hub Intro";

    private Config config;
    private readonly DialogueManager dialogueManager;
    private readonly RoguelikeRunner roguelikeRunner;

    public RoguelikeHubIntroFlow(Config config)
    {
      this.config = config;
      dialogueManager = MonoSingleton<DialogueManager>.Instance;
      roguelikeRunner = RoguelikeRunner.Instance;
    }

    public async Task Run()
    {
      QuestRunner questRunner = MonoSingleton<BloodlessGameStateManager>.Instance.QuestRunner;
      if (questRunner.GetQuestStepIndex(config.questAsset) == -1)
      {
        questRunner.OnQuestTriggered(config.questAsset);
        await RunAsTask(config.introFirstTime);
      }
      else
      {
        var lastResult = roguelikeRunner.LastResult;
        if (lastResult == null || !lastResult.WasVictory)
        {
          await RunRespawn();
        }
        else
        {
          await RunUnlockIntro(lastResult);
        }
      }
    }

    private async Task RunRespawn()
    {
      // Traced: MaxDefeatedTier -2 plays respawnDefault; -1 or above plays respawnRedeem.
      if (roguelikeRunner.ChallengesStatus.MaxDefeatedTier < -1)
      {
        await RunAsTask(config.respawnDefault);
      }
      else
      {
        await RunAsTask(config.respawnRedeem);
      }
    }

    private async Task RunUnlockIntro(RoguelikeResult runResult)
    {
      // Run only comes here with a non-null victory result.
      TalsaVikDebugging.Log(
        $"Last Run Result was {((runResult?.WasVictory ?? false) ? "Victory" : "Defeat")}, at Challenge Level {runResult.ChallengeLevel}, Cleared New? ({runResult.ClearedNewChallenge})",
        null, DebugCategoryTag);

      // Needs both a newly cleared challenge and a dialogue keyed by its level. For example, a
      // victory at level 2 with no entry for 2 falls back to the respawn dialogue.
      if (runResult.ClearedNewChallenge && config.challengeClearDialogues.TryGetValue(runResult.ChallengeLevel, out string dialogue))
      {
        await RunAsTask(dialogue);
      }
      else
      {
        await RunRespawn();
      }

      // Reached on the victory path only, after the chosen dialogue has finished.
      RoguelikeRunner.Instance.OnResultShownInHub();
      config.checkpoint.Save();
    }

    private async Task RunAsTask(string id)
    {
      var tcs = new TaskCompletionSource<bool>();
      // If the chat never calls back, this task never completes.
      dialogueManager.StartChat(id, () => tcs.SetResult(true));
      await tcs.Task;
    }
  }
}
