/*
 * Exercises the shared UI pieces through small scene builders: popups that fade in, answer through
 * a callback and destroy themselves, focus targets that stack and restore the last selection, and
 * tab panels driven by next and previous input actions. Each builder keeps its root inactive until
 * its fields are set, and the tests then advance time or press actions and read the visible state.
 */
using System.Linq;
using LanraRen.Blackboards;
using LanraRen.Common.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

namespace LanraRen.Tests.Common
{
    public class UiTests : EngineTest
    {
        static EventSystem Events() => new GameObject("EventSystem").AddComponent<EventSystem>();

        /// <summary>
        /// Builds a panel with the given number of Button children and a FocusTarget whose
        /// CanvasGroup toggles interactivity. Activating only at the end means the components first
        /// enable with the buttons and the group already in place.
        /// </summary>
        static FocusTarget Panel(string name, int buttons)
        {
            var panel = new GameObject(name);
            panel.SetActive(false);
            for (var i = 0; i < buttons; i++)
            {
                var button = new GameObject(name + " " + i);
                button.transform.SetParent(panel.transform);
                button.AddComponent<Button>();
            }
            var target = panel.AddComponent<FocusTarget>();
            target.interactiveToggleCanvasGroup = panel.AddComponent<CanvasGroup>();
            panel.SetActive(true);
            return target;
        }

        static InputActionReference Action(string name)
        {
            // The action is enabled here so the tests can press it without further setup.
            var action = new InputAction(name, InputActionType.Button);
            action.Enable();
            return InputActionReference.Create(action);
        }

        static (TabPanel panel, GameObject[] contents) Tabs(params TabPanel.Tab[] tabs)
        {
            var go = new GameObject("Tabs");
            var panel = go.AddComponent<TabPanel>();
            panel.tabElPrefab = new GameObject("Tab Element").AddComponent<TabElement>();
            panel.tabElsRoot = go.transform;
            panel.inputNext = Action("Next");
            panel.inputPrev = Action("Prev");
            // Every tab gets its own content object before Setup, and the contents array keeps tab
            // order so Shown can be compared with expected visibility.
            foreach (var (tab, i) in tabs.Select((t, i) => (t, i)))
                tab.content = new GameObject("Content " + i).AddComponent<RectTransform>();
            var contents = tabs.Select(t => t.content.gameObject).ToArray();
            panel.Setup(tabs);
            return (panel, contents);
        }

        static bool[] Shown(GameObject[] contents) => contents.Select(c => c.activeSelf).ToArray();

        [Fact]
        public void C11_ConfirmationPopupAnswers_FocusRestoresSelection_TabsSwitch()
        {
            bool? answer = null;
            var popup = Popup.Spawn<GenericConfirmationPopup>();
            popup.Setup("Quit?", "Progress since the last shrine is lost.", result => answer = result);
            Assert.Equal("Quit?", popup.title.text);
            Assert.Same(GlobalCanvasManager.Instance.GetById("popups").transform, popup.transform.parent);
            // Right after spawning, the popup is transparent; one engine step later it is fully
            // shown.
            Assert.Equal(0f, popup.GetComponent<CanvasGroup>().alpha);
            Engine.Step();
            Assert.Equal(1f, popup.GetComponent<CanvasGroup>().alpha);
            popup.confirmInput.action.Enable();
            popup.confirmInput.action.Press();
            Assert.True(answer);
            Engine.Step();
            // Unity's overloaded == reports a destroyed object as null, so this checks that the
            // popup removed itself after answering yes.
            Assert.True(popup == null && answer == true);

            popup = Popup.Spawn<GenericConfirmationPopup>();
            popup.Setup("Quit?", "", result => answer = result);
            // Closing without confirming answers false.
            popup.Close();
            Engine.Step();
            Assert.False(answer);

            var events = Events();
            var menu = Panel("Menu", 2);
            Run(0.05f);
            // A newly focused panel selects its first button.
            Assert.Equal("Menu 0", events.currentSelectedGameObject.name);
            events.SetSelectedGameObject(menu.transform.GetChild(1).gameObject);
            var sub = Panel("Sub", 1);
            Run(0.05f);
            Assert.Equal(("Sub 0", false), (events.currentSelectedGameObject.name, menu.IsFocused));
            sub.gameObject.SetActive(false);
            Run(0.05f);
            // Deactivating the top panel hands focus back to the menu and restores the button
            // selected before, not the first one.
            Assert.Equal(("Menu 1", true), (events.currentSelectedGameObject.name, menu.IsFocused));

            var (tabs, contents) = Tabs(new TabPanel.Tab(), new TabPanel.Tab(), new TabPanel.Tab());
            Assert.Equal(new[] { true, false, false }, Shown(contents));
            tabs.inputNext.action.Press();
            Assert.Equal(new[] { false, true, false }, Shown(contents));
        }

