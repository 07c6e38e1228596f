/*
 * Binds the specials wardrobe to the shared item panel and wires explicit controller navigation
 * between its row of equipped elements and its inventory list. The wardrobe comes from the game
 * state manager in Awake, and the base panel reads it through the Wardrobe override.
 * RefreshTopNavigation only links elements that already exist, so it has to run after both
 * spawners have built their elements.
 */
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.Common.UI;
using LanraRen.Common.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame {
    public class SpecialsPanel : GenericItemPanel {
        private SpecialsWardrobe wardrobe;
        public SpecialsUIElsSpawner equippedPanel;
        public InventoryUIElsSpawner inventoryPanel;

        private void Awake() {
            // The wardrobe is read once here, so Wardrobe returns null if it is read before this
            // component has awoken.
            wardrobe = BloodlessGameStateManager.Instance.SpecialsWardrobe;
        }

        public override LanraRen.Common.ItemSystem.IWardrobe Wardrobe => wardrobe;

        public void RefreshTopNavigation() {
            var equipped = equippedPanel.Elements.ToArray();
            var equippedButtons = new HashSet<Selectable>(equipped.Select(e => e.button));
            var firstInventory = inventoryPanel.Elements.FirstOrDefault();
            // With an empty inventory nothing is rewired, and the equipped buttons keep whatever
            // navigation they had before.
            if (firstInventory == null) {
                return;
            }

            //Set equipped items up/left-right navigation
            foreach (var el in equipped) {
                var targetButton = el.button;
                var elNav = targetButton.navigation;
                elNav.mode = Navigation.Mode.Explicit;
                // The geometric search can return any selectable in the scene; the next two lines
                // drop results outside the equipped set, so at either end of the row left or right
                // leads nowhere.
                elNav.selectOnLeft = targetButton.FindSelectableOnLeft();
                elNav.selectOnRight = targetButton.FindSelectableOnRight();
                //Only redirect left and right navigation to selectables in the same panel
                elNav.selectOnLeft = equippedButtons.Contains(elNav.selectOnLeft) ? elNav.selectOnLeft : null;
                elNav.selectOnRight = equippedButtons.Contains(elNav.selectOnRight) ? elNav.selectOnRight : null;
                //Set first inventory element down nav
                elNav.selectOnDown = firstInventory.button;
                targetButton.navigation = elNav;
            }

            //Setup first inventory element navigation
            var secondInventory = inventoryPanel.Elements.Skip(1).FirstOrDefault();
            // Starts from the helper's navigation for the first inventory button, then overrides
            // up and down so it links back to the equipped row and onward to the second item.
            var nav = firstInventory.button.BuildExplicitDefaultNavigation(
                wrapHorizontal: false,
                wrapVertical: true,
                onlyActive: true
                );
            //Set up nav to first equipped item
            if (equipped.Any()) {
                nav.selectOnUp = equipped.First().button;
            }

            //Set down nav to second inventory item
            if (secondInventory) {
                nav.selectOnDown = secondInventory.button;
            }

            firstInventory.button.navigation = nav;
        }
    }
}
