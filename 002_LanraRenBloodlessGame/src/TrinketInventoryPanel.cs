/*
 * Lists every trinket the wardrobe holds, using the base panel's spawning and selection restore.
 */
using System.Collections.Generic;

namespace LanraRen.BloodlessGame {
    public class TrinketInventoryPanel : TrinketGroupPanelBase {
        protected override IEnumerable<LanraRen.BloodlessGame.PlayerItems.TrinketItem> GetTrinkets() =>
            wardrobe.AllItems;
    }
}
