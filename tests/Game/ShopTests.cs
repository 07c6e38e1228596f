using LanraRen.Basics;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Input;
using LanraRen.BloodlessGame.Persistence;
using LanraRen.BloodlessGame.Shops;
using LanraRen.Common.ItemSystem;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace LanraRen.Tests.Game
{
    public class ShopTests : EngineTest
    {
        static BloodlessGameStateManager State => BloodlessGameStateManager.Instance;
        static InventoryItemBase Lantern => Resources.Load<InventoryItemBase>("Items/Keys/Lantern");
        static ShopInstance Store => State.Economy.GetShop("general-store");

        static void EnterSlot(bool create)
        {
            var persistence = MonoSingleton<PersistenceManager>.Instance;
            persistence.SetGameMode(BloodlessGameMode.Regular);
            if (create) persistence.CreateNewSaveSlot(0, BloodlessDifficultySetting.Normal);
            persistence.SetActiveSaveSlotIndex(0);
            _ = State;
            _ = BloodlessInputManager.Instance;
            Engine.Step();
            Engine.Step();
        }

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

        static void PressSubmit()
        {
            var submit = Resources.Load<InputActionReference>("Input/Actions/UISubmit").action;
            submit.Press();
            Engine.Step();
            submit.Release();
            Engine.Step();
        }

        [Fact]
        public void G6_GainBuyThenBalanceDropsItemInInventory_KeptAcrossSaveAndLoad()
        {
            EnterSlot(create: true);
            State.Economy.MannenWallet.Gain(100);
            OpenShop();
            ClickFirstItem();
            PressSubmit();

            Assert.Equal(40, State.Economy.MannenWallet.Balance);
            Assert.Equal(1, Lantern.GetCount());

            State.PerformPersistenceSave();
            Engine.Reset();
            EnterSlot(create: false);
            State.PerformLoad();
            Store.RefreshPurchaseOptions();
            Assert.Equal(40, State.Economy.MannenWallet.Balance);
            Assert.Equal(1, Lantern.GetCount());
            Assert.True(Store.IsSoldOut(Store.PurchaseOptions[0]));
        }
    
        [Fact]
        public void NoPurchaseWithoutFunds_WhenCancelled_OrWhenSoldOut()
        {
            EnterSlot(create: true);
            OpenShop();
            ClickFirstItem();
            Assert.Null(Object.FindObjectOfType<PurchaseConfirmPopup>());

            State.Economy.MannenWallet.Gain(100);
            ClickFirstItem();
            Object.FindObjectOfType<PurchaseConfirmPopup>().Close();
            Engine.Step();
            Assert.Equal(100, State.Economy.MannenWallet.Balance);
            Assert.False(Lantern.GetInventory().HasItem(Lantern));

            ClickFirstItem();
            PressSubmit();
            ClickFirstItem();
            Assert.Null(Object.FindObjectOfType<PurchaseConfirmPopup>());
            Assert.Equal(40, State.Economy.MannenWallet.Balance);
            Assert.Equal(1, Lantern.GetCount());
        }
    }
}
