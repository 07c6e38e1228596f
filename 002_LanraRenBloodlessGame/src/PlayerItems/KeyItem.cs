/*
 * Inventory item asset for key items and idols. Its InventoryCode picks the inventory id, its
 * notification flag and sprite pick the collect mode, and an optional FlagVariable is raised on
 * acquisition and lowered on cleanup.
 */
using LanraRen.Blackboards;

using LanraRen.Common.ItemSystem;

using UnityEngine;

using UnityEngine.Serialization;



namespace LanraRen.BloodlessGame.PlayerItems

{

    [CreateAssetMenu (menuName = "Bloodless/Items/Key")]

    public class KeyItem : InventoryItemBase

    {

        public string dialogueId;

        public bool unique = true;

        public bool showNotification;

        public Color spriteColor = Color.white;



        public FlagVariable ownedFlag;



        public InventoryCode inventory;



        /// <summary>
        /// Items without a sprite are left out of the indicator.
        /// </summary>
        public bool ShowInIndicator => sprite != null;



        public override CollectMode collectMode

        {

            get

            {

                // Checked in order: the notification flag wins, then a sprite, and otherwise
                // NoSprite.
                if (showNotification) return CollectMode.Default;

                if (sprite != null) return CollectMode.JustSprite;

                return CollectMode.NoSprite;

            }

        }



        public override string InventoryID

        {

            get

            {

                string myID;

                switch (this.inventory)

                {

                    case InventoryCode.KeyItem:

                        myID = "keys";

                        break;

                    case InventoryCode.Idol:

                        myID = "idols";

                        break;

                    default:

                        // Only KeyItem and Idol map to an inventory id; any other enum value
                        // throws.
                        throw new System.ArgumentOutOfRangeException();

                }

                return myID;

            }

        }



        public override void OnAcquired(int amount)

        {

            // The amount is ignored; any acquisition raises the flag.
            if (ownedFlag != null)

                ownedFlag.Raise();

        }



        public override void OnCleanup(int amount)

        {

            if (ownedFlag != null)

                ownedFlag.Lower();

        }



        /// <summary>
        /// Keeps values serialized under the name notificationName loadable.
        /// </summary>
        [FormerlySerializedAs("notificationName")] public string oldNameField;



        public enum InventoryCode { KeyItem, Idol}

    }

}
