using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using LanraRen.Basics;
using LanraRen.Common.UI;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Playables;
using Yarn.Unity;

namespace LanraRen.Common.Dialogue
{
    /// <summary>
    /// Runs the chats and cutscene dialogue on one Yarn DialogueRunner, with the scene's
    /// DialogueBox as its view; finds the characters and dialogue objects that scripts name by
    /// id; shows inspect and flavour texts in text boxes; and keeps the Yarn variables and the
    /// visited nodes for the save. Lives for the game session, so visits and variables carry
    /// across scenes.
    /// </summary>
    public class DialogueManager : MonoSingleton<DialogueManager>
    {
        #region Commands

        private const string RunObjectCommand = "run";

        /// <summary>
        /// Flag of Animate, given in its last argument.
        /// </summary>
        private const string StayFlag = "-stay";

        #endregion

        public event Action ChatStarted;
        public event Action ChatFinished;
        public event Action<string> DialogueNodeCompleted;

        /// <summary>
        /// Looked up in the scene when not set, or when the set one is gone with its scene.
        /// </summary>
        [SerializeField] private DialogueBox dialogueBox;
        [SerializeField] private InputActionReference[] nextCommandInputs = new InputActionReference[0];

        /// <summary>
        /// Inspect texts use the plain box, or the chat-styled one when asked for; flavour texts
        /// use the chat-styled one. They go under textBoxParent, or the default global canvas.
        /// </summary>
        [SerializeField] private SimpleTextBox inspectBoxPrefab;
        [SerializeField] private SimpleTextBox chatBoxPrefab;
        [SerializeField] private Transform textBoxParent;

        private static readonly Regex InlineVariable = new Regex(@"\{\s*(\$\w+)\s*\}");

        private DialogueRunner runner;
        private readonly List<DialogueObject> dialogueObjects = new List<DialogueObject>();
        private readonly HashSet<string> visitedNodes = new HashSet<string>();
        private readonly Dictionary<Transform, SimpleTextBox> inspectBoxes = new Dictionary<Transform, SimpleTextBox>();
        private Action chatFinishedCallback;
        private TimelineDialogue activeTimelineDialogue;

        protected override Mode InstanceMode => Mode.GameSession;

        public DialogueRunner Runner => runner;
        public bool IsDialogueRunning => runner.IsDialogueRunning;
        /// <summary>
        /// True while a dialogue that takes control from the player runs: every chat, and the
        /// cutscene dialogue that asks for it. Set before ChatStarted is raised.
        /// </summary>
        public bool PlayerLocked { get; private set; }

        private VariableStorageBehaviour Variables => runner.VariableStorage;

        private DialogueBox Box
        {
            get
            {
                if (dialogueBox == null)
                    dialogueBox = FindObjectOfType<DialogueBox>();
                return dialogueBox;
            }
        }

        private void Awake()
        {
            runner = GetComponent<DialogueRunner>();
            if (runner == null)
                runner = gameObject.AddComponent<DialogueRunner>();

            runner.onDialogueStart.AddListener(OnDialogueStarted);
            runner.onNodeComplete.AddListener(OnNodeCompleted);
            runner.onDialogueComplete.AddListener(OnDialogueCompleted);

            runner.AddCommandHandler<string>(RunObjectCommand, RunDialogueObject);
        }

        private void OnEnable()
        {
            foreach (var input in nextCommandInputs)
            {
                input.action.Enable();
                input.action.performed += OnNextCommandInput;
            }
        }

        private void OnDisable()
        {
            foreach (var input in nextCommandInputs)
                input.action.performed -= OnNextCommandInput;
        }

        #region Chats

        /// <summary>
        /// Runs the node as a chat, which locks the player; onFinished runs after ChatFinished.
        /// While another dialogue runs, nothing starts.
        /// </summary>
        public void StartChat(string node, Action onFinished = null)
        {
            if (runner.IsDialogueRunning)
            {
                Debug.LogError($"Can't start the chat '{node}': another dialogue is running");
                return;
            }

            chatFinishedCallback = onFinished;
            var box = PrepareViews();
            if (box != null)
                box.SetToChatMode();
            StartDialogue(node, true);
        }

        /// <summary>
        /// Runs the node as a cutscene's dialogue, its lines moved on by the timeline's dialogue
        /// track. While another dialogue runs, nothing starts and the result does nothing.
        /// </summary>
        public TimelineDialogue StartTimelineDialogue(string node, PlayableDirector director, bool locksPlayer, bool pauseForInput)
        {
            if (runner.IsDialogueRunning)
            {
                Debug.LogError($"Can't start the cutscene dialogue '{node}': another dialogue is running");
                return new TimelineDialogue(this, null, director);
            }

            var box = PrepareViews();
            var timelineDialogue = new TimelineDialogue(this, box, director);
            activeTimelineDialogue = timelineDialogue;
            if (box != null)
            {
                box.OnTimelineDialogue(timelineDialogue);
                box.timelineUsesPrompt = pauseForInput;
            }
            StartDialogue(node, locksPlayer);
            return timelineDialogue;
        }

