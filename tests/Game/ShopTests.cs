/*
 * Tests the general store. Buying goes through a counter inspectable, a click on the first shop
 * item and a confirm popup accepted with submit. The purchase must take the price from the wallet,
 * add the Lantern to the inventory and survive a save and load, where the store then reports it as
 * sold out. Without funds, after a cancel or once sold out, nothing is bought.
 */
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Shops;
using LanraRen.Common.ItemSystem;
using UnityEngine;
using Xunit;
using static LanraRen.Tests.Game.GameRig;

namespace LanraRen.Tests.Game
{
    public class ShopTests : EngineTest
    {
        static InventoryItemBase Lantern => Resources.Load<InventoryItemBase>("Items/Keys/Lantern");
        /// <summary>
        /// The shop's runtime state, held by the economy and looked up by its id.
        /// </summary>
        static ShopInstance Store => State.Economy.GetShop("general-store");

        /// <summary>The shop counter of a scene: inspecting it opens the shop popup.</summary>
        static void OpenShop()
        {
            var counter = new GameObject("ShopCounter").AddComponent<ShopByAssetInspectable>();
            counter.shop = Resources.Load<ShopAsset>("Economy/Shops/GeneralStore");
            counter.Fire();
            Run(0.1f);
        }

        static void ClickFirstItem()
        {
            Object.FindObjectOfType<ShopUIElement>().button.onClick.Invoke();
            Engine.Step();
        }

        [Fact]
        public void G6_GainBuyThenBalanceDropsItemInInventory_KeptAcrossSaveAndLoad()
        {
            EnterSlot(0, true);
            IngameScene();
            State.Economy.MannenWallet.Gain(100);
            OpenShop();
            ClickFirstItem();
            // Submit accepts the confirm popup that the click opened.
            Press("Input/Actions/UISubmit");

            // The wallet goes from 100 to 40, so the first item is expected to cost 60.
            Assert.Equal(40, State.Economy.MannenWallet.Balance);
            Assert.Equal(1, Lantern.GetCount());

            State.PerformPersistenceSave();
            Engine.Reset();
            EnterSlot(0, false);
            State.PerformLoad();
            // The purchase options are refreshed after the load so that the sold-out check sees
            // the stock that was loaded.
            Store.RefreshPurchaseOptions();
            Assert.Equal(40, State.Economy.MannenWallet.Balance);
            Assert.Equal(1, Lantern.GetCount());
            Assert.True(Store.IsSoldOut(Store.PurchaseOptions[0]));
        }
    
        [Fact]
        public void NoPurchaseWithoutFunds_WhenCancelled_OrWhenSoldOut()
        {
            EnterSlot(0, true);
            IngameScene();
            OpenShop();
            // Before any Gain the click opens no confirm popup at all.
            ClickFirstItem();
            Assert.Null(Object.FindObjectOfType<PurchaseConfirmPopup>());

            State.Economy.MannenWallet.Gain(100);
            ClickFirstItem();
            // Closing the popup cancels the purchase, so the balance and the inventory stay as
            // they were.
            Object.FindObjectOfType<PurchaseConfirmPopup>().Close();
            Engine.Step();
            Assert.Equal(100, State.Economy.MannenWallet.Balance);
            Assert.False(Lantern.GetInventory().HasItem(Lantern));

            ClickFirstItem();
            Press("Input/Actions/UISubmit");
            // The item is sold out after one purchase, so a second click opens no popup and the
            // balance stays at 40.
            ClickFirstItem();
            Assert.Null(Object.FindObjectOfType<PurchaseConfirmPopup>());
            Assert.Equal(40, State.Economy.MannenWallet.Balance);
            Assert.Equal(1, Lantern.GetCount());
        }
    }
}
