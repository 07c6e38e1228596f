/*
 * Continuity action that looks up a dialogue character by id when fired. It rewrites the
 * character's talk, idle and walk animation names and voice event, then can override its displayed
 * name and reset it to idle.
 */
using FMODUnity;
using LanraRen.Basics;
using LanraRen.Common.Dialogue;
using Yarn.Unity;

namespace LanraRen.BloodlessGame
{
	public class CharacterPresetSwitchAction : ContinuityActionNode
	{
		public string characterId;
		public bool dontOverrideToEmpty;
		public bool resetToIdle;
		
		public string talkAnimation = "talk";
		public string idleAnimation = "idle";
		public string walkAnimation = "walk";
		
		[EventRef]
		public string talkEventId;
		
		public bool overrideName;
		public string name;
		
		protected override void Fire()
		{
			DialogueCharacter character = DialogueManager.Instance.GetCharacter(characterId);
			// Each null or empty field keeps the character's current value, e.g. an empty
			// walkAnimation leaves the old walk name while talk still changes.
			if (dontOverrideToEmpty)
			{
				character.talkAnimation = string.IsNullOrEmpty(talkAnimation) ? character.talkAnimation : talkAnimation;
				character.idleAnimation = string.IsNullOrEmpty(idleAnimation) ? character.idleAnimation : idleAnimation;
				character.walkAnimation = string.IsNullOrEmpty(walkAnimation) ? character.walkAnimation : walkAnimation;
				character.voiceEventId = string.IsNullOrEmpty(talkEventId) ? character.voiceEventId : talkEventId;
			}
			else
			{
				// Values are copied as they are, so an empty field sets the character's value to
				// empty.
				character.talkAnimation = talkAnimation;
				character.idleAnimation = idleAnimation;
				character.walkAnimation = walkAnimation;
				character.voiceEventId = talkEventId;
			}

			if (overrideName)
			{
				character.SetNameOverride(name);
			}

			if (resetToIdle)
			{
				character.ResetToIdle();
			}
		}
	}
}
