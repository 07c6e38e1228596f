/*
 * Arena list panel that caches the shared ArenaProgress on Awake, reports each selection to
 * listeners, and tells ArenaProgress when it is destroyed. Its focus target is the arena element
 * whose "asset" data matches the fight marked for retry.
 */
using LanraRen.Basics;
using LanraRen.Common.UI;

using System;
using System.Linq;

using UnityEngine;

namespace LanraRen.BloodlessGame.Arena
{
	public class ArenaPanel : MonoBehaviour, ISelectionProvider, ISelectionNotifiable, IFocusTargetProvider
	{
		public AvailableArenasGroup arenasGroup;
		private ArenaProgress arenaProgress;
		public IItemUIElement Selection
		{
			get; private set;
		}

		public event Action<IItemUIElement> SelectionChanged;

		private void Awake()
		{
			arenaProgress = MonoSingleton<BloodlessGameStateManager>.Instance.ArenaProgress;
		}
		private void OnDestroy()
		{
			if (arenaProgress != null)
			{
				arenaProgress.OnArenaPanelClosed();
			}
		}
		public void OnItemSelected(IItemUIElement uiEl)
		{
			Selection = uiEl;
			SelectionChanged?.Invoke(uiEl);
		}

		public GameObject GetFocusSelection()
		{
			// With no retry-marked fight there is no focus target. Null is also returned when no
			// element's asset matches.
			if (arenaProgress.RetryMarkedFight == null)
			{
				return null;
			}
			return arenasGroup.Elements.FirstOrDefault(IsSelectedArena)?.gameObject;
		}
		private bool IsSelectedArena(GenericItemElement genericItemElement)
		{
			return arenaProgress.RetryMarkedFight.Asset == genericItemElement.LocalizedItem.GetData("asset");
		}
	}
}
