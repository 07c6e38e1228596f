/*
 * A key lock on a gate, with its open flag persisted in the global blackboard under its GUID.
 * TryOpen checks the player's inventory for the key and, if it is there, optionally spends one and
 * opens the lock. Every path calls the callback, so a sequence of lock attempts always continues.
 * Opening plays a short rise-and-fade of the ring and sprite, or skips straight to the end for
 * restored locks.
 */
using LanraRen.Blackboards;
using LanraRen.Common;
using LanraRen.Common.Debugging;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.Ids;
using System;
using UnityEngine;
using LanraRen.Common.UI;
using LanraRen.BloodlessGame.PlayerItems;
using UnityEngine.Events;
using DG.Tweening;
using LanraRen.Basics;

namespace LanraRen.BloodlessGame
{
  [RequireComponent(typeof(GuidObject))]
  public class GateLock : MonoBehaviour
  {
    public KeyItem key;
    public bool consume;
    public UnityEvent OnOpen;
    public SpriteRenderer ring;
    public bool IsOpen => state.isOpen;

    State state;
    GuidObject idObject;
    BlackboardManager blackboardManager;
    SpriteRenderer sprite;

    void Start()
    {
      sprite = GetComponent<SpriteRenderer>();
      idObject = GetComponent<GuidObject>();
      blackboardManager = MonoSingleton<BlackboardManager>.Instance;

      TalsaVikDebugging.DoIDAssert(idObject.objID, this);

      // Defaults to closed; the struct copy is written back by Open.
      state = blackboardManager.GetValueOrCreateDefault(idObject.objID, BlackboardScope.Global, new State());

      if (state.isOpen)
      {
        // Restores an already opened lock without animation.
        Open(true);
      }
    }

    public bool TryOpenAction(Action callback = null)
    {
      return TryOpen(() =>
      {
        callback?.Invoke();
      });
    }
    public bool TryOpen(TweenCallback callback = null)
    {
      if (state.isOpen)
      {
        // Already open: returns false but still calls back, so a gate's command sequence moves on.
        callback?.Invoke();
        return false;
      }

      // The inventory is looked up per key, then checked for that key.
      var inventory = BloodlessUtils.GetInventory(key);
      var playerHasKey = inventory.HasItem(key);

      if (playerHasKey && consume)
      {
        // Consuming locks spend exactly one key.
        inventory.Spend(key, 1);
      }

      if (playerHasKey)
      {
        Open(false, callback);
        return playerHasKey;
      }


      // Without the key the lock stays closed, and the callback runs right away.
      callback?.Invoke();
      return playerHasKey;
    }

    void Open(bool instant = false, TweenCallback callback = null)
    {
      OnOpen?.Invoke();

      if (!state.isOpen)
      {
        state.isOpen = true;
        blackboardManager.SetValue(idObject.objID, state, BlackboardScope.Global);
      }

      // Without a SpriteRenderer no tween plays and the callback runs at once. Otherwise the ring
      // rises 0.15 over 0.25 seconds, then the sprite and ring fade out together over another 0.25
      // seconds, about 0.5 seconds in all.
      if (sprite != null)
      {
        var seq = DOTween.Sequence();
        seq.Append(ring.transform.DOMoveY(0.15f, 0.25f).SetRelative());
        seq.Append(sprite.DOFade(0, 0.25f));
        seq.Join(ring.DOFade(0, 0.25f));
        seq.OnComplete(callback);

        // Completing jumps to the faded end state and fires the callback immediately.
        if (instant) seq.Complete();
      }
      else
      {
        callback?.Invoke();
      }
    }

    [Serializable]
    public struct State
    {
      public bool isOpen;
    }
  }
}
