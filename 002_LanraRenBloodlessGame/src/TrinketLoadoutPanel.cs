/*
 * Lists the wardrobe's equipped trinkets and keeps a discrete slots bar showing used slots plus
 * the slots that the focused trinket would need. Initialize subscribes to two events. Wardrobe
 * changes repopulate the list and refresh the bar. Focus changes from the parent TrinketPanel
 * refresh only the bar.
 */
using System.Collections.Generic;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.Common.UI;

namespace LanraRen.BloodlessGame
{
  public class TrinketLoadoutPanel : TrinketGroupPanelBase
  {
    public ProjectionDiscreteBar slotsBar;

    protected TrinketPanel panel { get; private set; }

    protected override IEnumerable<TrinketItem> GetTrinkets() => (IEnumerable<TrinketItem>)this.wardrobe.Equipped;

    public override void Initialize()
    {
      base.Initialize();
      // The parent panel must exist before the focus subscription below, which dereferences it.
      this.panel = this.GetComponentInParent<TrinketPanel>();
      this.slotsBar.Build(this.wardrobe.UsedSlots, this.wardrobe.TotalSlots);
      this.wardrobe.AnyChanges += new System.Action(this.Rebuild);
      this.panel.FocusedItemChanged += (System.Action<TrinketUIEl>) (_ => this.RefreshBar());
    }

    private void Rebuild()
    {
      this.Repopulate();
      this.RefreshBar();
    }

    private void RefreshBar()
    {
      TrinketUIEl focusedItem = this.panel.FocusedItem;
      int requiredSlotRange = 0;
      if ((UnityEngine.Object) focusedItem != (UnityEngine.Object) null)
      {
        TrinketItem trinket = focusedItem.DisplayedTrinket.Trinket;
        if ((UnityEngine.Object) trinket != (UnityEngine.Object) null && !this.wardrobe.IsEquipped(trinket))
          requiredSlotRange = trinket.equipCost;
      }
      // Example: with 2 slots used and a focused unequipped trinket costing 3, this calls
      // SetValue(2, 3). Equipped trinkets, empty placeholders and read-only panels preview 0 extra
      // slots.
      this.slotsBar.SetValue(this.wardrobe.UsedSlots, this.panel.isReadonly ? 0 : requiredSlotRange);
    }

    private void OnDestroy()
    {
      if (this.wardrobe == null)
        return;
      this.wardrobe.AnyChanges -= new System.Action(this.Rebuild);
    }
  }
}
