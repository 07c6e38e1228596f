/*
 * Base for components that switch on while the parent FloorPlacedObject stands on any of a set of
 * floor types: requiredType plus extraTypes. Awake sets the starting state at once. After that,
 * moving into the set turns the state on after requiredTime, through a countdown polled in Update,
 * and moving out turns it off. Subclasses apply the state in OnSetToggle, and invert flips it.
 */
using System;
using System.Collections.Generic;
using LanraRen.Basics.Utils;
using JammerTools.Common;
using UnityEngine;

namespace LanraRen.BloodlessGame.Floor
{
  public abstract class ToggleByFloor : MonoBehaviour
  {
    public float requiredTime = 0.05f;
    private FloorPlacedObject placedObject;
    public bool invert;
    public FloorType requiredType;
    public FloorType[] extraTypes;

    private Timer timer;
    private HashSet<FloorType> allTypes;
    private TrackedVariable<bool> timeChecker;

    protected virtual void Awake()
    {
      placedObject = GetComponentInParent<FloorPlacedObject>();
      placedObject.CurrentTypeChanged += OnTypeChanged;
      timer = Timer.CreateStopped();

      allTypes = new HashSet<FloorType>(extraTypes);
      allTypes.Add(requiredType);

      timeChecker = new TrackedVariable<bool>(false, OnCheckChanged);
      SetToggle(allTypes.Contains(placedObject.CurrentType));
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

    private void OnCheckChanged(bool previousValue, bool newValue)
    {
      SetToggle(newValue);
    }

    private void SetToggle(bool newValue)
    {
      OnSetToggle(newValue ^ invert);
    }

    protected abstract void OnSetToggle(bool value);

    private void OnTypeChanged(FloorType leaving, FloorType entering)
    {
      // Only moves across the edge of the set matter. With requiredType Water and extraTypes
      // holding WaterPuddle, going from Water to WaterPuddle changes nothing, while going from
      // WaterPuddle to Sand switches off.
      if (allTypes.Contains(entering) && !allTypes.Contains(leaving))
      {
        timer.StartCountdown(requiredTime);
        return;
      }

      if (allTypes.Contains(leaving) && !allTypes.Contains(entering))
      {
        timer.ClearAndStop();
        // The starting state may have turned the toggle on without the timer.
        if (!timeChecker.Value)
        {
          SetToggle(false);
        }
      }
    }
  }
}
