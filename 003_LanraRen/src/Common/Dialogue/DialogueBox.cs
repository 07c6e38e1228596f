/*
 * Drives a Yarn Spinner dialogue view as an animated speech box that follows the speaking
 * character's mouth. Each line goes from RunLine either through SwitchBoxToCharacter, which closes
 * the box, retargets it and reopens it with a show tween, or through RunResize, which measures the
 * new text and tweens the box to that size. Both paths then type the text with the active Febucci
 * typewriter. Typewriter events move a tracked State from Typing to Typed. Player advancement, an
 * auto-advance timer or a timeline prompt then calls FinishCurrentLine, which hands control back
 * through the stored line callback, and Mode decides whether input is handled as chat or as
 * timeline dialogue.
 */
using System;
using System.Linq;
using DG.Tweening;
using Febucci.UI;
using JammerTools.Commands;
using LanraRen.Basics;
using LanraRen.Basics.Utils;
using LanraRen.Common.UI;
using LanraRen.Common.Utils;
using LanraRen.TimeManipulation;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Yarn;
using Yarn.Unity;
using JammerTools.Common;
using Febucci.UI.Core;
using UnityEngine.Serialization;

namespace LanraRen.Common.Dialogue
{
    public class DialogueBox : DialogueViewBase
    {
        public event Action<State> StateChanged;
        public event Action ActiveCharacterChanged;

        public DialogueCharacter ActiveCharacter { get; private set; }
        
        public LanraRen.Common.Utils.UIFollowObject follow;
        public Image mask;
        public Image boxImg;

        public RectTransform characterLabelGroup;
        public TextMeshProUGUI characterLabel;

        public RectTransform rectTransf;
        public RectTransform innerBoxRect;
        public ContentSizeFitter sizeFitter;

        public VerticalLayoutGroup textLayoutGroup;
        public HorizontalLayoutGroup layoutGroup;
        /// <summary>
        /// Floor for the measured text width in both the resize and show tweens, so very short
        /// lines still get a box at least this wide.
        /// </summary>
        public float minTextWidth = 100;

        public RectTransform pin;

        public DialogueBoxPreset defaultPreset;

        [SerializeField] private float shrinkTime = 0.5f;
        [SerializeField] private float maskInTime = 0.5f;
        [SerializeField] private float scaleInTime = 0.5f;
        [SerializeField] private float scaleInWidth = 20;
        [SerializeField] private float scaleInHeight = 20;
        /// <summary>
        /// Size change, in layout units, that earns the full scaleInTime; smaller changes animate
        /// proportionally faster and larger ones are clamped to scaleInTime.
        /// </summary>
        [SerializeField] private float scaleInRefSize = 180;

        private TrackedVariable<TypewriterCore> typewriterVar;
        private TypewriterCore activeTypewriter => typewriterVar.Value;
        public TypewriterByCharacter charTypewriter;
        public TypewriterByWord wordTypewriter;
        [SerializeField]
        private DialogueRunner.StringUnityEvent onCommand;
        [SerializeField]
        private UnityEvent onShowDialogueBox;
        [SerializeField]
        private UnityEvent onStartedTyping;
        [SerializeField]
        private UnityEvent onFinishedTyping;
        [SerializeField]
        private UnityEvent onHideDialogueBox;
        [SerializeField]
        private UnityEvent onResizeStart;
        /// <summary>
        /// Assignments are reported through OnStateChanged to StateChanged listeners such as
        /// decorations.
        /// </summary>
        private TrackedVariable<State> state;
        /// <summary>
        /// Completion callback of the line in progress; FinishCurrentLine consumes it once.
        /// </summary>
        private Action callback;
        /// <summary>
        /// Assigned by Hide; SwitchBoxToCharacter waits on it when the box is already closed.
        /// </summary>
        private Tween openCloseTween;
        private Mode mode;
        private TimelineDialogue timelineDialogue;
        public bool timelineUsesPrompt;
        /// <summary>
        /// Seconds to stay in Typed before Update finishes the line on its own; null disables
        /// auto-advance.
        /// </summary>
        private float? autoTime;
        /// <summary>
        /// While set, chat advancement is ignored; cleared when the line finishes or the box hides.
        /// </summary>
        private bool inputLocked;
        /// <summary>
        /// Started when typing ends; Update compares it with autoTime.
        /// </summary>
        private Timer typedTime;
        private float defaultWidth;
        private const string minText = " ";
        private Action dismissalCallback;
        /// <summary>
        /// Character the box must be reopened for before the next line with text; RunLine consumes
        /// and clears it.
        /// </summary>
        private DialogueCharacter scheduledChar;
        private TrackedVariable<DialogueBoxPreset> dialogueBoxPreset;
        public DialogueBoxPreset ActivePreset { get; set; }

