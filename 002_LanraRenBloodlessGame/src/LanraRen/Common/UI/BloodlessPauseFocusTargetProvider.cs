/*
 * Chooses the object to focus on the pause screen. It returns the assist button while the assist
 * quest is active on its "pause_popup" step. Otherwise it returns the roguelike tutorial button
 * while that quest step is active, and null when neither applies.
 */
using LanraRen.Basics;
using LanraRen.BloodlessGame;
using LanraRen.Common.Quests;
using UnityEngine;

namespace LanraRen.Common.UI {
	public class BloodlessPauseFocusTargetProvider:MonoBehaviour,IFocusTargetProvider {
		public QuestAsset assistQuest;
		public GameObject assistButton;
		public QuestStepNode rogueStepNode;
		public GameObject rogueTutorialButton;
		
		public GameObject GetFocusSelection() {
			var runner=MonoSingleton<BloodlessGameStateManager>.Instance.QuestRunner;
			
			var pauseQuestNode = assistQuest.GetNode("pause_popup");
			if (runner.IsQuestActive(assistQuest) && runner.IsQuestStepActive(pauseQuestNode)) {
				return assistButton;
			}	
			if (runner.IsQuestStepActive(rogueStepNode)) {
				return rogueTutorialButton;
			}
			
			return null;
		}
	}
}
