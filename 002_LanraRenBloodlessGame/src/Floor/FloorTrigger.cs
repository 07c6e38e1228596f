/*
 * Raises a UnityEvent once the parent FloorPlacedObject has switched onto (Enter) or off (Leave)
 * the required floor type, provided no other type change comes within requiredTime. Type changes
 * start or clear a countdown. Update copies the countdown state into a tracked flag, whose
 * callback invokes the event when it turns true.
 */
using UnityEngine;
using UnityEngine.Events;
using JammerTools.Common;
using LanraRen.Basics.Utils;

namespace LanraRen.BloodlessGame.Floor
{
  public class FloorTrigger : MonoBehaviour
  {
    public float requiredTime = 0.05f;

    public enum Mode
    {
      Enter,
      Leave,
    }

    public Mode mode;
  
    private FloorPlacedObject placedObject;
    
    public FloorType requiredType;
    public UnityEvent trigger;

    private Timer timer;
    private TrackedVariable<bool> timeChecker;

    private void Awake()
    {
      placedObject = GetComponentInParent<FloorPlacedObject>();
      placedObject.CurrentTypeChanged += OnTypeChanged;
      timer = Timer.CreateStopped();
      timeChecker = new TrackedVariable<bool>(false, OnCheckChanged);
    }

    private void Update()
    {
      timeChecker.Value = timer.CoutdownOver;
    }

    private void OnDestroy() {
      if (placedObject != null) {
        placedObject.CurrentTypeChanged -= OnTypeChanged;
      }
    }

    void OnCheckChanged(bool previousValue, bool newValue)
    {
      if(newValue == true) {
        trigger.Invoke();
      }
    }

    private void OnTypeChanged(FloorType leaving, FloorType entering)
    {
      // Any change that fails the check clears the countdown; stepping onto the required type and
      // off again within 0.05 seconds fires nothing.
      if (Check(leaving, entering))
      {
        timer.StartCountdown(requiredTime);
        return;
      }

      timer.ClearAndStop();
    }

    private bool Check(FloorType leaving, FloorType entering)
    {
      switch (mode)
      {
        case Mode.Enter:
          return entering == requiredType;
        case Mode.Leave:
          return leaving == requiredType;
        default:
          throw new System.IndexOutOfRangeException();
      }
    }
  }
}