        private TextBoxFlipper flipper;
        
        public InputActionReference[] nextCommandInputs { get; set; }

        public void ScheduleCharacter(DialogueCharacter character)
        {
            scheduledChar = character;
        }

        public override void RunLine(LocalizedLine dialogueLine, Action onDialogueLineFinished)
        {
            // Stored first because every path below eventually reaches FinishCurrentLine, which
            // invokes it.
            callback = onDialogueLineFinished;

            // Only a non-empty name with no space and no '<' counts as a speaker; otherwise the
            // line's full text, name part included, is displayed.
            string lineChar = dialogueLine.CharacterName;
            bool hasChar = lineChar is {Length: > 0} && IsValidName(lineChar);
            string lineText = hasChar ? dialogueLine.TextWithoutCharacterName.Text : dialogueLine.Text.Text;
            bool hasText = lineText.Length > 0;

            // A named speaker is always scheduled; an unnamed line arriving while the box is
            // closed reopens it for the current speaker, unless a switch is already scheduled.
            if (hasChar)
                CheckCharacterScheduleTrigger(lineChar, hasText);
            else if (state.Value == State.Closed && scheduledChar == null)
                ScheduleCharacter(ActiveCharacter);

            // Because each validly named line schedules its speaker, every such line with text
            // closes and reopens the box; the text is set inside the close step so the show tween
            // measures the box around it, and typing starts once the box is open.
            if (scheduledChar != null && hasText)
            {
                SwitchBoxToCharacter(scheduledChar,
                    () => { RunLine(dialogueLine); },
                    () =>
                    {
                        activeTypewriter.ShowText(lineText);
                        activeTypewriter.TextAnimator.ScheduleMeshRefresh();
                    }
                );
                scheduledChar = null;
            }
            else
                RunResize(
                    () => {
                        activeTypewriter.ShowText(lineText);
                        activeTypewriter.TextAnimator.ScheduleMeshRefresh();
                    },
                    () => { RunLine(dialogueLine); }
                );
        }

        private bool IsValidName(string lineChar)
        {
            // For example "Guard" passes, while "Old Guard" or a name holding a rich-text tag
            // fails.
            return lineChar.Contains(' ') == false && lineChar.Contains('<') == false;
        }

        /// <summary>
        /// Looks up the character by id through DialogueManager and schedules it; with an empty id
        /// it reschedules the active character instead, but only when the box is closed, the line
        /// has text and nothing is scheduled yet.
        /// </summary>
        private void CheckCharacterScheduleTrigger(string lineChar, bool hasText)
        {
            bool hasCharacter = !string.IsNullOrEmpty(lineChar);
            bool hasScheduleCharFromOptions = hasText && state.Value == State.Closed;
            if (hasCharacter)
                ScheduleCharacter(GetCharacter(lineChar));
            else if (hasScheduleCharFromOptions && scheduledChar == null)
                ScheduleCharacter(ActiveCharacter);
        }

        private DialogueCharacter GetCharacter(string id)
        {
            return MonoSingleton<DialogueManager>.Instance.GetCharacter(id);
        }
        
        /// <summary>
        /// Runs after the box has switched or resized, repeating the name rule from the public
        /// RunLine to pick the same text.
        /// </summary>
        private void RunLine(LocalizedLine dialogueLine)
        {
            // A line with nothing after the speaker name is finished at once without typing, so
            // the runner moves on.
            if (string.IsNullOrEmpty(dialogueLine.TextWithoutCharacterName.Text))
            {
                FinishCurrentLine();
                return;
            }

            string lineChar = dialogueLine.CharacterName;
            string lineText = lineChar is {Length: > 0} && IsValidName(lineChar) ? dialogueLine.TextWithoutCharacterName.Text : dialogueLine.Text.Text;
            activeTypewriter.ShowText(lineText);
            ActiveCharacter?.OnTalkingStart();
            StartText(lineText);
        }

        /// <summary>
        /// The runner's dismissal callback is held until the active typewriter raises
        /// onTextDisappeared, which OnTextDisappeared forwards.
        /// </summary>
        public override void DismissLine(Action onDismissalComplete)
        {
            dismissalCallback = onDismissalComplete;

            activeTypewriter.StartDisappearingText();
        }

