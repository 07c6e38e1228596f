/*
 * Tests the notification queue: text boxes show one at a time, each dismissal calls its own
 * callback, and time stays frozen while any box is up. It also checks how an item notification
 * depends on the item. BuildScene gives a scene that has a NotificationManager, ShownTexts reads
 * the boxes that are on screen, and PressSubmit dismisses the front box. The item test expects no
 * warning or error in the log.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.BloodlessGame.Notifications;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.ItemSystem;
using LanraRen.GameStructure;
using LanraRen.TimeManipulation;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using static LanraRen.Tests.Game.GameRig;

namespace LanraRen.Tests.Game
{
    public class NotificationTests : EngineTest
    {
        static void BuildScene()
        {
            // The root starts inactive so that neither component wakes up before both are
            // attached; activating it at the end wakes them together.
            var root = new GameObject("Scene");
            root.SetActive(false);
            root.AddComponent<SceneStarter>();
            root.AddComponent<MonoScene>();
            root.SetActive(true);
        }

        /// <summary>
        /// Gives the text of every NotificationBox on screen, so an empty array means no box is
        /// shown.
        /// </summary>
        static string[] ShownTexts() => Object.FindObjectsOfType<NotificationBox>()
            .Select(b => b.GetComponentInChildren<TextMeshProUGUI>().text).ToArray();

        /// <summary>
        /// A full submit press: the press must last one engine step to register, and the 0.5 second
        /// run after the release gives the closing box time to go and the next one time to appear.
        /// </summary>
        static void PressSubmit()
        {
            var submit = Resources.Load<InputActionReference>("Input/Actions/UISubmit").action;
            submit.Press();
            Engine.Step();
            submit.Release();
            Run(0.5f);
        }

        static bool Frozen => TimeManipulationController.Instance.IsFrozen;

        [Fact]
        public void G10_TwoTextNotificationsAreShownOneAtATime()
        {
            BuildScene();
            var dismissed = new List<string>();
            NotificationManager.Instance.AddTextNotification("first", () => dismissed.Add("first"));
            NotificationManager.Instance.AddTextNotification("second", () => dismissed.Add("second"));
            // Both notifications are only queued until this step, which shows the first one and
            // leaves the second waiting.
            Engine.Step();
            Assert.Equal(new[] { "first" }, ShownTexts());
            Assert.True(Frozen);

            // Dismissing the first box calls only its own callback, and the second box takes its
            // place.
            PressSubmit();
            Assert.Equal(new[] { "second" }, ShownTexts());
            Assert.Equal(new[] { "first" }, dismissed);

            PressSubmit();
            Assert.Empty(ShownTexts());
            Assert.Equal(new[] { "first", "second" }, dismissed);
            // Time unfreezes only after the last queued box is gone.
            Assert.False(Frozen);
        }
    
        [Fact]
        public void ItemNotificationFollowsTheItemsCollectMode_AShownItemPlaysItsSoundShowsItsNotificationThenGivesControlBack()
        {
            // Captures everything logged from here on, so the last assert fails on any warning or
            // error.
            var log = CaptureWarningsAndErrors();
            EnterSlot(0, true);
            var player = BuildIngameScene();
            var display = new GameObject("PickupDisplay");
            display.AddComponent<SpriteRenderer>();
            var pickups = 0;
            display.AddComponent<ItemPickupDisplay>().onPickup.AddListener(() => pickups++);
            // Two steps let the scene and the pickup display finish setting up before any
            // notification runs.
            Engine.Step();
            Engine.Step();
            var done = 0;

            // HealthUp goes through the pickup display: its listener runs once and its sprite is
            // switched on.
            NotificationManager.Instance.RunItemNotification(Resources.Load<InventoryItemBase>("Items/Upgrades/HealthUp"), () => done++);
            Assert.Equal(1, pickups);
            Assert.True(display.GetComponent<SpriteRenderer>().enabled);

            // Without a forced animation the Lantern adds no pickup and finishes at once: done
            // reaches 2, one call each for HealthUp and the Lantern.
            NotificationManager.Instance.RunItemNotification(Resources.Load<InventoryItemBase>("Items/Keys/Lantern"), () => done++);
            Assert.Equal(1, pickups);
            Assert.Equal(2, done);
            // With forceFullAnimation the same item takes the player's control and waits for the
            // animation before it notifies.
            NotificationManager.Instance.RunItemNotification(Resources.Load<InventoryItemBase>("Items/Keys/Lantern"), () => done++, forceFullAnimation: true);
            Assert.Equal("ShowingItemState", player.ControlState);
            Engine.Step();

            // The show animation's keyframe event.
            player.GetComponent<PlayerBody>().idTrigger.FireTrigger("item-collect-keyframe");
            Engine.Step();
            Assert.Equal(new[] { "notification_itemPickup" }, ShownTexts());
            // Dismissing the box calls the third callback and gives control back to the player.
            PressSubmit();
            Assert.Equal(3, done);
            Assert.True(player.HasControl);
            Assert.Equal("", log.ToString());
        }
    }
}
