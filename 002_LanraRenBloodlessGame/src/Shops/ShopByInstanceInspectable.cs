/*
 * Same flow as the asset-based inspectable but for a ShopInstance set at runtime: inspecting opens
 * a ShopPopup on Shop and reports finished when the popup closes.
 */
using System;
using LanraRen.Basics;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.ObjectInspection;
using LanraRen.Common.UI;
using UnityEngine;

namespace LanraRen.BloodlessGame.Shops
{
    

    public class ShopByInstanceInspectable : MonoInspectableBase
    {
        /// <summary>
        /// Read at inspection time, so it can be swapped between inspections.
        /// </summary>
        public ShopInstance Shop { get; set; }

        private Action callback;

        public void Fire()
        {
            Inspect(() => { });
        }

        protected override void OnInspect(Action finished)
        {
            callback = finished;
            
            var popup = MonoSingleton<PopupManager>.Instance.SpawnPopup<ShopPopup>();
            popup.Setup(Shop);
            popup.Closed += OnPopupClosed;
        }

        private void OnPopupClosed()
        {
            var callback = this.callback;
            this.callback = null;
            callback?.Invoke();
        }
    }
}