        /// <summary>
        /// The line still completes later through FinishCurrentLine and the callback stored by
        /// RunLine, not the one passed here.
        /// </summary>
        public override void InterruptLine(LocalizedLine dialogueLine, Action onDialogueLineFinished)
        {
            activeTypewriter.SkipTypewriter();
        }

        public override void UserRequestedViewAdvancement()
        {
            // Input is dropped entirely while the game is paused.
            if (MonoSingleton<PauseController>.Instance.IsPaused) return;
            switch (mode)
            {
                case Mode.Chat:
                    OnChatAdvance();
                    break;
                case Mode.Timeline:
                    OnTimelineAdvance();
                    break;
                case Mode.None:
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }

        private void StartText(string lineText)
        {
            // Setting Typing before typing starts lets OnChatAdvance treat the next press as an
            // interrupt.
            state.Value = State.Typing;
            UpdateCharLabel();
            onStartedTyping?.Invoke();
            activeTypewriter.StartShowingText(true);
        }

        /// <summary>
        /// Hooked to the active typewriter's onTextShowed in TypewriterChanged.
        /// </summary>
        private void OnFinishedTyping()
        {
            state.Value = State.Typed;
            ActiveCharacter?.OnTalkingFinished();
            // Restarted for each finished line; Update measures auto-advance against it.
            typedTime = Timer.CreateAndStart(false);
            onFinishedTyping?.Invoke();
            // A timeline line reports completion to its cutscene, together with whether the player
            // is expected to confirm.
            if (mode == Mode.Timeline)
                timelineDialogue?.OnTextFullyShown(timelineUsesPrompt);
        }

        private void OnTextDisappeared()
        {
            dismissalCallback?.Invoke();
        }

        public override void DialogueComplete()
        {
            // With Mode.None, later advancement requests do nothing until a mode is set again.
            mode = Mode.None;
            Hide();
        }

        public override void RunOptions(DialogueOption[] dialogueOptions, Action<int> onOptionSelected)
        {
            // Options are shown in a separately spawned popup rather than in this box; the chosen
            // index is forwarded to the runner.
            DialogueOptionsPopup popup = Popup.Spawn<DialogueOptionsPopup>(true);
            popup.RunOptions(dialogueOptions, result => { onOptionSelected?.Invoke(result); });
        }

        public void Hide(bool instant = false)
        {
            // Hiding a closed box starts nothing new; with instant set, it only jumps the stored
            // open or close tween to its end.
            if (state.Value == State.Closed)
            {
                if (openCloseTween != null && instant) openCloseTween.Complete();
                return;
            }

            // Closed is set before the tween is built, so listeners and SwitchBoxToCharacter see
            // the box as closed immediately.
            state.Value = State.Closed;
            autoTime = null;
            inputLocked = false;
            openCloseTween = BuildCloseSequence();
            if (instant) openCloseTween.Complete();
        }

        private void SwitchBoxToCharacter(DialogueCharacter target, Action onComplete, Action onClose = null)
        {
            DialogueCharacter prev = ActiveCharacter;
            ActiveCharacter = target;
            // Listeners are told only when the speaker actually differs.
            if (prev != ActiveCharacter) ActiveCharacterChanged?.Invoke();
            bool isNowClosed = state.Value == State.Closed;
            // If the box is already closed, the sequence only waits for the stored tween to stop
            // instead of closing again. A one-frame wait after the swap gives the new content a
            // frame before BuildShowTween measures it.
            Command.Sequence(
                isNowClosed //check to skip repeating hiding if last command for line was already hiding
                    ? Command.WaitCondition(() => openCloseTween == null || !openCloseTween.IsActive())
                    : Command.FromTweenFunction(BuildCloseSequence),
                Command.FromInstantAction(() =>
                {
                    // Runs while the box is shrunk, so the label, preset, follow target and new
                    // text (through onClose) change out of view.
                    HideCharLabel();
                    RefreshPreset();
                    follow.target = target.Mouth;
                    onClose?.Invoke();
                }),
                Command.FromActionWithCallback(Wait.OneFrameThenDo),
                Command.FromTweenFunction(BuildShowTween),
                Command.FromInstantAction(UpdateCharLabel)
            ).Run(onComplete);
        }

        private void RefreshPreset()
        {
            // Requires an active character; falls back to defaultPreset when that character has
            // none.
            dialogueBoxPreset.Value = ActiveCharacter.boxPreset == null ? defaultPreset : ActiveCharacter.boxPreset;
        }

        private void BoxPresetChanged(DialogueBoxPreset previousvalue, DialogueBoxPreset newvalue)
        {
            // Receives every preset assignment, including the first one from
            // InitializeTypewriters.
            boxImg.sprite = newvalue.boxSprite;
            pin.gameObject.SetActive(newvalue.showPin);

            flipper.UpdateCentered(newvalue.centerBox);
            textLayoutGroup.childAlignment = newvalue.textLayoutAlignment;
        }

        private void UpdateCharLabel()
        {
            // The label group is shown only for an active character with a non-blank display name;
            // the text is set either way.
            characterLabelGroup.gameObject.SetActive(ActiveCharacter != null && !string.IsNullOrWhiteSpace(ActiveCharacter.DisplayName));
            characterLabel.text = ActiveCharacter?.DisplayName;
        }

        private void HideCharLabel()
        {
            characterLabelGroup.gameObject.SetActive(false);
        }

        private void RunResize(Action setSizeCallback, Action callback)
        {
            // Captured before the new text is applied, so the tween starts from the current box
            // size.
            Vector2 startSize = innerBoxRect.sizeDelta;
            Command.Sequence(
                Command.FromInstantAction(() =>
                {
                    onResizeStart.Invoke();
                    HideCharLabel();
                    // Layout is off while the text changes so the box does not jump; the skipped
                    // frame lets the text update before measuring.
                    textLayoutGroup.enabled = false;
                    sizeFitter.enabled = false;
                    layoutGroup.enabled = false;
                    setSizeCallback();
                }),
                Command.FrameSkipCommand(),
                Command.FromInstantAction(() =>
                {
                    // Layout is switched on just long enough for a forced rebuild to write the
                    // fitted size into innerBoxRect.sizeDelta, then off again so it cannot
                    // override the tween.
                    layoutGroup.childControlWidth = true;

                    textLayoutGroup.enabled = true;
                    sizeFitter.enabled = true;
                    layoutGroup.enabled = true;
                    LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransf);

                    textLayoutGroup.enabled = false;
                    sizeFitter.enabled = false;
                    layoutGroup.enabled = false;
                    layoutGroup.childControlWidth = false;
                }),
                Command.FromTweenFunction(() =>
                {
                    Sequence animSeq = DOTween.Sequence();

                    Vector2 setSize = innerBoxRect.sizeDelta;
                    // Only the width is floored, and only the width change sets the duration. For
                    // example, growing from 200 to 290 gives 90, and InverseLerp(0, 180, 90) =
                    // 0.5, so the tween takes 0.25 s with scaleInTime 0.5. A change of 180 or more
                    // takes the full scaleInTime, and no change jumps instantly.
                    setSize.x = Mathf.Max(setSize.x, minTextWidth);
                    float setSizeMagnitude = Mathf.Abs(setSize.x - startSize.x);
                    float setSizeProgression = Mathf.InverseLerp(0, scaleInRefSize, setSizeMagnitude);
                    float sizeAnimTime = setSizeProgression * scaleInTime;
                    // Carefull, DOTween is doing weird stufff if from relative is set to true (which it is by default), whereas From<>() needs it to be false
                    // https://forum.demigiant.com/index.php?topic=1684.msg8551#msg8551
                    animSeq.Append(innerBoxRect.DOSizeDelta(setSize, sizeAnimTime).From(fromValue: startSize, setImmediately: true, isRelative: false));

                    // Layout is restored only after the size tween ends, so from then on it keeps
                    // the box fitted to the text.
                    animSeq.AppendCallback(() =>
                    {
                        textLayoutGroup.enabled = true;
                        layoutGroup.enabled = true;
                        sizeFitter.enabled = true;
                    });
                    return animSeq;
                })
            ).Run(callback);
        }

