/*
 * Skill-tree panel that looks up its tree asset in the shared economy and, like GenericShopPanel,
 * can route purchases through a PurchaseConfirmPopup before the base purchase logic runs.
 */
using LanraRen.Common.ItemSystem;
using LanraRen.Common.UI;

namespace LanraRen.BloodlessGame.Shops
{
    public class SkillTreePanel : SkillTreeUIBase
    {
        public SkillTreeAsset skillTree;

        public bool purchasePopupEnabled = true;
        
        protected override SkillTreeInstance GetShopInstance()
        {
            return BloodlessEconomy.Instance.GetSkillTree(skillTree);
        }

        protected override void TryPurchase(SkillTreeEntryNode entry, PurchaseCallback callback)
        {
            if(!purchasePopupEnabled)
            {
                base.TryPurchase(entry, callback);
                return;
            }
            
            Popup.Spawn<PurchaseConfirmPopup>().Setup(entry, callback);
        }
    }
}
