/*
 * Grants a reward once its Encounter's ending animation finishes. It fires each configured item
 * drop at a position chosen by dropMode, then shows a notification for the single item, which is
 * picked up through the notification's callback. Repeat fights give nothing unless
 * enabledOnRepeatFights is set.
 */
using FMODUnity;
using LanraRen.Basics;
using LanraRen.BloodlessGame.Effects;
using LanraRen.BloodlessGame.Notifications;
using LanraRen.Common.Debugging;
using LanraRen.Common.ItemSystem;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame.Encounters
{
    [RequireComponent(typeof(Encounter))]
    public class EncounterReward : MonoBehaviour
    {
        public bool enabledOnRepeatFights;
        public bool forceFullAnimation;
        public EncounterRewardDropMode dropMode;
        public Transform dropPosition;
        public bool useDropPositionOffset;
        public Vector3 dropPositionOffset;

        public InventoryItemBase item;
        public ItemDropTrigger[] itemDrops;
        private InventorySet inventorySet;

        private void Awake()
        {
            var encounter = GetComponent<Encounter>();
            // EndingAnimationFinished is raised only on a win with the player alive, so a failed
            // fight gives no reward.
            encounter.EndingAnimationFinished += OnFinished;
        }

        private void Start()
        {
            inventorySet = MonoSingleton<BloodlessGameStateManager>.Instance.InventorySet;

            // Warns when neither a single item nor any item drops are configured.
            if(!(item != null || (itemDrops != null && itemDrops.Length > 0)))
            {
                Debug.LogWarning("No Encounter Reward for Encounter", gameObject);
            }
        }

        void OnFinished(Encounter encounter)
        {
            if (encounter.IsRepeatFight && !enabledOnRepeatFights)
                return;
            // itemDrops is iterated without a null check, and the drop position is computed again
            // for each drop.
            foreach(var itemDrop in itemDrops)
            {
                itemDrop.DropPositionOverride = ChooseItemDropPosition(encounter);
                itemDrop.Fire();
            }
            if(item != null)
            {
                MonoSingleton<NotificationManager>.Instance.RunItemNotification(item, () => BloodlessUtils.Pickup(item, 1), forceFullAnimation);
            }
        }

        /// <summary>
        /// Starts from this object's position, which remains the fallback when the chosen source is
        /// missing. The offset is added in every mode. For example, SpecificPosition with no
        /// dropPosition and an offset of (0,1,0) gives transform.position plus one unit up.
        /// </summary>
        Vector3 ChooseItemDropPosition(Encounter encounter)
        {
            Vector3 position = transform.position;
            switch (dropMode)
            {
                case EncounterRewardDropMode.LastEnemyPosition:
                    // LastEnemyPos is the zero vector if OnEnemyDefeated was never called.
                    position = encounter.LastEnemyPos;
                    break;
                case EncounterRewardDropMode.PlayerPosition:
                    var player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();
                    if(player)
                    {
                        position = player.transform.position;
                    }
                    else
                    {
                        TalsaVikDebugging.LogError("Drop mode is PlayerPosition but player has not been found", this);
                    }
                    break;
                case EncounterRewardDropMode.SpecificPosition:
                    if (dropPosition)
                    {
                        position = dropPosition.position;
                    }
                    else
                    {
                        TalsaVikDebugging.LogError("Drop mode is SpecificPosition but dropPosition is not set", this);
                    }
                    break;
                default:
                    TalsaVikDebugging.LogError("Invalid drop mode for encounter", this);
                    break;                   
            }
            if(useDropPositionOffset)
            {
                position += dropPositionOffset;
            }
            return position;
        }
    }
}
