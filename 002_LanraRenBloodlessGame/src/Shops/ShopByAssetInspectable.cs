/*
 * Inspectable that opens a ShopPopup for a fixed ShopAsset when inspected and holds the base
 * class's finished callback until the popup closes. Fire starts an inspection with a no-op
 * completion.
 */
using System;
using LanraRen.Basics;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.ObjectInspection;
using LanraRen.Common.UI;
using UnityEngine;

namespace LanraRen.BloodlessGame.Shops
{
    public class ShopByAssetInspectable : MonoInspectableBase
    {
        public ShopAsset shop;

        private Action callback;

        public void Fire()
        {
            Inspect(() => {  });
        }

        protected override void OnInspect(Action finished)
        {
            callback = finished;
            
            var popup = MonoSingleton<PopupManager>.Instance.SpawnPopup<ShopPopup>();
            popup.Setup(shop);
            popup.Closed += OnPopupClosed;
        }

        /// <summary>
        /// Cleared before invoking, so a repeated Closed event finishes the inspection only once.
        /// </summary>
        private void OnPopupClosed()
        {
            var callback = this.callback;
            this.callback = null;
            callback?.Invoke();
        }

        void Start()
        {
            
        }
    }
}