        /// <summary>
        /// Stops the Yarn dialogue of a cutscene whose timeline is over, if it still runs.
        /// </summary>
        internal void EndTimelineDialogue(TimelineDialogue timelineDialogue)
        {
            if (activeTimelineDialogue == timelineDialogue && runner.IsDialogueRunning)
                runner.Stop();
        }

        public bool WasNodeVisited(string node)
        {
            return visitedNodes.Contains(node);
        }

        private void StartDialogue(string node, bool locksPlayer)
        {
            PlayerLocked = locksPlayer;
            runner.StartDialogue(node);
        }

        private DialogueBox PrepareViews()
        {
            var box = Box;
            if (box == null) return null;
            box.nextCommandInputs = nextCommandInputs;
            if (!runner.dialogueViews.Contains(box))
                runner.dialogueViews = runner.dialogueViews.Where(v => v != null).Append(box).ToArray();
            return box;
        }

        private void OnDialogueStarted()
        {
            ChatStarted?.Invoke();
        }

        /// <summary>
        /// A node counts as visited once it is completed.
        /// </summary>
        private void OnNodeCompleted(string node)
        {
            visitedNodes.Add(node);
            DialogueNodeCompleted?.Invoke(node);
        }

        /// <summary>
        /// The state is cleared before anyone is told, so a listener may start the next chat.
        /// </summary>
        private void OnDialogueCompleted()
        {
            PlayerLocked = false;
            activeTimelineDialogue = null;
            Action callback = chatFinishedCallback;
            chatFinishedCallback = null;

            ChatFinished?.Invoke();
            callback?.Invoke();
        }

        private void OnNextCommandInput(InputAction.CallbackContext context)
        {
            if (!runner.IsDialogueRunning) return;
            var box = Box;
            if (box != null)
                box.UserRequestedViewAdvancement();
        }

        #endregion

        #region Characters and objects

        /// <summary>
        /// Null when no character has the id.
        /// </summary>
        public DialogueCharacter GetCharacter(string id)
        {
            return Find<DialogueCharacter>(id);
        }

        /// <summary>
        /// Null when no dialogue object has the id.
        /// </summary>
        public DialogueObject GetDialogueObject(string id)
        {
            return Find<DialogueObject>(id);
        }

        internal void Register(DialogueObject dialogueObject)
        {
            if (!dialogueObjects.Contains(dialogueObject))
                dialogueObjects.Add(dialogueObject);
        }

        private T Find<T>(string id) where T : DialogueObject
        {
            dialogueObjects.RemoveAll(o => o == null);
            T found = Pick<T>(id);
            if (found != null) return found;

            // Objects that woke before this manager was made are found in the scene, inactive
            // ones included.
            foreach (var dialogueObject in FindObjectsOfType<DialogueObject>(true))
                Register(dialogueObject);
            return Pick<T>(id);
        }

        /// <summary>
        /// Ids are read now, as they can change at runtime. Of several objects with the id, an
        /// active one wins, then the one registered last.
        /// </summary>
        private T Pick<T>(string id) where T : DialogueObject
        {
            var matches = dialogueObjects.OfType<T>().Where(o => o.Id == id).ToList();
            T active = matches.LastOrDefault(o => o.gameObject.activeInHierarchy);
            return active != null ? active : matches.LastOrDefault();
        }

        /// <summary>
        /// Plays an animation on a character and waits for it to end. With "-stay" the last pose
        /// is held.
        /// </summary>
        public static IEnumerator Animate(string character, string animation, string flags = "")
        {
            DialogueCharacter target = Instance.GetCharacter(character);
            if (target == null)
            {
                Debug.LogError($"Can't find Dialogue Character '{character}'");
                yield break;
            }

            bool finished = false;
            target.Animate(animation, false, HasFlag(flags, StayFlag), () => finished = true);
            yield return new WaitUntil(() => finished);
        }

        /// <summary>
        /// Puts a character on the position of a dialogue object at once.
        /// </summary>
        public static void WarpCharacter(string character, string target, string flags = "")
        {
            DialogueManager manager = Instance;
            DialogueCharacter warped = manager.GetCharacter(character);
            DialogueObject waypoint = manager.GetDialogueObject(target);
            if (warped == null || waypoint == null)
            {
                Debug.LogError($"Can't warp '{character}' to '{target}': one of them is not in the scene");
                return;
            }

            warped.WarpTo(waypoint.transform);
        }

