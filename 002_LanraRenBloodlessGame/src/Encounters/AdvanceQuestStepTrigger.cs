/*
 * When triggered, finds the quest step node whose Id equals stepID and fires its advance trigger.
 * It also supplies the quest's step ids through IIdSetSource for the FromIdSet field.
 */
using JammerTools.Common;
using LanraRen.Common.Quests;
using LanraRen.Common.Xnode;

namespace LanraRen.BloodlessGame.Encounters
{
	public class AdvanceQuestStepTrigger : MonoTrigger, IIdSetSource
	{
		public QuestAsset quest;
		
		[FromIdSet]
		public string stepID;

		protected override void OnTriggered()
		{
			var node = quest.FindNode<QuestStepNode>(n => n.Id == stepID);
			node.FireAdvanceTrigger();
		}

		private string[] _idsCache = new string[0];
		
		void OnValidate()
		{
			_idsCache = new string[0];
		}

		string[] IIdSetSource.GetIds()
		{
			if (quest == null)
			{
				return _idsCache;
			}

			// An empty cache means not yet filled. OnValidate empties it so that inspector edits
			// are picked up on the next call.
			if (_idsCache.Length == 0)
			{
				_idsCache = quest.FindStepIds();
			}

			return _idsCache;
		}
	}

}
