/*
 * Scene pickup that, once fired, hides its sprite and runs an item notification. When the
 * notification calls back, the pickup marks itself collected, raises onPickup, grants one of the
 * item and destroys its object. Mode decides what fires it: player touch, a public Fire call, a
 * sibling ItemPickup, or the parent Encounter's ending animation. Unique pickups keep a collected
 * flag on the blackboard under their GUID, and disableIfOwned pickups deactivate when the item is
 * already owned.
 */
using System;


using System.Linq;

using FMODUnity;

using JammerTools.Common;

using LanraRen.Basics;

using LanraRen.Blackboards;

using LanraRen.BloodlessGame.Encounters;

using LanraRen.BloodlessGame.Notifications;

using LanraRen.Common.Debugging;

using LanraRen.Common.Ids;

using LanraRen.Common.Interactables;

using LanraRen.Common.ItemSystem;

using LanraRen.Common.Utils;

using LanraRen.GameStructure;

using UnityEngine;

using UnityEngine.Events;

using Random = UnityEngine.Random;



namespace LanraRen.BloodlessGame.PlayerItems

{
    public class ItemPickup : ObjectTrigger<PlayerCharacter>, ITriggerProvider

    {

        public Mode mode;



        public UnityEvent onPickupStart;

        public UnityEvent onPickup;



        public InventoryItemBase inventoryItem;

        public bool disableIfOwned;



        /// <summary>
        /// When true, collection is stored on the blackboard in the current scope under the
        /// GuidObject id, and InitializeState deactivates the object once that flag is set.
        /// </summary>
        public bool unique;

        [Serializable] public struct State { public bool collected; }



        private SpriteRenderer spriteRenderer;

        private GuidObject guidObject;

        private BlackboardManager blackboardManager;



        private State state;

        /// <summary>
        /// Set by Hide, so touch contacts after the first are ignored.
        /// </summary>
        private bool hidden;



        private void Awake()

        {

            spriteRenderer = GetComponentInChildren<SpriteRenderer>();

            if (mode == Mode.OtherItemPickup)

            {

                // Chains this pickup to the first sibling ItemPickup with a different mode; First
                // throws if there is none.
                GetComponents<ItemPickup>().Where(i => i.mode != Mode.OtherItemPickup).First().onPickup.AddListener(Fire);

            }

            if (mode == Mode.Encounter)

            {

                GetComponentInParent<Encounter>().EndingAnimationFinished += _ => Fire();

            }

        }



        private void Start()

        {

            InitializeState();

            // Only modes other than OtherItemPickup deactivate the object here.
            if (CheckDisable() && mode != Mode.OtherItemPickup)

            {

                gameObject.SetActive(false);

            }

            SetupVisuals();

        }



        private void InitializeState()

        {

            if (unique)

            {

                guidObject = GetComponent<GuidObject>();

                TalsaVikDebugging.Assert(guidObject != null, "Unique Item Pickups Require a GUIDObject component", gameObject);



                blackboardManager = MonoSingleton<BlackboardManager>.Instance;



                TalsaVikDebugging.DoIDAssert(guidObject.objID, this);



                // Reads the saved state, creating a default entry with collected false when none
                // exists yet.
                state = blackboardManager.GetValueOrCreateDefault<State>(guidObject.objID, BlackboardScope.Current);

                if (state.collected)

                {

                    gameObject.SetActive(false);

                }

            }

            else

            {

                state = default;

            }

        }



        private void SetupVisuals()

        {

            // Only touch pickups take their sprite from the item.
            if (mode != Mode.Touch) return;



            spriteRenderer.sprite = inventoryItem.sprite;

        }



        private bool CheckDisable() => disableIfOwned && BloodlessUtils.GetInventory(inventoryItem).HasItem(inventoryItem);



        /// <summary>
        /// Fires for the player found in the current scene, which is how Manual, chained and
        /// Encounter pickups run.
        /// </summary>
        public void Fire() => FireFor(MonoScene.Current.GetSceneComponent<PlayerCharacter>());



        protected override void OnTriggered(PlayerCharacter player)

        {

            if (hidden) return;



            if (mode == Mode.Touch)

            {
                FireFor(player);
            }

        }



        private void FireFor(PlayerCharacter player)

        {

            this.Hide();



            this.onPickupStart?.Invoke();



            // The remaining steps wait for the notification's callback; hidden is already set, so
            // touch contact cannot start the pickup again meanwhile.
            MonoSingleton<NotificationManager>.Instance.RunItemNotification(inventoryItem, () =>

            {

                // OnPickedUp runs first; Unity defers its Destroy to the end of the frame, so the
                // Pickup call still runs.
                OnPickedUp();
                BloodlessUtils.Pickup(inventoryItem, 1);
            });

        }



        private void Hide()

        {

            hidden = true;

            spriteRenderer.enabled = false;

        }



        public void SetItem(InventoryItemBase item)

        {

            this.inventoryItem = item;

            this.spriteRenderer.sprite = item.sprite;

        }



        private void OnPickedUp()

        {

            // Set for every pickup, but written to the blackboard only for unique ones.
            state.collected = true;

            if (unique)

            {

                blackboardManager.SetValue(guidObject.objID, state, BlackboardScope.Current);

            }

            this.onPickup?.Invoke();



            if (mode != Mode.OtherItemPickup)

            {

                Destroy(gameObject);

            }
        }



        /// <summary>
        /// ITriggerProvider exposes onPickupStart, which fires as soon as the pickup begins, before
        /// the notification.
        /// </summary>
        public UnityEvent Trigger => onPickupStart;



        /// <summary>
        /// Touch fires on player contact, Manual only through Fire, OtherItemPickup when a sibling
        /// pickup completes, and Encounter when the parent Encounter's ending animation finishes.
        /// </summary>
        public enum Mode { Touch, Manual, OtherItemPickup, Encounter}

    }

}
