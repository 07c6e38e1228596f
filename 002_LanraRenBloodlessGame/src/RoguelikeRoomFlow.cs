/*
 * Wires a roguelike room together in Start. It builds the combat intro and reward sequence, then
 * shows the reward when the encounter's ending completes or, if SpawnChest is set, when the player
 * steps on rewardShowTrigger. When the reward flow finishes, it either advances to the next level
 * or reveals the scene's portals. ChestReward, SpawnChest and IsFinalBossPrelude are read in
 * Start, so they must be set before it runs.
 */
using LanraRen.BakuEngine.Utils;
using LanraRen.BloodlessGame.Encounters;
using LanraRen.BloodlessGame.Roguelike;
using LanraRen.Common.Debugging;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;

namespace LanraRen.BloodlessGame
{
  public class RoguelikeRoomFlow : SceneComponent, IRoguelikeChestBuilder
  {
    public PlayerSteppedTrigger rewardShowTrigger;
    public Encounter encounter;

    public RoguelikeCombatIntroSetup introSetup;
    private RoguelikeCombatIntro intro;

    public RoguelikeRewardSequenceSetup rewardSetup;
    private RoguelikeRewardSequence reward;

    public bool advanceAfterRewardInteraction;

    public ContextCallbackTrigger ChestReward { get; set; }
    public bool SpawnChest { get; set; }
    public bool IsFinalBossPrelude { get; set; }

    protected override void OnAwake()
    {
    }

    void Start()
    {
      TalsaVikDebugging.Log("Starting Room Flow", this, "Room Flow", ColorUtils.PastelPurple);

      // With a chest reward, the portals stay hidden until the reward flow finishes.
      if (ChestReward != null)
      {
        DisablePortals();
      }

      intro = new RoguelikeCombatIntro(introSetup, encounter);
      reward = new RoguelikeRewardSequence(rewardSetup, ChestReward, IsFinalBossPrelude, OnRewardFlowFinished);

      // The Show guard in RoguelikeRewardSequence makes the second of these two routes a no-op.
      encounter.EndingComplete += _ => reward.Show();

      // The trigger exists only when a chest spawns, and fires once.
      rewardShowTrigger.gameObject.SetActive(SpawnChest);
      rewardShowTrigger.allowMultipleTriggers = false;
      if (SpawnChest)
      {
        rewardShowTrigger.OnEntered.AddListener(reward.Show);
      }
    }

    private void OnRewardFlowFinished()
    {
      if (advanceAfterRewardInteraction)
      {
        // Advancing returns early, so no portals are shown.
        RoguelikeRunner.Instance.GoToNextLevel(() => { });
        return;
      }

      ShowPortals();
    }

    private void ShowPortals()
    {
      foreach (RoguelikePortal portal in MonoScene.Current.GetSceneComponent<RoguelikePortalSelector>().PortalInstances)
      {
        // Each portal is activated before OnSpawned is called on it.
        portal.gameObject.SetActive(true);
        portal.OnSpawned();
      }
    }

    private void DisablePortals()
    {
      foreach (RoguelikePortal portal in MonoScene.Current.GetSceneComponent<RoguelikePortalSelector>().PortalInstances)
      {
        portal.gameObject.SetActive(false);
      }
    }
  }
}