        public static void CloseDialogBox()
        {
            var box = Instance.Box;
            if (box != null)
                box.Hide();
        }

        /// <summary>
        /// Runs a dialogue object's event and waits for it to call back.
        /// </summary>
        private IEnumerator RunDialogueObject(string id)
        {
            DialogueObject target = GetDialogueObject(id);
            if (target == null)
            {
                Debug.LogError($"Can't find Dialogue Object '{id}'");
                yield break;
            }

            bool finished = false;
            target.Run(() => finished = true);
            yield return new WaitUntil(() => finished);
        }

        private static bool HasFlag(string flags, string flag)
        {
            return !string.IsNullOrEmpty(flags) && flags.Split(' ').Contains(flag);
        }

        #endregion

        #region Inspect and flavour texts

        /// <summary>
        /// Shows the text over target until HideInspect is called for the same target; showing
        /// again for it replaces the text in the same box.
        /// </summary>
        public void ShowInspect(Transform target, string text, bool instant, bool chatBox)
        {
            if (inspectBoxes.TryGetValue(target, out var shown) && shown != null)
            {
                shown.ShowTextIndefinetly(text, instant);
                return;
            }

            var box = SpawnTextBox(chatBox ? chatBoxPrefab : inspectBoxPrefab, target);
            if (box == null) return;
            inspectBoxes[target] = box;
            box.ShowTextIndefinetly(text, instant);
        }

        public void HideInspect(Transform target)
        {
            if (!inspectBoxes.TryGetValue(target, out var box)) return;
            inspectBoxes.Remove(target);
            if (box != null)
                box.Hide(0, () => Destroy(box.gameObject));
        }

        /// <summary>
        /// Shows the text over target for duration seconds, in a box of its own.
        /// </summary>
        public void ShowFlavour(Transform target, string text, float duration)
        {
            var box = SpawnTextBox(chatBoxPrefab, target);
            if (box == null) return;
            box.ShowTextIndefinetly(text, false);
            box.Hide(duration, () => Destroy(box.gameObject));
        }

        private SimpleTextBox SpawnTextBox(SimpleTextBox prefab, Transform target)
        {
            if (prefab == null)
            {
                Debug.LogWarning($"No text box is set on {name} to show a text over {target.name}");
                return null;
            }

            Transform parent = textBoxParent != null ? textBoxParent : MonoSingleton<GlobalCanvasManager>.Instance.DefaultCanvas.transform;
            SimpleTextBox box = Instantiate(prefab, parent);
            var follow = box.GetComponent<LanraRen.Common.Utils.UIFollowObject>();
            if (follow != null)
                follow.target = target;
            return box;
        }

        #endregion

        #region Variables and save

        /// <summary>
        /// Yarn variable names start with '$', which is added when missing.
        /// </summary>
        public void SetBoolVariable(string name, bool value)
        {
            Variables.SetValue(ToVariableName(name), value);
        }

        /// <summary>
        /// Replaces each {$name} in the text with the variable's value, as Yarn lines show them;
        /// unknown variables are left as written.
        /// </summary>
        public string ApplyVariablesToText(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            return InlineVariable.Replace(text, match => TryGetVariableText(match.Groups[1].Value, out var value) ? value : match.Value);
        }

        public DialogueSaveData GetSaveData()
        {
            var (floats, strings, bools) = Variables.GetAllVariables();
            return new DialogueSaveData
            {
                visitedNodes = visitedNodes.ToArray(),
                floatVariables = floats,
                stringVariables = strings,
                boolVariables = bools,
            };
        }

        /// <summary>
        /// Replaces the visited nodes and every variable with the saved ones.
        /// </summary>
        public void LoadSaveData(DialogueSaveData data)
        {
            visitedNodes.Clear();
            visitedNodes.UnionWith(data.visitedNodes ?? Array.Empty<string>());
            Variables.SetAllVariables(
                data.floatVariables ?? new Dictionary<string, float>(),
                data.stringVariables ?? new Dictionary<string, string>(),
                data.boolVariables ?? new Dictionary<string, bool>());
        }

        private static string ToVariableName(string name)
        {
            return name.StartsWith("$") ? name : "$" + name;
        }

        private bool TryGetVariableText(string variable, out string text)
        {
            if (Variables.TryGetValue(variable, out bool boolValue))
                text = boolValue.ToString();
            else if (Variables.TryGetValue(variable, out float floatValue))
                text = floatValue.ToString(CultureInfo.InvariantCulture);
            else if (Variables.TryGetValue(variable, out string stringValue))
                text = stringValue;
            else
            {
                text = null;
                return false;
            }
            return true;
        }

        #endregion
    }
}
