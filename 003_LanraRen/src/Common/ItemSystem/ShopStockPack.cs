/*
 * Defines a stock pack asset: a list of shop entries, a default currency for them and an optional
 * condition graph that decides whether the pack is offered.
 */
using LanraRen.Common.Xnode;
using UnityEngine;

namespace LanraRen.Common.ItemSystem
{
    [CreateAssetMenu(menuName = "Common/Economy/Shop Stock Pack")]

    public class ShopStockPack : ScriptableObject, IShopStockPack
    {
        [SerializeField] private ShopCurrency defaultCurrency;
        [SerializeField] private ShopEntry[] entries;
        [SerializeField] private ConditionGraphAsset condition;

        /// <summary>
        /// A pack with no condition is always enabled; otherwise the graph is evaluated on each
        /// read.
        /// </summary>
        public bool IsEnabled => condition == null || condition.Evaluate();

        public ShopEntry[] Entries => entries;

        /// <summary>
        /// Pushes the pack's currency into every entry on load, so entries without currencyOverride
        /// still resolve a Currency.
        /// </summary>
        private void OnEnable()
        {
            foreach (var e in Entries)
            {
                e.DefaultCurrency = defaultCurrency;
            }
        }
    }
}
