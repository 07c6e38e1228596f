/*
 * Toggles equipment for the item shown on its element. Awake caches the element and the parent
 * item panel, and TryRun equips or unequips the item through that panel's wardrobe. TryRun returns
 * true only when the state changed, and it fires the matching UnityEvent.
 */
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
			// A disabled component or a read-only panel refuses the action, and so does a panel
			// without a wardrobe below.
			if (!enabled || owner.isReadonly)
			{
                return false;
			}
			
			IWardrobe wardrobe = owner.Wardrobe;
            
			if (wardrobe != null)
			{
				if (!wardrobe.IsEquipped(Item))
				{
					if (wardrobe.CanEquip(Item))
					{
						wardrobe.Equip(Item);
						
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
					wardrobe.Unequip(Item);
					
					unequippedEvent.Invoke();

					return true;
				}
			}

			return false;
		}
	}
}
