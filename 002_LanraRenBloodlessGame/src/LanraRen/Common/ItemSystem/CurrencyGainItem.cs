/*
 * An item that, when acquired, adds amount times value to the wallet for its currency in the
 * economy singleton. For example, amount 3 with value 5 adds 15. Its inventory ID is an empty
 * string.
 */
using LanraRen.BloodlessGame.Shops;
using LanraRen.GameStructure;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.Common.ItemSystem {
  [CreateAssetMenu(menuName = "Common/Economy/ShopItem/Currency")]
  public class CurrencyGainItem:InventoryItemBase {
    public ShopCurrency currency;
    public int value=1;
    public CollectMode _collectMode=CollectMode.PickUp;

    public override void OnAcquired(int amount) {
      BloodlessEconomy.Instance.walletTable[currency].Gain(amount*value);
    }

    public override CollectMode collectMode => _collectMode;

    public override string InventoryID=>"";
  }
}
