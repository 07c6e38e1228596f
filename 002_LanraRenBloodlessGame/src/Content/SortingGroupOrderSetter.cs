/*
 * While enabled, this gives the nearest SortingGroup on this object or a parent the chosen
 * sortingOrder, and gives back its earlier order on disable.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace LanraRen.BloodlessGame.Content {
public class SortingGroupOrderSetter : MonoBehaviour {
    public int sortingOrder = 1;
    private SortingGroup target;
    private int defaultOrder;

    private void Awake() {
        Init();
    }

    private void Init() {
        target = GetComponentInParent<SortingGroup>();
        // The default is read only once, so on disable it overwrites any change made to the
        // group's order elsewhere.
        defaultOrder = target.sortingOrder;
    }

    private void OnEnable() {
        if (target == null) Init();
        SetOn();
    }

    private void OnDisable() {
        SetOff();
    }

    private void SetOff() {
        target.sortingOrder = defaultOrder;
    }

    private void SetOn() {
        target.sortingOrder = sortingOrder;
    }
}
}
