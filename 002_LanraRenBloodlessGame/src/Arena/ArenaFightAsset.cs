/*
 * Data asset for one arena fight: target scene, required idol, reward and display data for the UI.
 * OnValidate keeps the stored GUID in step with the asset through AssetId. GetData answers string
 * keys from the UI. Keys it does not know, and reward_amount when no currency is set, return null.
 */
using UnityEngine;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.Common.Ids;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.UI;
using LanraRen.Basics;

namespace LanraRen.BloodlessGame.Arena
{
    [CreateAssetMenu(menuName = "Bloodless/Combat/Arena Fight")]
    public class ArenaFightAsset : ScriptableObject, IDisplayableItem
    {
        [SerializeField] string _guid;
        public string targetScene;
        public KeyItem requiredIdol;
        public string localizationId;
        public Sprite screenshot;
        public Sprite icon;
        public int rewardAmount;
        public ShopCurrency rewardCurrency;
        public Sprite iconOverride;
        public string displayName;
        public string location;
        public bool isGolden;

        public string GUID => _guid;
        void OnValidate()
        {
            UpdateGUID();
        }
        protected void UpdateGUID() {
            // _guid is passed by ref so AssetId can fill or correct the serialized value on every
            // validation.
            AssetId.TryGetAssetGUID(this, ref _guid);
        }

        public string Name => name;
        public string[] Description => null;
        public string LocalizationId => localizationId;
        /// <summary>
        /// The icon comes from the required idol's sprite.
        /// </summary>
        public Sprite Icon => requiredIdol.sprite;
        public bool IsSelectable => true;

        public object GetData(string id)
        {
            switch (id)
            {
                case "reward_amount":
                    if(rewardCurrency != null)
                        return rewardAmount;
                    break;
                case "reward_currency_icon":
                    // An explicit iconOverride takes precedence over the currency's own icon.
                    return iconOverride != null ? iconOverride : rewardCurrency.icon;
                case "screenshot":
                    return screenshot;
                case "completed":
                    // Reads live game state, so the answer follows the player's current progress.
                    return BloodlessGameStateManager.Instance.ArenaProgress.GetFightByAsset(this).IsCompletedAny();
            }
            return null;
        }
    }
}
