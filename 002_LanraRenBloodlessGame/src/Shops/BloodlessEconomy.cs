/*
 * Builds and owns the runtime economy from an EconomyConfigs asset: one shared wallet table, the
 * skill shop, and every configured shop and skill tree, each reachable by string id or by asset.
 * Every shop and tree instance gets the same WalletTable and InventorySet, so spending in one is
 * seen by all. GetSaveData and LoadSaveData round-trip this state keyed by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.Common.Ids;
using LanraRen.Common.ItemSystem;

namespace LanraRen.BloodlessGame.Shops
{
    public class BloodlessEconomy
    {
        public static BloodlessEconomy Instance => BloodlessGameStateManager.Instance.Economy;
        
        public WalletTable walletTable;

        public ShopInstance SkillShop { get; private set; }
        private Dictionary<string, ShopInstance> shopByIdTable;
        private Dictionary<string, SkillTreeInstance> skillTreeByIdTable;
        private Dictionary<ShopAsset, ShopInstance> shopByAssetTable;
        private Dictionary<SkillTreeAsset, SkillTreeInstance> skillTreeByAssetTable;

        private EconomyConfigs config;

        public InventorySet inventorySet;

        public Wallet MannenWallet => walletTable[config.mannenCurrencyRef];
        public Wallet SkillPointWallet => walletTable[config.skillPointRef];

        public BloodlessEconomy(EconomyConfigs config, InventorySet inventorySet)
        {
            this.config = config;
            this.inventorySet = inventorySet;
            
            Initialize();
        }

        /// <summary>
        /// Each lookup indexes a Dictionary, so an asset or id absent from the config throws
        /// KeyNotFoundException instead of returning null.
        /// </summary>
        public ShopInstance GetShop(ShopAsset shopAsset) => shopByAssetTable[shopAsset];
        public SkillTreeInstance GetSkillTree(SkillTreeAsset tree) => skillTreeByAssetTable[tree];
        public SkillTreeInstance GetSkillTree(string id) => skillTreeByIdTable[id];
        public ShopInstance GetShop(string id) => shopByIdTable[id];
        
        private void Initialize()
        {
            // The wallet table is built first because the skill shop and every shop and tree
            // instance below is constructed with it.
            walletTable = new WalletTable(config.currencies);
            SkillShop = new ShopInstance(inventorySet, config.skillShop, walletTable);
            // The listener is attached only while the flag is still down, so once raised later
            // sessions skip it.
            if (!config.collectedSkillPointFlag.IsUp)
            {
                walletTable[config.skillPointRef].BalanceChanged += PerformFirstSkillPointCheck;
            }

            skillTreeByIdTable = config.skillTreesById.ToDictionary(
                s => s.Key,
                s => new SkillTreeInstance(inventorySet, s.Value, walletTable)
            );

            // Maps each asset back to the instance built for its id; two ids sharing one asset
            // make ToDictionary throw on the duplicate key.
            skillTreeByAssetTable = skillTreeByIdTable.ToDictionary(
                s => config.skillTreesById[s.Key],
                s => s.Value
            );

            shopByIdTable = config.shopsById.ToDictionary(
                s => s.Key,
                s => new ShopInstance(inventorySet, s.Value, walletTable)
            );

            shopByAssetTable = shopByIdTable.ToDictionary(
                s => config.shopsById[s.Key], 
                s => s.Value
            );
        }
        
        public void Reset()
        {
            walletTable.Reset();
        }

        /// <summary>
        /// Changes that leave the balance at zero are ignored; the first nonzero balance raises the
        /// flag and detaches this handler so it runs once.
        /// </summary>
        private void PerformFirstSkillPointCheck()
        {
            if (walletTable[config.skillPointRef].Balance == 0)
                return;
            
            config.collectedSkillPointFlag.Raise();
            walletTable[config.skillPointRef].BalanceChanged -= PerformFirstSkillPointCheck;
        }

        [Serializable]
        public class SaveData
        {
            public Dictionary<string, ShopInstance.SaveData> shopData;
            public Dictionary<string, SkillTreeInstance.SaveData> skillTreeData;
            public Dictionary<string, int> currencyAmounts;
        }

        /// <summary>
        /// Wallets are keyed by their currency's Id so LoadSaveData can map them back through
        /// CurrencyRefs; SkillShop is not in shopByIdTable and so gets no entry.
        /// </summary>
        public SaveData GetSaveData()
        {
            return new SaveData
            {
                shopData = shopByIdTable.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.GetSaveData()),
                skillTreeData = skillTreeByIdTable.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.GetSaveData()),
                currencyAmounts = walletTable.AllWallets.ToDictionary(kvp => kvp.Key.Id, kvp => kvp.Value.Balance)
            };
        }

        /// <summary>
        /// Only entries present in the save are applied, and anything else keeps its current state;
        /// a saved shop or tree id missing from the tables throws KeyNotFoundException.
        /// </summary>
        public void LoadSaveData(SaveData saveData, CurrencyRefs currencyRefs)
        {
            foreach (var kvp in saveData.shopData)
            {
                shopByIdTable[kvp.Key].LoadSaveData(kvp.Value);
            }

            foreach (var kvp in saveData.skillTreeData)
            {
                skillTreeByIdTable[kvp.Key].LoadSaveData(kvp.Value);
            }

            foreach (var kvp in saveData.currencyAmounts)
            {
                walletTable[currencyRefs[kvp.Key]].ResetBalanceTo(kvp.Value);
            }
        }

    }
}
