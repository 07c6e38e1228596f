/*
 * Asset that builds a roguelike shop from generated slots. BuildShopInstance takes the inventory
 * set and the wallet table from the game state manager. It wraps a manual preset holding the icon,
 * the optional UI element override and one stock pack. That pack holds an entry for every slot
 * GenerateRewards returns.
 */
using System.Linq;
using LanraRen.Basics;
using LanraRen.BloodlessGame.Roguelike.RoomProgression;
using LanraRen.Common.ItemSystem;
using RandomDrops;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike
{
    [CreateAssetMenu(menuName = "Bloodless/Roguelike/Shop Asset")]
    public class RoguelikeShopAsset : RngPackAsset<RoguelikeShopSlot, RoguelikeShopItemPoolsAsset>
    {
        [SerializeField] private ShopUIElement UIElementOverride;
        [SerializeField] private Sprite icon;
        [SerializeField] private ShopCurrency defaultCurrency;
        
        
        public ShopInstance BuildShopInstance()
        {
            var managers = MonoSingleton<BloodlessGameStateManager>.Instance;
            var inventorySet = managers.InventorySet;
            var preset = BuildShopPreset();
            var walletTable = managers.Economy.walletTable;
            return new ShopInstance(inventorySet, preset, walletTable);
        }
        private ManualShopPreset BuildShopPreset()
        {
            return new ManualShopPreset(
                icon, UIElementOverride, BuildStockPacks()
            );
        }
        private IShopStockPack[] BuildStockPacks()
        {
            // Each slot becomes one entry priced in defaultCurrency unless the slot sets its own
            // currency. Building entries calls each slot's item source again, so pool slots can
            // give different items on each build.
            var allEntries =
                GenerateRewards().Select(r => r.BuildEntry(defaultCurrency)).ToArray();

            var pack =
                new ManualShopStockPack(
                    allEntries
                );
            
            return new IShopStockPack[] { pack };
        }
    }
}
