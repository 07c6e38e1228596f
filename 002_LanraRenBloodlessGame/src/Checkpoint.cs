/*
 * Acts as a respawn and save point the player reaches by walking into its trigger. On waking it
 * registers with the scene manager and fires Activated if it is already the active checkpoint. A
 * touch heals the player when healPlayer is set, and saves at most once per countdown. Saving
 * fires Activated every time, fires ReachedAndActivated and informs the scene manager only if this
 * was not yet the active checkpoint, and can request a persistence save. SpawnPlayer places the
 * player at PlayerSpot on playerFloor.
 */
using JammerTools.Common;
using LanraRen.Basics;
using LanraRen.Common;
using LanraRen.Common.Debugging;
using LanraRen.Common.Floors2D;
using LanraRen.Common.Ids;
using LanraRen.Common.Interactables;
using LanraRen.GameStructure;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame
{
  [RequireComponent(typeof(GuidObject))]
  public class Checkpoint : ObjectTrigger<PlayerCharacter>, ICheckpoint, ITriggerProvider
  {
    /// <summary>
    /// Reads the GuidObject that Awake looks up, so it is only valid after Awake has run.
    /// </summary>
    public string Id => idObject.objID;

    [SerializeField] private Transform playerSpot;
    [SerializeField] private bool healPlayer = false;
    [SerializeField] private bool persistenceSave = true;

    /// <summary>
    /// Falls back to the checkpoint's own position when no playerSpot is assigned.
    /// </summary>
    public Vector3 PlayerSpot => (playerSpot != null ? playerSpot : transform).position;

    public bool IsActiveCheckpoint => this == MonoSceneManager.Instance.CheckpointInstance;

    private GuidObject idObject;
    private Timer cooldownTimer;

    /// <summary>
    /// Floor index handed to the player's StairsWalker on spawn.
    /// </summary>
    public int playerFloor = 0;

    [FormerlySerializedAs("PlayerTouched")] public UnityEvent Activated;
    public UnityEvent ReachedAndActivated;

    void Awake()
    {
      cooldownTimer = Timer.CreateWithInfiniteElapsed(false);
      // Fetched before the log below, which reads Id through it.
      idObject = GetComponent<GuidObject>();
      MonoSceneManager.Instance.RegisterCheckpointInstance(this);
      Debug.LogFormat("Checkpoint registered with id {0}", Id);

      // Lets a checkpoint that is already the scene's active one raise Activated as soon as the
      // scene loads.
      if (IsActiveCheckpoint)
      {
        Activated?.Invoke();
      }
    }

    protected override void OnTriggered(PlayerCharacter obj)
    {
      if (healPlayer)
      {
        obj.impl.HealFromCheckpoint();
      }

      // Healing runs on every touch, but the save is gated by the countdown, so repeated touches
      // within it do not save again.
      if (cooldownTimer.CoutdownOver)
      {
        cooldownTimer.StartCountdown(5);
        Save();
      }
    }

    public void Save()
    {
      Activated?.Invoke();

      // Checked before OnTouchedCheckpoint, so ReachedAndActivated fires only when arriving at a
      // checkpoint that was not already active.
      if (!IsActiveCheckpoint)
      {
        MonoSceneManager.Instance.OnTouchedCheckpoint(this);
        ReachedAndActivated?.Invoke();
      }

      if (persistenceSave)
      {
        BloodlessGameStateManager.Instance.PerformPersistenceSave();
      }
    }

    public void SpawnPlayer(GameObject player)
    {
      player.transform.position = PlayerSpot;
      // Expects a StairsWalker somewhere under the player object.
      player.GetComponentInChildren<StairsWalker>().SetFloor(playerFloor);
      OnPlayerSpawnedHere();
    }

    public void OnPlayerSpawnedHere()
    {
      Activated?.Invoke();
    }

    /// <summary>
    /// Exposes ReachedAndActivated as the trigger event for ITriggerProvider.
    /// </summary>
    public UnityEvent Trigger
    {
      get => ReachedAndActivated;
    }
  }
}
