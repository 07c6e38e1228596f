using System.Collections.Generic;
using System.Linq;
using LanraRen.BloodlessGame.Notifications;
using LanraRen.GameStructure;
using LanraRen.TimeManipulation;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace LanraRen.Tests.Game
{
    public class NotificationTests : EngineTest
    {
        static void BuildScene()
        {
            var root = new GameObject("Scene");
            root.SetActive(false);
            root.AddComponent<SceneStarter>();
            root.AddComponent<MonoScene>();
            root.SetActive(true);
        }

        static string[] ShownTexts() => Object.FindObjectsOfType<NotificationBox>()
            .Select(b => b.GetComponentInChildren<TextMeshProUGUI>().text).ToArray();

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
            Engine.Step();
            Assert.Equal(new[] { "first" }, ShownTexts());
            Assert.True(Frozen);

            PressSubmit();
            Assert.Equal(new[] { "second" }, ShownTexts());
            Assert.Equal(new[] { "first" }, dismissed);

            PressSubmit();
            Assert.Empty(ShownTexts());
            Assert.Equal(new[] { "first", "second" }, dismissed);
            Assert.False(Frozen);
        }
    }
}
