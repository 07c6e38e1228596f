// Plain stand-in of the Yarn Spinner library (Yarn.Unity): the dialogue runner holds its views, variable storage and the registered
// commands and functions, and runs a command line by name. It compiles and runs no Yarn script: every named node "exists" and is empty,
// so StartDialogue raises onDialogueStart and onNodeStart at once, then on the next frame onNodeComplete, the views' DialogueComplete
// and onDialogueComplete. Stand-in only (not Yarn API): RunCommand and CallFunction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

namespace Yarn.Unity
{
    public class DialogueRunner : MonoBehaviour, IActionRegistration
    {
        [Serializable] public class StringUnityEvent : UnityEvent<string> { }

        public VariableStorageBehaviour variableStorage;
        public DialogueViewBase[] dialogueViews = new DialogueViewBase[0];

        public UnityEvent onDialogueStart = new UnityEvent();
        public UnityEvent onDialogueComplete = new UnityEvent();
        public StringUnityEvent onNodeStart = new StringUnityEvent();
        public StringUnityEvent onNodeComplete = new StringUnityEvent();
        // Raised for a command line that no handler is registered for.
        public StringUnityEvent onCommand = new StringUnityEvent();

        readonly Dictionary<string, Delegate> commandHandlers = new Dictionary<string, Delegate>();
        readonly Dictionary<string, Delegate> functions = new Dictionary<string, Delegate>();
        Coroutine running;

        public VariableStorageBehaviour VariableStorage { get => variableStorage; set => variableStorage = value; }
        public bool IsDialogueRunning { get; private set; }
        public string CurrentNodeName { get; private set; }

        void Awake()
        {
            if (variableStorage == null) variableStorage = gameObject.AddComponent<InMemoryVariableStorage>();
            SetUpViews();
            LocalActions.RegisterActions(this);
        }

        void SetUpViews()
        {
            foreach (var view in dialogueViews)
            {
                if (view == null) continue;
                var v = view;
                // Each view's interrupt action here interrupts only that same view, and passes no
                // line. Yarn's runner instead interrupts the running line on all of its views.
                v.requestInterrupt = () => v.InterruptLine(null, () => { });
            }
        }

        public void StartDialogue(string startNode)
        {
            if (IsDialogueRunning)
            {
                Debug.LogError($"Can't start dialogue from node {startNode}: the dialogue is currently in the middle of running. Stop the dialogue first.");
                return;
            }
            SetUpViews();
            IsDialogueRunning = true;
            CurrentNodeName = startNode;
            foreach (var view in dialogueViews) if (view != null) view.DialogueStarted();
            onDialogueStart.Invoke();
            onNodeStart.Invoke(startNode);
            if (!IsDialogueRunning || CurrentNodeName != startNode) return;
            if (isActiveAndEnabled) running = StartCoroutine(CompleteNextFrame(startNode));
            else CompleteNode(startNode);
        }

        IEnumerator CompleteNextFrame(string node)
        {
            yield return null;
            running = null;
            CompleteNode(node);
        }

        void CompleteNode(string node)
        {
            onNodeComplete.Invoke(node);
            Finish();
        }

        public void Stop()
        {
            if (running != null) StopCoroutine(running);
            running = null;
            if (IsDialogueRunning) Finish();
        }

        void Finish()
        {
            IsDialogueRunning = false;
            CurrentNodeName = null;
            foreach (var view in dialogueViews) if (view != null) view.DialogueComplete();
            onDialogueComplete.Invoke();
        }

        public void AddCommandHandler(string commandName, Delegate handler)
        {
            if (commandHandlers.ContainsKey(commandName))
            {
                Debug.LogError($"Failed to register command {commandName}: a command by this name has already been registered.");
                return;
            }
            commandHandlers.Add(commandName, handler);
        }

        public void AddFunction(string name, Delegate implementation)
        {
            if (functions.ContainsKey(name))
            {
                Debug.LogError($"Cannot add function {name}: one already exists");
                return;
            }
            functions.Add(name, implementation);
        }

        /// <summary>Stand-in only: runs a command line such as "open_gate g1" (quoted arguments may hold spaces). The text arguments
        /// are converted to the handler's parameter types; missing trailing ones take their defaults. A handler that returns an
        /// IEnumerator runs as a coroutine on this runner; onComplete is called when the command is done. Returns false, after
        /// raising onCommand, when no handler has the name.</summary>
        public bool RunCommand(string commandText, Action onComplete = null)
        {
            var parts = SplitCommand(commandText);
            if (parts.Count == 0 || !commandHandlers.TryGetValue(parts[0], out var handler))
            {
                onCommand.Invoke(commandText);
                onComplete?.Invoke();
                return false;
            }
            var args = parts.GetRange(1, parts.Count - 1).ToArray();
            var result = Call(handler, args, parts[0]);
            if (result is IEnumerator routine) StartCoroutine(RunThen(routine, onComplete));
            else if (result is Coroutine coroutine) StartCoroutine(RunThen(Wait(coroutine), onComplete));
            else onComplete?.Invoke();
            return true;
        }

        /// <summary>Stand-in only: calls a registered function with arguments converted to its parameter types.</summary>
        public object CallFunction(string name, params object[] args)
        {
            if (!functions.TryGetValue(name, out var function))
                throw new InvalidOperationException($"No function named {name} is registered");
            return Call(function, args, name);
        }

        static IEnumerator RunThen(IEnumerator routine, Action onComplete)
        {
            yield return routine;
            onComplete?.Invoke();
        }

        static IEnumerator Wait(Coroutine coroutine)
        {
            yield return coroutine;
        }

        static object Call(Delegate handler, object[] args, string name)
        {
            var parameters = handler.Method.GetParameters();
            if (args.Length > parameters.Length)
                throw new ArgumentException($"{name} takes {parameters.Length} parameters but {args.Length} were given");
            var values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                if (i < args.Length) values[i] = ConvertArg(args[i], parameters[i].ParameterType);
                else if (parameters[i].HasDefaultValue) values[i] = parameters[i].DefaultValue;
                else throw new ArgumentException($"{name} requires {parameters.Length} parameters but {args.Length} were given");
            }
            try
            {
                return handler.DynamicInvoke(values);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static object ConvertArg(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            if (value is string s)
            {
                if (type == typeof(bool)) return bool.Parse(s);
                if (type.IsEnum) return Enum.Parse(type, s, true);
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        static List<string> SplitCommand(string text)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in text ?? "")
            {
                if (c == '"') { quoted = !quoted; any = true; }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (any) parts.Add(current.ToString());
                    current.Clear();
                    any = false;
                }
                else { current.Append(c); any = true; }
            }
            if (any) parts.Add(current.ToString());
            return parts;
        }
    }
}
