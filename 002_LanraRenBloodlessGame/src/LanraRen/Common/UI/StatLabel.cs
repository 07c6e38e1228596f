/*
 * Shows one stat as text through format; for example "{0}" turns a value of 12 into "12". Start
 * finds a StatsHolder (by default in the parents, for PlayerStatLabel on the scene player's body)
 * and looks up statId. It writes the text once and, with autoRefresh, rewrites it on every
 * Refreshed event until destroyed.
 */
using LanraRen.Basics;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using TMPro;
using UnityEngine;

namespace LanraRen.Common.UI {
	public class PlayerStatLabel : StatLabel {
		protected override StatsHolder FindStatsHolder() {
			var player =MonoScene.Current.GetSceneComponent<LanraRen.BloodlessGame.PlayerCharacter>();
			return player.body.stats;
		}
	}
	public class StatLabel:MonoBehaviour {
		public string statId;
		public string format = "{0}";
		public TextMeshProUGUI text;
		public bool autoRefresh = true;
		
		StatsHolder holder;
		IStat stat;
		void Start() {
			holder = FindStatsHolder();
			stat = holder.GetStat(statId);
			if (autoRefresh) {
				stat.Refreshed += Refresh;
			}
			Refresh();
		}
		
		void OnDestroy()
		{
			if (autoRefresh) {
				stat.Refreshed -= Refresh;
			}
		}

		void Refresh() {
			text.text = string.Format(format,stat.Value);
		}
		protected virtual StatsHolder FindStatsHolder() {
			return GetComponentInParent<StatsHolder>();
		}
	}
}
