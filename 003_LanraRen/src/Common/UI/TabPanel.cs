/*
 * Builds a tab bar from Tab definitions: disabled tabs are filtered out, one TabElement is spawned
 * for each remaining tab, and only the active tab's content is shown. Setup can run again and
 * replaces the elements it spawned earlier. Tabs change through SetTab, ChangeTabBy or the
 * prev/next input actions, and input is ignored unless the panel counts as focused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using JammerTools.Common;
using LanraRen.Blackboards;
using LanraRen.Common.Rendering;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using TMPro;

namespace LanraRen.Common.UI
{
	public class TabPanel : MonoBehaviour, IFocusTarget
	{
		[Serializable]
		public class Tab
		{
			public RectTransform content;
			public string title;
			public LocalizedString localizedTitle;
			public Sprite icon;
			public bool disable;
			public bool invertRequirement;
			public FlagVariable requirement;
			public FlagVariable openInTabFlag;
			/// <summary>
			/// Evaluates as (no requirement, or flag up XOR invertRequirement) and not disable, so
			/// an inverted requirement enables the tab only while the flag is down; with no
			/// requirement, invertRequirement has no effect.
			/// </summary>
			public bool isEnabled => (requirement == null || requirement.IsUp ^ invertRequirement) && disable == false;
			public IFocusTarget FocusTarget { get; set; }
		}

		public UnityEvent tabChangedEvent;

		public TabElement tabElPrefab;
		public Transform tabElsRoot;
		public TextMeshProUGUI title;
		public GameObject[] tabSwitchIndicators;

		public int tabElsSkip = 2;
		public InputActionReference inputPrev;
		public InputActionReference inputNext;
		public bool requireChildrenFocusToChange;
		public bool toggleTabsActiveToInitialize = true;
		public bool useLocalizedTitles;
		public bool autoSetup;
		public Tab[] autoSetupTabs;

		public TabElement ActiveTabEl => tabEls[activeTabIndex];

		private int activeTabIndex;
		private Tab[] tabs;
		private List<TabElement> tabEls;

		/// <summary>
		/// False before Setup; true when any tab's focus target reports focus, or when no tab has a
		/// focus target at all, which includes an empty tab list.
		/// </summary>
		public bool IsFocused =>
			tabs != null &&
			(
				tabs.Any(t => t?.FocusTarget?.IsFocused ?? false) ||
				tabs.All(t => t.FocusTarget == null)
			);

		private void Start()
		{
			if (autoSetup)
				Setup(autoSetupTabs);
		}

		private void OnDestroy()
		{
			if (inputPrev != null)
			{
				inputPrev.action.performed -= OnMenuInput;
				inputPrev.action.Disable();
			}
			if (inputNext != null)
			{
				inputNext.action.performed -= OnMenuInput;
				inputNext.action.Disable();
			}
		}

		public void Setup(Tab[] tabs)
		{
			this.tabs = tabs;
			// Runs on the full list, disabled tabs included, before filtering.
			if (toggleTabsActiveToInitialize)
				ToggleTabs();

			this.tabs = this.tabs.Where(t => t.isEnabled).ToArray();
			InitalizeTabs();
			SpawnTabEls();
			UpdateTabSwitchIndicators();
			// Must follow filtering so the index points into the filtered array; with no flag
			// raised the previous activeTabIndex stays while it is still in range.
			CalculateStartingTab();
			RefreshContent();
			SetupInput();
		}

		private void InitalizeTabs()
		{
			foreach (var tab in tabs)
				tab.FocusTarget = tab.content.GetComponent<IFocusTarget>();
		}

		private void ToggleTabs()
		{
			foreach (var tab in tabs)
			{
				tab.content.gameObject.SetActive(true);
				tab.content.gameObject.SetActive(false); //Toggle once so OnEnable initializes everything
			}
		}

		private void SetupInput()
		{
			if (inputPrev != null)
			{
				inputPrev.action.Enable();
				// Removing the handler first keeps repeated Setup calls from subscribing it twice.
				inputPrev.action.performed -= OnMenuInput;
				inputPrev.action.performed += OnMenuInput;
			}
			if (inputNext != null)
			{
				inputNext.action.performed -= OnMenuInput;
				inputNext.action.performed += OnMenuInput;
				inputNext.action.Enable();
			}
		}

		private void CalculateStartingTab()
		{
			if (activeTabIndex >= tabs.Length)
				activeTabIndex = 0;
			for (int i = 0; i < tabs.Length; i++)
			{
				var tab = tabs[i];
				if (tab.openInTabFlag != null && tab.openInTabFlag.IsUp)
				{
					activeTabIndex = i;
					break;
				}
			}
		}

		public void SetTab(int index)
		{
			// Wraps around, so with 3 tabs -1 becomes 2 and 3 becomes 0. Works for indexes down to
			// -tabs.Length and needs at least one tab, since modulo by zero throws.
			activeTabIndex = (index + tabs.Length) % tabs.Length;
			RefreshContent();
			tabChangedEvent?.Invoke();
		}

		public void ChangeTabBy(int delta)
		{
			SetTab(activeTabIndex + delta);
		}

		private void UpdateTabSwitchIndicators()
		{
			// Indicators appear only when there are at least two tabs to switch between.
			var shouldBeActive = tabEls.Count >= 2;
			foreach (var tabSwitchIndicator in tabSwitchIndicators)
				tabSwitchIndicator.SetActive(shouldBeActive);
		}

		private void SpawnTabEls()
		{
			// Elements from an earlier Setup are destroyed so that tabEls stays parallel to the
			// filtered tabs, which RefreshContent relies on.
			if (tabEls != null)
				foreach (var oldTabEl in tabEls)
					Destroy(oldTabEl.gameObject);
			tabEls = new List<TabElement>();
			// Elements are placed after the first tabElsSkip children of tabElsRoot, so three tabs
			// with the default skip get sibling indexes 2, 3 and 4.
			var siblingIndex = tabElsSkip;
			foreach (var tab in tabs)
			{
				var tabEl = Instantiate(tabElPrefab, tabElsRoot);
				if (useLocalizedTitles)
					tabEl.Initialize(tab.localizedTitle, tab.icon);
				else
					tabEl.Initialize(tab.title, tab.icon);
				tabEl.transform.SetSiblingIndex(siblingIndex);
				tabEls.Add(tabEl);
				siblingIndex++;
			}

			 //*Grossness because otherwise, if used in vertical layout, tab 1 appears overlapping tab 2
			Wait.OneFrameThenDo(() =>
			{
				tabElsRoot.gameObject.SetActive(false);
				tabElsRoot.gameObject.SetActive(true);
			});
		}

		private void RefreshContent()
		{
			// The title text updates only while the title object is active and enabled.
			if (title != null && title.isActiveAndEnabled)
				title.text = useLocalizedTitles ? tabs[activeTabIndex].localizedTitle.GetLocalizedString() : tabs[activeTabIndex].title;

			for (int i = 0; i < tabs.Length; i++)
				tabs[i].content.gameObject.SetActive(activeTabIndex == i);

			for (int i = 0; i < tabs.Length; i++)
				tabEls[i].SetSelected(activeTabIndex == i);
		}

		private void OnMenuInput(InputAction.CallbackContext obj)
		{
			if (!IsFocused)
				return;

			if (!enabled)
				return;

			if (tabs.Length <= 1)
				return;

			if (inputPrev != null && obj.action == inputPrev.action)
				ChangeTabBy(-1);
			else if (inputNext != null && obj.action == inputNext.action)
				ChangeTabBy(1);
		}
	}
}
