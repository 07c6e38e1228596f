/*
 * Shows one UI element for each key item the player holds in the "keys" inventory. KeyItemsPanel
 * subscribes to the inventory's ItemAmountChanged event in Start and unsubscribes in OnDestroy.
 * When a shown key item's balance rises above zero, it creates an element from the prefab and
 * updates its icon and count. When the balance drops to zero, it destroys the element.
 * KeyItemsPanelElement draws one item's sprite and color and shows the count only when it is above
 * one.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.Common.ItemSystem;
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame.PlayerItems
{
    public class KeyItemsPanel: MonoBehaviour
    {
        [SerializeField] 
        private KeyItemsPanelElement elementPrefab;

        /// <summary>
        /// Holds exactly the key items that currently have an element on screen.
        /// </summary>
        private Dictionary<KeyItem, KeyItemsPanelElement> elements = new Dictionary<KeyItem, KeyItemsPanelElement>();

        private Inventory inventory;

        private void Start()
        {
            inventory = BloodlessGameStateManager.Instance.InventorySet.GetInventory("keys");
            inventory.ItemAmountChanged += OnItemChange;
            foreach (var key in inventory.AllItems.OfType<KeyItem>())
            {
                OnKeyItemUpdate(key, inventory.GetItemCount(key));
            }
        }
        
        private void OnDestroy()
        {
            // Start may not have run, which leaves inventory null.
            if(inventory!=null) inventory.ItemAmountChanged -= OnItemChange;
        }

        private void OnItemChange(InventoryEventArgs args)
        {
            // Items in this inventory that are not KeyItems are ignored.
            KeyItem key = args.item as KeyItem;
            // Items with ShowInIndicator false never get an element.
            if (key == null || !key.ShowInIndicator)
            {
                return;
            }

            if (args.finalBalance == 0)
            {
                // removing item
                if (elements.ContainsKey(key))
                {
                    RemoveElement(key);
                }
            }

            if (args.finalBalance > 0)
            {
                // adding item
                if (!elements.ContainsKey(key))
                {
                    CreateElement(key);
                }

                // Runs for new and existing elements alike, so the shown count follows
                // finalBalance.
                elements[key].UpdateItem(key, args.finalBalance);
            }
        }

        private void OnKeyItemUpdate(KeyItem key, int amount)
        {
            
        }

        private void CreateElement(KeyItem key)
        {
            // The element is instantiated as a child of this panel.
            elements.Add(key, Instantiate(elementPrefab, transform));
        }

        private void RemoveElement(KeyItem key)
        {
            KeyItemsPanelElement element = elements[key];
            // The entry is removed from the map before its GameObject is destroyed.
            elements.Remove(key);

            element.Cleanup();
        }
    }

    public class KeyItemsPanelElement : MonoBehaviour
    {
        [SerializeField] 
        private Image icon;
        [SerializeField] 
        private TMPro.TextMeshProUGUI text;

        private Dictionary<KeyItem, Image> allKeys;

        public void UpdateItem(KeyItem item, int count)
        {
            // A single item shows only the icon, while 3 also shows "3".
            text.gameObject.SetActive(count > 1);
            text.text = count.ToString();
            icon.sprite = item.sprite;
            icon.color = item.spriteColor;
        }

        public void Cleanup()
        {
            Destroy(gameObject);
        }
    }
}
