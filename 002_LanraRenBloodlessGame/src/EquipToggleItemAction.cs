using LanraRen.Basics;
using LanraRen.Blackboards;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.UI;

using UnityEngine.Events;

namespace LanraRen.BloodlessGame
{
	public class EquipToggleItemAction : ItemElActionBase
	{
		private GenericItemElement uiEl;
		private GenericItemPanel owner;

		public UnityEvent equippedEvent;
		public UnityEvent unequippedEvent;

		private IDisplayableItem Item => uiEl.LocalizedItem;
		
		private void Awake()
		{
			uiEl = GetComponent<GenericItemElement>();
			owner = GetComponentInParent<GenericItemPanel>();
		}

		public override bool TryRun()
		{
			// Disabled or read-only panels reject the toggle.
			if (!enabled || owner.isReadonly)
			{
                return false;
			}
			
			IWardrobe wrdb = owner.Wardrobe;
            
			if (wrdb != null)
			{
				// Toggles the item: equipped items are removed, others are equipped only when the
				// wardrobe allows it.
				if (!wrdb.IsEquipped(Item))
				{
					if (wrdb.CanEquip(Item))
					{
						wrdb.Equip(Item);
						
						equippedEvent.Invoke();

						return true;
					}
					else
					{
						return false;
					}
				}
				else
				{
					wrdb.Unequip(Item);
					
					unequippedEvent.Invoke();

					return true;
				}
			}

			return false;
		}
	}
}