        private Sequence BuildCloseSequence()
        {
            Sequence scaleDownSequence = DOTween.Sequence();

            scaleDownSequence.AppendCallback(HideCharLabel);
            scaleDownSequence.AppendCallback(onHideDialogueBox.Invoke);
            // Collapses the whole box to scale zero; BuildShowTween sets the scale back to one.
            scaleDownSequence.Append(transform.DOScale(0, shrinkTime));

            return scaleDownSequence;
        }

        private Tween BuildShowTween()
        {
            Sequence showSequence = DOTween.Sequence();

            showSequence.AppendCallback(onShowDialogueBox.Invoke);

            // Measuring happens when the tween is built, not when it plays, so the text present at
            // build time determines fullSize.
            layoutGroup.childControlWidth = true;

            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransf);
            Vector2 fullSize = innerBoxRect.sizeDelta;

            fullSize.x = Mathf.Max(fullSize.x, minTextWidth);

            Vector2 startSize = new(scaleInWidth, scaleInHeight);

            // When played, this unhides the box at the small start size and pauses layout. It also
            // anchors and pivots the inner box at the x from GetAnchorPoint, so the box grows from
            // the left edge, centre or right edge to match the layout alignment.
            showSequence.AppendCallback(() =>
            {
                rectTransf.localScale = Vector2.one;
                follow.Refresh();

                sizeFitter.enabled = false;
                layoutGroup.enabled = false;
                layoutGroup.childControlWidth = false;
                innerBoxRect.sizeDelta = startSize;
                
                var childAlignment = layoutGroup.childAlignment;
                float anchorX = GetAnchorPoint(childAlignment);
                innerBoxRect.anchorMax = innerBoxRect.anchorMax.WithX(anchorX);
                innerBoxRect.anchorMin = innerBoxRect.anchorMin.WithX(anchorX);
                innerBoxRect.pivot = innerBoxRect.pivot.WithX(anchorX);
                innerBoxRect.anchoredPosition = innerBoxRect.anchoredPosition.WithX(0);
            });

