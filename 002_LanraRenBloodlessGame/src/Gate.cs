/*
 * A gate that opens once all of its child GateLocks are open. Its open flag is kept in the global
 * blackboard under the object's GUID, so it is restored in Start. Inspecting the gate tries each
 * closed lock in turn. If every lock ends up open, the gate plays its open tween; otherwise a
 * locked message is shown above the player. Open and Close slide the left and right door sprites
 * apart or together while shaking the doors, and can jump straight to the end state.
 */
using JammerTools.Common;
using JammerTools.Commands;
using DG.Tweening;
using LanraRen.Blackboards;
using LanraRen.Common;
using LanraRen.Common.Debugging;
using LanraRen.Common.Dialogue;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.Ids;
using LanraRen.Common.ObjectInspection;
using LanraRen.BloodlessGame.Encounters;
using LanraRen.GameStructure;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using LanraRen.Basics;
using LanraRen.BloodlessGame.PlayerItems;

namespace LanraRen.BloodlessGame
{
  [RequireComponent(typeof(GuidObject))]
  public class Gate : MonoInspectableBase
  {
    /// <summary>
    /// inspectTimer restarts when an inspection ends, so with inspectTime 1.5 the gate cannot be
    /// inspected again for 1.5 seconds.
    /// </summary>
    public override bool CanBeInspected => enabled && canInteract && !state.isOpen && inspectTimer.ElapsedSeconds > this.inspectTime;
    public bool IsOpen => state.isOpen;

    public bool canInteract = true;
    public float moveDistance = 1;
    public float moveTime = 0.5f;
    public float inspectTime = 1.5f;

    State state;

    public UnityEvent OnOpen;
    public UnityEvent OnNormalOpen;

    public UnityEvent OnClose;
    public UnityEvent OnNormalClose;

    public UnityEvent OnBreakAnimation;

    public Transform doors;
    public SpriteRenderer left;
    public SpriteRenderer right;
    public Transform brokenDoor;
    public bool startOpen;

    GuidObject guidObject;
    BlackboardManager blackboardManager;
    DialogueManager dialogueManager;
    Transform playerMouth;
    GateLock[] locks;
    Timer inspectTimer;

    private void Awake()
    {
      // The broken door is hidden in Awake, before Start might open the gate.
      if (brokenDoor != null) brokenDoor.gameObject.SetActive(false);
    }

    void Start()
    {
      // Collected once, so locks added later are not tried on inspection.
      locks = GetComponentsInChildren<GateLock>();
      inspectTimer = Timer.CreateWithInfiniteElapsed(false);
      guidObject = GetComponent<GuidObject>();
      blackboardManager = MonoSingleton<BlackboardManager>.Instance;
      dialogueManager = MonoSingleton<DialogueManager>.Instance;
      // Requires the scene's PlayerCharacter to have a DialogueCharacter; its Mouth anchors the
      // locked message.
      playerMouth = MonoScene.Current.GetSceneComponent<PlayerCharacter>().
      GetComponent<DialogueCharacter>().Mouth;

      TalsaVikDebugging.DoIDAssert(guidObject.objID, this);

      // State is a struct, so this field holds its own copy; each change is written back with
      // SetValue in Open and Close.
      state = blackboardManager.GetValueOrCreateDefault(guidObject.objID, BlackboardScope.Global, new State());

      // startOpen opens the gate instantly even if the stored state is closed, and Open then
      // stores it as open.
      if (state.isOpen || startOpen)
      {
        Open(true);
      }
    }

