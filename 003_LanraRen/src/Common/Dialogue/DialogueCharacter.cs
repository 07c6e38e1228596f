/*
 * Puts a dialogue character in the scene, handing movement and facing to the IDialogueMover on the
 * same object and playback to its IDialogueAnimator. An IsAnimating flag keeps the automatic talk
 * and idle loops from replacing a one-shot animation or walking. OnAwake caches those components
 * and a fallback name taken from Id, so every member that uses them needs OnAwake to have run
 * first. A busy flag toggles the listed behaviours and raises IsBusyChanged. The shown name comes
 * from a localized string table with fallbacks.
 */
using System;
using System.Linq;
using Febucci.UI;
using FMODUnity;
using LanraRen.Basics.Utils;
using UnityEngine;
using UnityEngine.Localization.Settings;

namespace LanraRen.Common.Dialogue {
	[RequireComponent(typeof(IDialogueMover))]
	public class DialogueCharacter : DialogueObject, ISpeaker {
		private const string characterNamesTable = "CharacterNames";
		/// <summary>
		/// A single space, not an empty string, is what GetCharacterName returns for a hidden name.
		/// </summary>
		private const string HiddenName          = " ";

		[SerializeField]
		private Transform mouth;

		/// <summary>
		/// Indicates whether the characters name should be hidden from the textbox (it is still used for function references).
		/// </summary>
		public bool nameHidden;

		/// <summary>
		/// Set this to display a custom name instead of the character name.
		/// </summary>
		public string nameOverride;

		[EventRef]
		public string voiceEventId;

		public    IDialogueMover    mover           { get; private set; }
		public    ChatInspectable   ChatInspectCache { get; private set; }
		/// <summary>
		/// With no mouth assigned, the character's own transform stands in.
		/// </summary>
		public    Transform         Mouth           => mouth != null ? mouth : transform;
		public    bool              IsAnimating     { get; private set; }

		/// <summary>
		/// Called when the animation is finished (after calling Animate()).
		/// </summary>
		public event Action AnimationFinished;

		public Action<bool>   IsBusyChanged;

		public MonoBehaviour[] disableWhenBusy;

		public string DisplayName {
			get {
				return GetCharacterName();
			}
		}

		public string talkAnimation = "talk";
		public string idleAnimation = "idle";
		public string walkAnimation = "walk";

		private IDialogueAnimator         charAnimator;
		private TrackedVariable<bool>     isBusy;
		private string                    autoName;
		public  DialogueBoxPreset         boxPreset;

		public void WarpTo(Transform target) {
			WarpTo(target, false);
		}

		public void WarpTo(Transform target, bool applyZPosition) {
			mover.WarpTo(target.position, applyZPosition);
		}


		public void LookAt(DialogueObject dialogueObject, bool invert = false) {
			var toPosition = dialogueObject.transform.position - transform.position;
			mover.LookAtDirection(invert ? -toPosition : toPosition);
		}

		public void LookAtDirection(Vector3 direction, bool invert = false) {
			mover.LookAtDirection(invert ? -direction : direction);
		}

		public void MoveTo(DialogueObject target, Action onComplete, float? speed, bool flip, string animation = null) {
			mover.MoveTo(target.transform.position,  _ => onComplete?.Invoke() , speed, flip, animation);
		}

		/// <summary>
		/// IsAnimating is set before playing. The callback acts only for non-looped clips, so a
		/// looped clip keeps IsAnimating true until ResetToIdle. With stay, the last pose is kept
		/// and IsAnimating stays true. Otherwise the character returns to idle. AnimationFinished
		/// fires before onComplete.
		/// </summary>
		public void Animate(string id, bool looped = false, bool stay = false, Action onComplete = null) {
			IsAnimating = true;
			charAnimator.Play(id, looped, () => {
				if (!looped) {
					AnimationFinished?.Invoke();
					if (!stay) {
						IsAnimating = false;
						ResetToIdle();
					}
					onComplete?.Invoke();
				}
			});
		}

		public void Emote(string id) {
			Animate(id, false, false, null);
		}

		public void SetNameOverride(string name) {
			nameOverride = name;
			nameHidden = false;
		}

		public void SetNameHidden(bool hidden) {
			nameHidden = hidden;
		}

		protected override void OnAwake() {
			mover = GetComponent<IDialogueMover>();
			charAnimator = GetComponent<IDialogueAnimator>();
			ChatInspectCache = GetComponentInChildren<ChatInspectable>(true);

			isBusy = new TrackedVariable<bool>(false, OnBusyChanged);
			autoName = Id;
			// Keeps only the text after the last underscore, so "town_baker" becomes "baker" and
			// "a_b_c" becomes "c". An Id with no underscore is used whole.
			if (autoName.Contains('_')) {
				autoName = autoName.Substring(autoName.LastIndexOf('_') + 1);
			}
		}

		public void OnTalkingStart() {
			// Talking is skipped during a one-shot animation or while moving, so it never cuts off
			// those clips.
			if (!IsAnimating && !mover.IsMoving && !string.IsNullOrEmpty(talkAnimation)) {
				charAnimator.Play(talkAnimation, true, () => { });
			}
		}

		public void OnTalkingFinished() {
			if (!IsAnimating && !mover.IsMoving && !string.IsNullOrEmpty(talkAnimation) &&
				!string.IsNullOrEmpty(idleAnimation) && !string.IsNullOrEmpty(idleAnimation)) {
				charAnimator.Play(idleAnimation, true, () => { });
			}
		}

		public void ResetToIdle() {
			// With idleAnimation empty, IsAnimating is left unchanged.
			if (!string.IsNullOrEmpty(idleAnimation)) {
				IsAnimating = false;
				charAnimator.Play(idleAnimation, true, () => { });
			}
		}

		public void SetBusy(bool value) {
			isBusy.Value = value;
		}

		/// <summary>
		/// The first parameter is the previous value and is not used. Each listed behaviour is
		/// disabled while busy and enabled again when not.
		/// </summary>
		private void OnBusyChanged(bool a, bool newValue) {
			foreach (var mb in disableWhenBusy) {
				mb.enabled =  !newValue;
			}
			IsBusyChanged?.Invoke(newValue);
		}

		private string GetCharacterName() {
			if (nameHidden) {
				return HiddenName;
			}

			// The null-conditional chain gives null when the table or entry is missing. The lookup
			// order is the current locale, then ProjectLocale, then autoName.
			var names = LocalizationSettings.StringDatabase.GetTable(characterNamesTable)
				?.GetEntry(Id)
				?.GetLocalizedString();

			// if there is no name for the requested locale, search in the project locale
			if (string.IsNullOrEmpty(names)) {
				names = LocalizationSettings.StringDatabase.GetTable(characterNamesTable, LocalizationSettings.ProjectLocale)
					?.GetEntry(Id)
					?.GetLocalizedString();
				if (!string.IsNullOrEmpty(names)) {
					return names;
				}
				// last resort. generate the name from the character id
				return autoName;
			}
			return names;
		}
	}
}