            // The mask fills in first, then the box grows.
            showSequence.Append(mask.DOFillAmount(1, maskInTime).From(fromValue: 0f, setImmediately: true, isRelative: false));

            // Unlike RunResize, the duration uses the full 2D size change. For example, going from
            // (20, 20) to (100, 80) gives a difference of (80, 60) with magnitude 100, and 100/180
            // ≈ 0.56, so the tween takes about 0.28 s with scaleInTime 0.5.
            float setSizeMagnitude = (fullSize - startSize).magnitude;
            float setSizeProgression = Mathf.InverseLerp(0, scaleInRefSize, setSizeMagnitude);
            float sizeAnimTime = setSizeProgression * scaleInTime;
            showSequence.Append(innerBoxRect.DOSizeDelta(fullSize, sizeAnimTime).From(fromValue: startSize, setImmediately: true, isRelative: false));

            // Layout resumes and is rebuilt, so the box fits its text exactly once the tween ends.
            showSequence.AppendCallback(() =>
            {
                sizeFitter.enabled = true;
                layoutGroup.enabled = true;
                LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransf);
            });
            return showSequence;
        }

        private float GetAnchorPoint(TextAnchor layoutGroupChildAlignment)
        {
            // Maps the alignment's column to a normalized x: left 0, centre 0.5, right 1; any
            // other value throws.
            switch (layoutGroupChildAlignment)
            {
                case TextAnchor.UpperLeft:
                case TextAnchor.MiddleLeft:
                case TextAnchor.LowerLeft:
                    return 0;
                case TextAnchor.UpperCenter:
                case TextAnchor.MiddleCenter:
                case TextAnchor.LowerCenter:
                    return 0.5f;
                case TextAnchor.UpperRight:
                case TextAnchor.MiddleRight:
                case TextAnchor.LowerRight:
                    return 1;
            }

            throw new ArgumentOutOfRangeException(nameof(layoutGroupChildAlignment), layoutGroupChildAlignment, null);
        }

        private void ClearText()
        {
            activeTypewriter.ShowText("");
        }

        public void OnTimelineOver(TimelineDialogue timelineDialogue)
        {
            // Ignores the end of any timeline other than the one currently driving the box, so an
            // older one ending late cannot hide it.
            if (this.timelineDialogue != timelineDialogue) return;
            this.timelineDialogue = null;
            Hide();
        }

        public void OnTimelineDialogue(TimelineDialogue cutscene)
        {
            // Routes advancement to OnTimelineAdvance for this cutscene.
            mode = Mode.Timeline;
            timelineDialogue = cutscene;
        }

        public void SetToChatMode()
        {
            mode = Mode.Chat;
        }

        public void SetToWriteByChar()
        {
            // Assigning through the tracked variable runs TypewriterChanged, which moves the event
            // hookups and current text to the chosen typewriter.
            typewriterVar.Value = charTypewriter;
        }

        public void SetToWriteByWord()
        {
            typewriterVar.Value = wordTypewriter;
        }
        private void TypewriterChanged(TypewriterCore previousValue, TypewriterCore newValue)
        {
            // On the first assignment previousValue is null and only the hookups are added.
            // Otherwise the outgoing typewriter is deactivated and loses its show listener, and
            // the incoming one takes over its full text and animator time so a switch mid-line
            // keeps the same text.
            if (previousValue != null)
            {
                previousValue.gameObject.SetActive(false);
                previousValue.onTextShowed.RemoveListener(OnFinishedTyping);
                newValue.onTextDisappeared.RemoveListener(OnTextDisappeared);

                newValue.TextAnimator.SetText(previousValue.TextAnimator.textFull);
                newValue.TextAnimator.time = previousValue.TextAnimator.time;
            }

            newValue.gameObject.SetActive(true);
            newValue.onTextShowed.AddListener(OnFinishedTyping);
            newValue.onTextDisappeared.AddListener(OnTextDisappeared);
        }

        public void FinishCurrentLine()
        {
            autoTime = null;
            inputLocked = false;
            // The callback is cleared before it is invoked, so a new line started from inside it
            // keeps its own callback and a second finish cannot call it again.
            Action ptr = callback;
            callback = null;
            // A closed box stays Closed; otherwise it returns to Idle.
            if (state.Value != State.Closed) state.Value = State.Idle;
            ptr?.Invoke();
        }

        public void StartAutoTextTimer(float time, bool fixedTime = true)
        {
            // Locks chat input; Update finishes the line once it has been Typed for time seconds,
            // and both FinishCurrentLine and Hide reset this.
            autoTime = time;
            inputLocked = true;
        }

        private void Awake()
        {
            // Replaces the inspector references with this object's own components.
            rectTransf = GetComponent<RectTransform>();
            sizeFitter = GetComponent<ContentSizeFitter>();
            flipper = GetComponent<TextBoxFlipper>();
        }

        private void Start()
        {
            // The state starts Closed, matching the zero Y scale set below.
            state = new TrackedVariable<State>(State.Closed, OnStateChanged);
            InitializeTypewriters();
            // When a pin exists, the follow offset is shifted by the pin's horizontal anchored
            // position and its height.
            if (pin != null) follow.offset += new Vector2(-pin.anchoredPosition.x, pin.rect.height);
            defaultWidth = rectTransf.sizeDelta.x;

            // Zero Y scale keeps the box hidden until the first show tween sets the scale to one.
            transform.localScale = transform.localScale.WithY(0);
        }

        private void InitializeTypewriters()
        {
            // Both typewriters are activated and cleared so neither holds old text, and then the
            // character typewriter becomes the active one.
            charTypewriter.gameObject.SetActive(true);
            charTypewriter.ShowText("");
            wordTypewriter.gameObject.SetActive(true);
            wordTypewriter.ShowText("");
            typewriterVar = new TrackedVariable<TypewriterCore>(null, TypewriterChanged);
            typewriterVar.Value = charTypewriter;
            
            // Created with null so that assigning the default preset runs BoxPresetChanged.
            dialogueBoxPreset = new TrackedVariable<DialogueBoxPreset>(null, BoxPresetChanged);
            dialogueBoxPreset.Value = defaultPreset;
        }

        private void Update()
        {
            // Auto-advance fires only once typing is complete and autoTime seconds have passed
            // since.
            if (autoTime != null && state.Value == State.Typed && typedTime.ElapsedSeconds >= autoTime.Value)
                FinishCurrentLine();
        }

        private void OnDestroy()
        {
        }

        private void OnTimelineAdvance()
        {
            // Only a fully typed line in a prompting timeline reacts: the box hides instantly and
            // the cutscene is told the line was dismissed.
            if (state.Value != State.Typed) return;
            if (!timelineUsesPrompt) return;
            Hide(true);
            timelineDialogue.OnLineDimissed();
        }

        private void OnChatAdvance()
        {
            if (inputLocked) return;

            // A press during typing asks the runner, through the base view's requestInterrupt, to
            // interrupt the line, which reaches InterruptLine. A press after typing finishes the
            // line, and Idle and Closed ignore it.
            switch (state.Value)
            {
                case State.Typing:
                    requestInterrupt.Invoke();
                    break;
                case State.Typed:
                    FinishCurrentLine();
                    break;
                default:
                    throw new NotImplementedException();
                case State.Idle:
                case State.Closed:
                    break;
            }
        }

        private void OnStateChanged(State prev, State current)
        {
            // Subscribers receive only the new state.
            StateChanged?.Invoke(current);
        }
        
        public enum State
        {
            Idle,
            Typing,
            Typed,
            Closed,
            Options,
        }

        private enum Mode
        {
            Chat,
            Timeline,
            None
        }
    }
}
