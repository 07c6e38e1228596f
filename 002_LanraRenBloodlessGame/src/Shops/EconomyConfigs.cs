/*
 * ScriptableObject that BloodlessEconomy reads at construction to build its wallets, shops and
 * skill trees; skillPointRef and mannenCurrencyRef pick the wallets it exposes by name, and
 * collectedSkillPointFlag is raised on the first skill-point gain.
 */
using LanraRen.Blackboards;
using LanraRen.Common.Ids;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.Shops
{
    [CreateAssetMenu(menuName = "Bloodless/Settings/Shops")]
    public class EconomyConfigs : ScriptableObject
    {
        public ShopAsset skillShop;
        public GenericDictionary<string, ShopAsset> shopsById;
        public GenericDictionary<string, SkillTreeAsset> skillTreesById;
        public ShopCurrency[] currencies;
        public ShopCurrency skillPointRef;
        public ShopCurrency mannenCurrencyRef;
        public FlagVariable collectedSkillPointFlag;
    }
}
