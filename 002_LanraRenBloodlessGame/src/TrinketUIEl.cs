/*
 * Shows one trinket slot: the real trinket if the wardrobe owns it, otherwise a placeholder. Its
 * equipped highlight effects follow every wardrobe change. Selecting the slot reports focus to the
 * parent TrinketPanel. Clicking it equips or unequips through the wardrobe unless that panel is
 * read-only. Initialize must run before any selection or click, because it fills the owner,
 * wardrobe and trinket fields that the handlers read.
 */
using System;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.Common.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame
{
  public class TrinketUIEl : MonoBehaviour, ISelectHandler, IEventSystemHandler, IDeselectHandler
  {
    public Image frame;
    public Image icon;
    public Button button;
    public TextMeshProUGUI debugText;
    public TrinketUIEl.EmptyTrinket emptyTrinket;
    public Image iconShadow;
    public SelectionEffect[] equippedSelEffects;
    public UnityEvent unequippedEvent;
    public UnityEvent equippedEvent;
    public UnityEvent failedEvent;
    private TrinketPanel owner;
    private TrinketWardrobe wardrobe;
    private TrinketItem trinket;
    private bool unlocked;

    public ITrinketDisplay DisplayedTrinket { get; private set; }

    public void Initialize(TrinketItem trinket)
    {
      this.wardrobe = BloodlessGameStateManager.Instance.TrinketWardrobe;
      this.trinket = trinket;
      // Ownership is read once here. Later AnyChanges events update only the equipped effects, not
      // unlocked or the displayed trinket.
      this.unlocked = this.wardrobe.IsOwned(trinket);
      if (this.unlocked)
        this.DisplayedTrinket = (ITrinketDisplay) trinket;
      else
        this.DisplayedTrinket = (ITrinketDisplay) this.emptyTrinket;
      this.SetupVisuals();
      this.owner = this.GetComponentInParent<TrinketPanel>();
      ((UnityEvent) this.button.onClick).AddListener(new UnityAction(this.OnButtonClick));
      this.wardrobe.AnyChanges += new System.Action(this.OnEquippedItemsChanged);
      // A direct first call makes the effects match the current equipped state without waiting for
      // a change event.
      this.OnEquippedItemsChanged();
    }

    private void OnDestroy()
    {
      if (this.wardrobe == null)
        return;
      this.wardrobe.AnyChanges -= new System.Action(this.OnEquippedItemsChanged);
    }

    private void OnEquippedItemsChanged()
    {
      bool isSelected = this.wardrobe.IsEquipped(this.trinket);
      foreach (SelectionEffect equippedSelEffect in this.equippedSelEffects)
      {
        // Null entries in the effects array are skipped.
        if ((UnityEngine.Object) equippedSelEffect != (UnityEngine.Object) null)
          equippedSelEffect.SetSelected(isSelected);
      }
    }

    private void SetupVisuals()
    {
      ((TMP_Text) this.debugText).text = this.DisplayedTrinket.DisplayName;
      // The icon is hidden when the displayed sprite is null, and the shadow shows only for real
      // trinkets.
      this.icon.sprite = this.DisplayedTrinket.sprite;
      ((Component) this.icon).gameObject.SetActive((UnityEngine.Object) this.DisplayedTrinket.sprite != (UnityEngine.Object) null);
      ((Component) this.iconShadow).gameObject.SetActive(this.DisplayedTrinket.IsRealTrinket);
    }

    public void OnSelect(BaseEventData eventData) => this.owner.OnFocused(this);

    public void OnDeselect(BaseEventData eventData)
    {
    }

    private void OnButtonClick()
    {
      if (this.owner.isReadonly)
        return;
      // Clicks on unowned trinkets only fire failedEvent and never touch the wardrobe.
      if (!this.unlocked)
      {
        this.failedEvent.Invoke();
      }
      else
      {
        // Each UnityEvent is invoked before the wardrobe call, so its listeners run before
        // AnyChanges refreshes the effects.
        if (this.wardrobe.IsEquipped(this.trinket))
        {
          this.equippedEvent.Invoke();
          this.wardrobe.Unequip(this.trinket);
        }
        else if (this.wardrobe.CanEquip(this.trinket))
        {
          this.unequippedEvent.Invoke();
          this.wardrobe.Equip(this.trinket);
        }
        else
          this.failedEvent.Invoke();
      }
    }

    /// <summary>
    /// Placeholder shown for unowned trinkets. It reports a null Trinket, zero cost and
    /// IsRealTrinket false, so the loadout bar previews no extra slots for it and the icon shadow
    /// stays hidden.
    /// </summary>
    [Serializable]
    public class EmptyTrinket : ITrinketDisplay
    {
      public string displayName = "";
      public string description = "You haven't found this Crest";
      public Sprite sprite;

      string ITrinketDisplay.LocalizationId => "trinket_empty";

      string ITrinketDisplay.DisplayName => this.displayName;

      string ITrinketDisplay.Description => this.description;

      Sprite ITrinketDisplay.sprite => this.sprite;

      bool ITrinketDisplay.IsRealTrinket => false;

      TrinketItem ITrinketDisplay.Trinket => (TrinketItem) null;

      int ITrinketDisplay.Cost => 0;
    }
  }
}
