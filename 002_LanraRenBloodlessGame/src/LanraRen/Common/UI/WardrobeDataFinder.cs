/*
 * Answers item data queries for a wardrobe UI element. For id "equipped" it returns true when the
 * parent panel's wardrobe has the item equipped. It returns null for an unequipped item or any
 * other id.
 */
using LanraRen.BloodlessGame;
using LanraRen.Common;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.Common.UI {
  public class WardrobeDataFinder:ItemDataFinderBase {
    GenericItemElement uiEl;
    GenericItemPanel owner;

    IDisplayableItem Item {
      get => uiEl.LocalizedItem;
    }
    void Awake() {
      uiEl = GetComponent<GenericItemElement>();
      owner = GetComponentInParent<GenericItemPanel>();
    }

    public override object TryGetData(IDisplayableItem item, string id) {
      if (id == "equipped") {
        if (!owner.Wardrobe.IsEquipped(item)) return null;
        return true;
      }

      return null;
    }
  }
}
