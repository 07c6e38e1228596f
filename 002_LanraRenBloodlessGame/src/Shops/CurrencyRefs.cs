/*
 * Asset lookup of ShopCurrency entries, used to turn saved currency ids back into currencies.
 */
using LanraRen.Common.Ids;
using LanraRen.Common.ItemSystem;
using UnityEngine;

namespace LanraRen.BloodlessGame.Shops
{
    [CreateAssetMenu(menuName = "Common/Economy/Currency Refs")]
    public class CurrencyRefs : GUIDAssetDatabase<ShopCurrency>
    {
        
    }
}