    public void Open(bool instant = false, TweenCallback callback = null)
    {
      TalsaVikDebugging.Assert(enabled,
        "Trying to open a gate with the Gate component disabled. This is not allowed. Please enable the component in the hierarchy. You can disable interaction if needed",
        gameObject);

      // OnOpen fires for every open, OnNormalOpen only for animated ones.
      OnOpen?.Invoke();

      if (!instant)
      {
        OnNormalOpen?.Invoke();
      }

      ToggleBrokenDoor(false);

      var seq = DOTween.Sequence();
      // The door moves are relative, so each call shifts the doors by another moveDistance.
      seq.Join(left.transform.DOBlendableLocalMoveBy(Vector3.left * moveDistance, moveTime));
      seq.Join(doors.DOShakePosition(moveTime, new Vector3(0.05f, 0.05f, 0), 10, 90));
      seq.Join(right.transform.DOBlendableLocalMoveBy(Vector3.right * moveDistance, moveTime));
      if (callback != null)
        seq.OnComplete(callback);

      // Completing at once jumps the doors to their end positions and runs the callback
      // immediately.
      if (instant)
        seq.Complete();

      // Writes to the blackboard only when the state actually changes.
      if (!state.isOpen)
      {
        state.isOpen = true;
        blackboardManager.SetValue(guidObject.objID, state, BlackboardScope.Global);
      }
    }

    public void Close(bool instant = false, TweenCallback callback = null)
    {
      TalsaVikDebugging.Assert(enabled,
        "Trying to close a gate with the Gate component disabled. This is not allowed. Please enable the component in the hierarchy. You can disable interaction if needed",
        gameObject);

      OnClose?.Invoke();

      if (!instant)
      {
        OnNormalClose?.Invoke();
      }

      ToggleBrokenDoor(false);

      var seq = DOTween.Sequence();
      seq.Join(left.transform.DOBlendableLocalMoveBy(Vector3.right * moveDistance, moveTime));
      seq.Join(doors.DOShakePosition(moveTime, 0.05f, 10, 90));
      seq.Join(right.transform.DOBlendableLocalMoveBy(Vector3.left * moveDistance, moveTime));
      if (callback != null)
        seq.OnComplete(callback);

      if (instant)
        seq.Complete();

      if (state.isOpen)
      {
        state.isOpen = false;
        blackboardManager.SetValue(guidObject.objID, state, BlackboardScope.Global);
      }
    }

    private void OnDisable()
    {
    }

    /// <summary>
    /// The state checks keep a second open or close tween from stacking on a gate already in that
    /// state.
    /// </summary>
    public void ForceOpen()
    {
      if (!state.isOpen)
        Open();
    }

    public void ForceClose()
    {
      if (state.isOpen)
        Close();
    }

    protected override void OnInspect(Action finished)
    {
      // Builds one command per still-closed lock; each command ends when that lock's TryOpenAction
      // callback runs, and the sequence runs them one after another.
      var actionCommands = locks.Where(l => !l.IsOpen).Select(l =>
              Command.FromActionWithCallback(c =>
                      l.TryOpenAction(c)))
          .ToArray();

      Command.Sequence(actionCommands).Run(() =>
      {
        // With no locks at all, All returns true and the gate opens.
        if (locks.All(l => l.IsOpen))
        {
          // On success, the timer restarts and finished is reported only once the open tween
          // completes.
          Open(callback: () =>
          {
            inspectTimer.Restart();
            finished();
          });
        }
        else
        {
          finished();
          inspectTimer.Restart();
          // The locked message stays up for inspectTime, the same span the cooldown blocks a new
          // inspection.
          dialogueManager.ShowFlavour(playerMouth.transform,
              MonoSingleton<BloodlessGlobalVarRefs>.Instance.lockedGateMessage.GetLocalizedString(), inspectTime);
        }
      });
    }

    /// <summary>
    /// Only swaps the visuals; the stored open state is left unchanged.
    /// </summary>
    public void SetToBroken(bool instant = true)
    {
      ToggleBrokenDoor(true);
      if (!instant)
        OnBreakAnimation.Invoke();
    }

    private void ToggleBrokenDoor(bool value)
    {
      right.gameObject.SetActive(!value);
      left.gameObject.SetActive(!value);
      if (brokenDoor != null) brokenDoor.gameObject.SetActive(value);
    }

    /// <summary>
    /// Stored in the blackboard under the gate's GUID.
    /// </summary>
    [Serializable]
    public struct State
    {
      public bool isOpen;
    }
  }
}
