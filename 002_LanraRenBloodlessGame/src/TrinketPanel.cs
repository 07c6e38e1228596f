/*
 * Coordinates the trinket screen. On Start it initializes the loadout, inventory and description
 * panels in that order. It also stores the focused element and broadcasts each focus change to
 * listeners such as the loadout's slots bar.
 */
using System;
using System.Linq;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
  public class TrinketPanel : MonoBehaviour
  {
    public bool isReadonly;
    public TrinketLoadoutPanel loadout;
    public TrinketInventoryPanel inventory;
    public TrinketDescriptionPanel description;
    public Action<TrinketUIEl> FocusedItemChanged;

    public TrinketUIEl FocusedItem { get; private set; }

    private void Start()
    {
      this.loadout.Initialize();
      this.inventory.Initialize();
      this.description.Initialize(this);
    }

    public TrinketUIEl FindFirstSelection()
    {
      // Prefers the first equipped element and falls back to the first inventory element. First
      // throws if both lists are empty.
      return !this.loadout.Elements.Any<TrinketUIEl>() ? this.inventory.Elements.First<TrinketUIEl>() : this.loadout.Elements.First<TrinketUIEl>();
    }

    public void OnFocused(TrinketUIEl element)
    {
      this.FocusedItem = element;
      System.Action<TrinketUIEl> focusedItemChanged = this.FocusedItemChanged;
      if (focusedItemChanged == null)
        return;
      focusedItemChanged(element);
    }
  }
}
