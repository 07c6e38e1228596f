/*
 * Applies a set of buffs to BuffHolders inside the area and withdraws them on exit, optionally
 * only for a given tag. Removal goes by stack count, so a holder in two overlapping areas with the
 * same asset keeps the buff until it leaves both.
 */
using LanraRen.Common.Interactables;
using UnityEngine;

namespace LanraRen.Common.Utils {
    public class DebuffArea : ObjectCheck<BuffHolder> {

        public bool requireTag;
        public string requiredTag;
        
        public BuffAsset[] assets;

        public override void OnAwake() { }

        void Start()
        {

        }

        protected override void OnTriggered(BuffHolder holder) {
            // Enter and exit are both ignored while disabled. A buff added earlier therefore stays
            // after an exit seen while disabled, until its timer runs out.
            if (!enabled) {
                return;
            }
            if (CheckTag(holder)) {
                foreach (var asset in assets) {
                    holder.AddBuff(asset);
                }
            }
        }

        protected override void OnExit(BuffHolder holder) {
            if (!enabled) {
                return;
            }
            if (CheckTag(holder)) {
                foreach (var asset in assets) {
                    holder.RemoveBuff(asset, true);
                }
            }
        }
        
        bool CheckTag(BuffHolder holder) {
            if (!requireTag) {
                return true;
            }

            return holder.gameObject.CompareTag(requiredTag);
        }
        
        
        
    }
}