        [Fact]
        public void FocusStackTogglesInteractivityAndTheFlag_PoppingBelowTheTopKeepsFocus()
        {
            Events();
            var hasFocus = Resources.Load<FlagVariable>("Variables/UI/HasFocusTarget");
            var menu = Panel("Menu", 1);
            var sub = Panel("Sub", 1);
            Engine.Step();
            // After one step only the newest panel is focused. The menu's group is not
            // interactable, and the shared HasFocusTarget flag is up.
            Assert.Equal((false, true, true), (menu.interactiveToggleCanvasGroup.interactable, sub.IsFocused, hasFocus.IsUp));

            menu.gameObject.SetActive(false);
            Assert.True(sub.IsFocused);
            menu.gameObject.SetActive(true);
            // Reactivating the menu puts it on top again, taking focus from Sub until Sub asks for
            // it back.
            Assert.Equal((true, false), (menu.IsFocused, sub.IsFocused));
            sub.RequestFocus();
            Assert.True(sub.IsFocused);

            sub.gameObject.SetActive(false);
            menu.gameObject.SetActive(false);
            Assert.Null(FocusManager.Instance.CurrentTarget);
            Assert.False(hasFocus.IsUp);
        }

        [Fact]
        public void TabsWrapBothWays_SkipTabsWhoseRequirementIsDown_StartOnTheFlaggedTab()
        {
            var (locked, open) = (ScriptableObject.CreateInstance<FlagVariable>(), ScriptableObject.CreateInstance<FlagVariable>());
            // JsonUtility writes each flag's serialized _id. Only the second flag is raised, so
            // the locked tab's requirement stays down.
            JsonUtility.FromJsonOverwrite("{\"_id\":\"map-unlocked\"}", locked);
            JsonUtility.FromJsonOverwrite("{\"_id\":\"open-in-items\"}", open);
            open.Raise();
            var (tabs, contents) = Tabs(new TabPanel.Tab(), new TabPanel.Tab { requirement = locked }, new TabPanel.Tab { openInTabFlag = open });
            var changes = 0;
            tabs.tabChangedEvent.AddListener(() => changes++);

            // The panel opens on the tab whose openInTabFlag is up. Next wraps from the last tab
            // to the first, and previous wraps back past tab 1, whose requirement is down.
            Assert.Equal(new[] { false, false, true }, Shown(contents));
            tabs.inputNext.action.Press();
            Assert.Equal(new[] { true, false, false }, Shown(contents));
            tabs.inputPrev.action.Press();
            Assert.Equal(new[] { false, false, true }, Shown(contents));
            Assert.Equal(2, changes);

            var (single, _) = Tabs(new TabPanel.Tab());
            single.tabChangedEvent.AddListener(() => changes++);
            single.inputNext.action.Press();
            // With a single tab, pressing next fires no tabChangedEvent, so the count stays at 2.
            Assert.Equal(2, changes);
        }
    }
}
