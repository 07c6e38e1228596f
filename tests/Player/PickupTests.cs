using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Effects;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.Common.Ids;
using LanraRen.Common.ItemSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace LanraRen.Tests.Player
{
    public class PickupTests : EngineTest
    {
        static InventoryItemBase Lantern => Resources.Load<InventoryItemBase>("Items/Keys/Lantern");

        /// <summary>A pickup as the scene file holds it: trigger collider, sprite child, save id.</summary>
        static ItemPickup PickupAt(Vector3 spot, InventoryItemBase item, bool unique = true, ItemPickup.Mode mode = ItemPickup.Mode.Touch, bool disableIfOwned = false)
        {
            // The object stays inactive until item, mode and save id are set, so the pickup's
            // start-up reads them.
            var go = new GameObject("Pickup");
            go.SetActive(false);
            go.transform.position = spot;
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            new GameObject("Sprite").AddComponent<SpriteRenderer>().transform.SetParent(go.transform, false);
            // The save id comes from the item id. A pickup rebuilt on respawn gets the same id, so
            // a unique pickup is recognised as already collected.
            go.AddComponent<GuidObject>().objID = "pickup-" + item.Id;
            var pickup = go.AddComponent<ItemPickup>();
            (pickup.inventoryItem, pickup.unique, pickup.mode, pickup.disableIfOwned) = (item, unique, mode, disableIfOwned);
            go.SetActive(true);
            return pickup;
        }

        /// <summary>The gameplay scene with its HUD pickup display.</summary>
        static PlayerCharacter GameplayScene()
        {
            var player = PlayerRig.Scene();
            new GameObject("PickupDisplay").AddComponent<ItemPickupDisplay>();
            return player;
        }

        /// <summary>The player dies: the scene's respawn loads it again, rebuilt with the pickup at its spot.</summary>
        static ItemPickup Respawn(Vector3 spot, InventoryItemBase item, bool unique = true)
        {
            ItemPickup pickup = null;
            // Replacing the scene builder makes the reload rebuild the scene with a fresh pickup,
            // which this method captures.
            SceneManager.SceneBuilders[SceneManager.GetActiveScene().name] = _ => { GameplayScene(); pickup = PickupAt(spot, item, unique); };
            Object.FindObjectOfType<IngameScene>().RunRespawn();
            // Three seconds cover the respawn and the reload.
            Run(3f);
            return pickup;
        }

        [Fact]
        public void P11_UniqueKeyPickupAddsTheKeyOnceAndStaysCollectedAfterRespawn_DropTableIsOneToThree()
        {
            var player = GameplayScene();
            var pickup = PickupAt(new Vector3(3, 0, 0), Lantern);
            Engine.Step();
            Assert.False(Lantern.GetInventory().HasItem(Lantern));

            player.transform.position = pickup.transform.position;
            // A touch pickup needs two steps after the player reaches it before the item is
            // counted.
            Engine.Step();
            Engine.Step();

            Assert.Equal(1, Lantern.GetCount());
            // Unity's == reports the collected pickup as destroyed.
            Assert.True(pickup == null);

            var again = Respawn(Vector3.zero, Lantern);
            // The unique pickup comes back inactive, and the count stays at 1.
            Assert.False(again.gameObject.activeSelf);
            Assert.Equal(1, Lantern.GetCount());

            var table = Resources.Load<ItemDropTableAsset>("Items/DropTables/Upgrades");
            // With a fixed seed the draws repeat. Odds of 1 to 3 give about 1000 mana upgrades in
            // 4000 draws, checked within 900 to 1100.
            Random.InitState(7);
            var mana = 0;
            for (int i = 0; i < 4000; i++) if (table.GetDrop().Id == "upgrade-mana") mana++;
            Assert.InRange(mana, 900, 1100);
        }

        [Fact]
        public void PlainPickupReturnsAfterRespawn_OwnedItemHidesADisableIfOwnedPickup_ManualPickupIgnoresTouch()
        {
            var player = GameplayScene();
            var spot = player.transform.position;
            PickupAt(spot, Lantern, unique: false);
            Engine.Step();
            Engine.Step();
            Assert.Equal(1, Lantern.GetCount());

            var back = Respawn(spot + Vector3.right * 5, Lantern, unique: false);
            // A pickup that is not unique returns after respawn.
            Assert.True(back.gameObject.activeSelf);
            var owned = PickupAt(spot + Vector3.left * 5, Lantern, unique: false, disableIfOwned: true);
            Engine.Step();
            // disableIfOwned hides this pickup because the lantern is already in the inventory.
            Assert.False(owned.gameObject.activeSelf);

            var healthUp = Resources.Load<InventoryItemBase>("Items/Upgrades/HealthUp");
            var manual = PickupAt(spot, healthUp, unique: false, mode: ItemPickup.Mode.Manual);
            // A manual pickup ignores the touch. Only Fire adds the item.
            Engine.Step();
            Engine.Step();
            Assert.False(healthUp.GetInventory().HasItem(healthUp));
            manual.Fire();
            Assert.Equal(1, healthUp.GetCount());
        }
    }
}
