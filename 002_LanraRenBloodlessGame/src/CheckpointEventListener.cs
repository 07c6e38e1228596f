/*
 * Mirrors a Checkpoint's Activated and ReachedAndActivated events onto this object's own events,
 * using the parent Checkpoint when none is assigned, and unhooks them on destroy.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame
{
  public class CheckpointEventListener : MonoBehaviour
  {
    public UnityEvent Activated;
    public UnityEvent ReachedAndActivated;

    public Checkpoint checkpoint;
    /// <summary>
    /// Keeps OnDestroy from touching the checkpoint when Start never ran.
    /// </summary>
    bool initialized = false;

    void Start()
    {
      if (checkpoint == null)
        checkpoint = GetComponentInParent<Checkpoint>();

      checkpoint.Activated.AddListener(Activated.Invoke);
      checkpoint.ReachedAndActivated.AddListener(ReachedAndActivated.Invoke);
      initialized = true;
    }

    void OnDestroy()
    {
      if (initialized)
      {
        checkpoint.Activated.RemoveListener(Activated.Invoke);
        checkpoint.ReachedAndActivated.RemoveListener(ReachedAndActivated.Invoke);
      }
    }
  }
}
