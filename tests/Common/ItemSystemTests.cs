/*
 * Exercises the item system: inventories grouped in a set, shops that spend wallet currency, a
 * skill tree whose nodes unlock in prerequisite order, and a slot-cost wardrobe. Static helpers
 * build the assets each fact needs. These are items carrying a serialized id, a set of three named
 * inventories, a wallet table seeded with one currency, and a shop stocked with one entry whose
 * options are already refreshed. Each fact builds its own set and wallets from these helpers.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.BloodlessGame.SkillUnlocks;
using LanraRen.Common.ItemSystem;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Common
{
    public class ItemSystemTests : EngineTest
    {
        // An item asset as it is serialized: its saved id in the private _id field.
        static T Item<T>(string id) where T : InventoryItemBase
        {
            var item = ScriptableObject.CreateInstance<T>();
            item.name = item.displayName = id;
            // FromJsonOverwrite writes only the fields named in the JSON, so _id is set through
            // serialization and every other field keeps its default. The id is interpolated raw,
            // so it must hold no quote or backslash.
            JsonUtility.FromJsonOverwrite($"{{\"_id\":\"{id}\"}}", item);
            return item;
        }

        /// <summary>
        /// GetInventory looks up these three ids by name. The facts expect GetInventoryFor and
        /// purchases to route a KeyItem to keys, a TrinketItem to trinkets and a SkillUnlockItem to
        /// skills.
        /// </summary>
        static InventorySet Inventories() => new InventorySet(new InventorySet.Setup { inventoryIds = new[] { "keys", "trinkets", "skills" } });

        static (ShopCurrency coin, WalletTable wallets) Wallets(int balance)
        {
            var coin = ScriptableObject.CreateInstance<ShopCurrency>();
            // The wallet table is indexed by the currency asset itself, and the starting balance
            // is credited through Gain.
            var wallets = new WalletTable(new[] { coin });
            wallets[coin].Gain(balance);
            return (coin, wallets);
        }

        static ShopInstance Shop(InventorySet set, WalletTable wallets, ShopEntry entry)
        {
            // The preset gets null for its first two arguments and a single manual stock pack
            // holding just the entry. Options are refreshed before the shop is returned, so a fact
            // can buy from it at once.
            var shop = new ShopInstance(set, new ManualShopPreset(null, null, new IShopStockPack[] { new ManualShopStockPack(new[] { entry }) }), wallets);
            shop.RefreshPurchaseOptions();
            return shop;
        }

        [Fact]
        public void C10_InventoryShopSkillTreeAndWardrobe()
        {
            var set = Inventories();
            var key = Item<KeyItem>("key");
            var picked = new List<InventoryEventArgs>();
            // The handler is subscribed before Add. Adding two keys raises ItemPickedUp exactly
            // once, with wasFirstPickup true.
            set.GetInventoryFor(key).ItemPickedUp += picked.Add;
            set.GetInventoryFor(key).Add(key, 2);
            Assert.Equal((true, 2), (picked.Single().wasFirstPickup, set.GetInventory("keys").GetItemCount(key)));

            var (coin, wallets) = Wallets(100);
            var charm = Item<TrinketItem>("charm");
            var entry = new ShopEntry { item = charm, currencyOverride = coin, startingPrice = 30 };
            // The 30 is taken from 100, leaving 70, and the charm lands in the trinkets inventory.
            Shop(set, wallets, entry).PerformPurchase(entry, 1);
            Assert.Equal((70, true), (wallets[coin].Balance, set.GetInventory("trinkets").HasItem(charm)));

            var tree = ScriptableObject.CreateInstance<SkillTreeAsset>();
            // The nodes set only a price, so the base node's default currency pays for both.
            tree.BaseNode.defaultCurrency = coin;
            var (first, second) = (tree.AddNode<SkillTreeEntryNode>(), tree.AddNode<SkillTreeEntryNode>());
            (first.item, second.item, first.price, second.price) = (Item<SkillUnlockItem>("dash"), Item<SkillUnlockItem>("dash2"), 20, 20);
            // Linking first's unlocks output to second's prerequisites input keeps second
            // unpurchasable until first is bought.
            first.GetOutputPort("unlocks").Connect(second.GetInputPort("prerequisites"));
            var skills = new SkillTreeInstance(set, tree, wallets);
            Assert.False(skills.CanBePurchased(second));
            skills.PerformPurchase(first, 1);
            Assert.True(skills.CanBePurchased(second));
            skills.PerformPurchase(second, 1);
            // 70 - 20 - 20 leaves 30. With both nodes bought, the tree reports Cleared.
            Assert.Equal((true, 30, true), (skills.Cleared, wallets[coin].Balance, set.GetInventory("skills").HasItem(second.item)));

            charm.equipCost = 2;
            // The charm is already owned from the shop purchase above. With an equip cost of 2
            // against a capacity of 3, 1 slot remains once it is equipped.
            var wardrobe = new SlotCostWardrobe<TrinketItem>(set.GetInventory("trinkets"), new[] { charm }, 3);
            var equipped = new List<TrinketItem>();
            wardrobe.ItemEquipped += equipped.Add;
            wardrobe.Equip(charm);
            Assert.Equal((charm, 1), (equipped.Single(), wardrobe.RemainingSlots));
            wardrobe.Unequip(charm);
            Assert.Equal((false, 3), (wardrobe.IsEquipped(charm), wardrobe.RemainingSlots));
        }

        [Fact]
        public void InventoryCountsSpendingAndSaveRoundTripByItemId()
        {
            var set = Inventories();
            var key = Item<KeyItem>("key");
            var keys = set.GetInventory("keys");
            // An item that was never registered counts as -1.
            Assert.Equal(-1, keys.GetItemCount(key));
            // RegisterKnown makes the item known without owning it: WasEverCollected turns true
            // while HasItem stays false.
            keys.RegisterKnown(key);
            Assert.Equal((true, false), (keys.WasEverCollected(key), keys.HasItem(key)));

            var changes = new List<InventoryEventArgs>();
            keys.ItemAmountChanged += changes.Add;
            keys.Add(key, 3);
            keys.Spend(key, 1);
            // The key was already known, so the first Add does not report a first pickup.
            Assert.False(changes[0].wasFirstPickup);
            // Spend raises a negative delta: 3 added and 1 spent gives a delta of -1 and a final
            // balance of 2.
            Assert.Equal((-1, 2), (changes[1].delta, changes[1].finalBalance));

            var refs = ScriptableObject.CreateInstance<InventoryItemRefs>();
            // Save data stores items by id, and loading resolves each id through refs.allItems.
            refs.allItems[key.Id] = key;
            var loaded = Inventories();
            loaded.LoadSaveData(set.GetSaveData(), refs);
            Assert.Equal(2, loaded.GetInventory("keys").GetItemCount(key));
            // An unknown inventory id throws instead of returning null.
            Assert.Throws<KeyNotFoundException>(() => set.GetInventory("hats"));
        }

        [Fact]
        public void ShopPricesFollowTheTableAndStockAndRequirementsLock()
        {
            var set = Inventories();
            var (coin, wallets) = Wallets(100);
            var charm = Item<TrinketItem>("charm");
            var key = Item<KeyItem>("key");
            // The first sale costs startingPrice and later sales follow the table: 10, 15, then 25
            // across a stock of 3. Owning the key is the requirement.
            var entry = new ShopEntry { item = charm, currencyOverride = coin, startingPrice = 10, priceChangeTable = new[] { 15, 25 }, stock = 3, itemRequirements = key };
            var shop = Shop(set, wallets, entry);

            // The entry is locked because no key is held, yet the purchases below still go
            // through.
            Assert.True(shop.IsPurchaseLocked(entry));
            Assert.Equal(10, entry.GetPrice());
            shop.PerformPurchase(entry, 1);
            Assert.Equal(15, entry.GetPrice());
            shop.PerformPurchase(entry, 1);
            Assert.Equal(25, entry.GetPrice());
            Assert.False(shop.IsSoldOut(entry));
            shop.PerformPurchase(entry, 1);
            // Three sales exhaust the stock and cost 10 + 15 + 25 = 50, leaving 50.
            Assert.Equal((true, 100 - 10 - 15 - 25), (shop.IsSoldOut(entry), wallets[coin].Balance));

            set.GetInventory("keys").Add(key, 1);
            Assert.False(shop.IsPurchaseLocked(entry));
        }

        [Fact]
        public void WardrobeRefusesUnownedEquippedAndTooCostlyItems()
        {
            var set = Inventories();
            var (small, big) = (Item<TrinketItem>("small"), Item<TrinketItem>("big"));
            (small.equipCost, big.equipCost) = (1, 2);
            var wardrobe = new SlotCostWardrobe<TrinketItem>(set.GetInventory("trinkets"), new[] { small, big }, 2);

            // Small is not in the trinkets inventory, so it can't be equipped until UnlockAll.
            Assert.False(wardrobe.CanEquip(small));
            wardrobe.UnlockAll();
            Assert.True(wardrobe.CanEquip(big));
            wardrobe.Equip(small);
            // With small equipped, 1 slot is left: small is refused as already equipped, and big
            // is refused because it costs 2.
            Assert.Equal((false, false), (wardrobe.CanEquip(small), wardrobe.CanEquip(big)));
            Assert.Equal(new[] { "small" }, wardrobe.GetSaveData().equippedItems);
        }
    }
}
