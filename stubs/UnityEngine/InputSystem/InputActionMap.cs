// Working replacement of the Unity Input System API: action maps, action assets, bindings, references and control schemes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Action maps keep their actions and one flat binding array, and assets keep their maps and
    /// control schemes; each read through Actions() or Maps() resets the back-links to the owning
    /// map or asset, and the setup extensions grow those arrays by appending. Lookups go from asset
    /// to map to action, matching the name without regard to case or the id with or without braces.
    /// An InputActionReference finds its action again in the asset by id or "Map/Action".
    /// </summary>
    public interface IInputActionCollection : IEnumerable<InputAction>
    {
        InputBinding? bindingMask { get; set; }
        ReadOnlyArray<InputDevice>? devices { get; set; }
        ReadOnlyArray<InputControlScheme> controlSchemes { get; }
        bool Contains(InputAction action);
        void Enable();
        void Disable();
    }

    [Serializable]
    public struct InputBinding
    {
        [SerializeField] string m_Name;
        [SerializeField] string m_Id;
        [SerializeField] string m_Path;
        [SerializeField] string m_Interactions;
        [SerializeField] string m_Processors;
        [SerializeField] string m_Groups;
        [SerializeField] string m_Action;
        [SerializeField] bool m_IsComposite;
        [SerializeField] bool m_IsPartOfComposite;

        public InputBinding(string path, string action = null, string groups = null, string processors = null,
            string interactions = null, string name = null)
        {
            m_Path = path; m_Action = action; m_Groups = groups; m_Processors = processors;
            m_Interactions = interactions; m_Name = name; m_Id = Guid.NewGuid().ToString();
            m_IsComposite = m_IsPartOfComposite = false;
        }
        public string path { get => m_Path; set => m_Path = value; }
        public string action { get => m_Action; set => m_Action = value; }

        public override string ToString() => string.IsNullOrEmpty(m_Action) ? m_Path : $"{m_Action}:{m_Path}";
    }

    [Serializable]
    public struct InputControlScheme
    {
        [SerializeField] string m_Name;
        [SerializeField] string m_BindingGroup;

        public InputControlScheme(string name, string bindingGroup = null)
        {
            m_Name = name;
            m_BindingGroup = bindingGroup ?? name;
        }

        public string name => m_Name;
        public override string ToString() => m_Name;
    }

    // Enumerable of actions, but stored as an object (its fields) by the stand-in's JSON serializer.
    [Serializable, JsonObject]
    public sealed class InputActionMap : IInputActionCollection
    {
        [SerializeField] internal string m_Name;
        [SerializeField] internal string m_Id;
        [SerializeField] internal InputAction[] m_Actions = new InputAction[0];
        [SerializeField] internal InputBinding[] m_Bindings = new InputBinding[0];
        [NonSerialized] internal InputActionAsset m_Asset;

        public InputActionMap() : this(null) { }

        public InputActionMap(string name)
        {
            m_Name = name;
            m_Id = Guid.NewGuid().ToString();
        }

        public string name => m_Name;
        public InputActionAsset asset => m_Asset;
        public bool enabled => Actions().Any(a => a.enabled);

        /// <summary>
        /// These values are only stored here and no binding or device is filtered by them, unlike
        /// Unity, where setting either property changes which bindings and controls the actions
        /// use.
        /// </summary>
        public InputBinding? bindingMask { get; set; }
        public ReadOnlyArray<InputDevice>? devices { get; set; }
        public ReadOnlyArray<InputControlScheme> controlSchemes => m_Asset != null ? m_Asset.controlSchemes : default;

        internal InputAction[] Actions()
        {
            m_Actions = m_Actions ?? new InputAction[0];
            foreach (var a in m_Actions) a.m_ActionMap = this;
            return m_Actions;
        }

        internal InputBinding[] BindingsOf(InputAction action) =>
            (m_Bindings ?? new InputBinding[0]).Where(b => string.Equals(b.action, action.name, StringComparison.OrdinalIgnoreCase)
                || b.action == action.m_Id || b.action == "{" + action.m_Id + "}").ToArray();

        public void Enable() { foreach (var a in Actions()) a.Enable(); }
        public void Disable() { foreach (var a in Actions()) a.Disable(); }
        public bool Contains(InputAction action) => action != null && Actions().Contains(action);

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            if (actionNameOrId == null) throw new ArgumentNullException(nameof(actionNameOrId));
            var key = actionNameOrId.Trim('{', '}');
            var found = Actions().FirstOrDefault(a => string.Equals(a.name, actionNameOrId, StringComparison.OrdinalIgnoreCase)
                || string.Equals(a.m_Id, key, StringComparison.OrdinalIgnoreCase));
            if (found == null && throwIfNotFound)
                throw new ArgumentException($"No action '{actionNameOrId}' in map '{m_Name}'", nameof(actionNameOrId));
            return found;
        }


        public IEnumerator<InputAction> GetEnumerator() => ((IEnumerable<InputAction>)Actions()).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public override string ToString() => m_Asset != null ? $"{m_Asset.name}:{m_Name}" : m_Name;
    }

    [JsonObject]
    public class InputActionAsset : ScriptableObject, IInputActionCollection
    {
        [SerializeField] internal InputActionMap[] m_ActionMaps = new InputActionMap[0];
        [SerializeField] internal InputControlScheme[] m_ControlSchemes = new InputControlScheme[0];

        public ReadOnlyArray<InputActionMap> actionMaps => new ReadOnlyArray<InputActionMap>(Maps());
        public ReadOnlyArray<InputControlScheme> controlSchemes => new ReadOnlyArray<InputControlScheme>(m_ControlSchemes ?? new InputControlScheme[0]);
        public bool enabled => Maps().Any(m => m.enabled);
        public InputBinding? bindingMask { get; set; }
        public ReadOnlyArray<InputDevice>? devices { get; set; }

        internal InputActionMap[] Maps()
        {
            m_ActionMaps = m_ActionMaps ?? new InputActionMap[0];
            foreach (var m in m_ActionMaps) m.m_Asset = this;
            return m_ActionMaps;
        }

        public void Enable() { foreach (var m in Maps()) m.Enable(); }
        public void Disable() { foreach (var m in Maps()) m.Disable(); }
        public bool Contains(InputAction action) => action != null && Maps().Any(m => m.Contains(action));

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            if (nameOrId == null) throw new ArgumentNullException(nameof(nameOrId));
            var key = nameOrId.Trim('{', '}');
            var found = Maps().FirstOrDefault(m => string.Equals(m.name, nameOrId, StringComparison.OrdinalIgnoreCase)
                || string.Equals(m.m_Id, key, StringComparison.OrdinalIgnoreCase));
            if (found == null && throwIfNotFound)
                throw new ArgumentException($"No action map '{nameOrId}' in asset '{name}'", nameof(nameOrId));
            return found;
        }

        /// <summary>Finds "Map/Action", or an action name or id in any map (the first map that has it).</summary>
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            if (actionNameOrId == null) throw new ArgumentNullException(nameof(actionNameOrId));
            InputAction found = null;
            var slash = actionNameOrId.IndexOf('/');
            if (slash > 0)
                found = FindActionMap(actionNameOrId.Substring(0, slash))?.FindAction(actionNameOrId.Substring(slash + 1));
            if (found == null)
                found = Maps().Select(m => m.FindAction(actionNameOrId)).FirstOrDefault(a => a != null);
            if (found == null && throwIfNotFound)
                throw new ArgumentException($"No action '{actionNameOrId}' in asset '{name}'", nameof(actionNameOrId));
            return found;
        }


        public IEnumerator<InputAction> GetEnumerator() => Maps().SelectMany(m => m.Actions()).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class InputActionSetupExtensions
    {
        /// <summary>
        /// Only the action and binding index are kept here; none of Unity's chaining methods, such
        /// as WithGroup or WithProcessor, exist on this stub.
        /// </summary>
        public struct BindingSyntax
        {
            readonly InputAction m_Action;
            readonly int m_Index;
            internal BindingSyntax(InputAction action, int index) { m_Action = action; m_Index = index; }
        }

        public static InputActionMap AddActionMap(this InputActionAsset asset, string name)
        {
            var map = new InputActionMap(name);
            asset.AddActionMap(map);
            return map;
        }

        public static void AddActionMap(this InputActionAsset asset, InputActionMap map)
        {
            if (map.m_Asset != null && map.m_Asset != asset)
                throw new InvalidOperationException($"Action map '{map.name}' already belongs to asset '{map.m_Asset.name}'");
            if (asset.FindActionMap(map.name ?? "") != null)
                throw new InvalidOperationException($"Asset '{asset.name}' already has an action map called '{map.name}'");
            asset.m_ActionMaps = asset.Maps().Append(map).ToArray();
            map.m_Asset = asset;
        }

        public static void AddControlScheme(this InputActionAsset asset, InputControlScheme controlScheme) =>
            asset.m_ControlSchemes = (asset.m_ControlSchemes ?? new InputControlScheme[0]).Append(controlScheme).ToArray();

        public static InputAction AddAction(this InputActionMap map, string name, InputActionType type = default,
            string binding = null, string interactions = null, string processors = null, string groups = null,
            string expectedControlType = null)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Action must have a name", nameof(name));
            if (map.enabled) throw new InvalidOperationException($"Cannot add action '{name}' to map '{map.name}' while it is enabled");
            if (map.FindAction(name) != null)
                throw new InvalidOperationException($"Map '{map.name}' already has an action called '{name}'");
            var action = new InputAction(name, type, null, interactions, processors, expectedControlType);
            map.m_Actions = map.Actions().Append(action).ToArray();
            action.m_ActionMap = map;
            if (!string.IsNullOrEmpty(binding))
                action.AddBinding(binding, interactions, processors, groups);
            return action;
        }

        public static BindingSyntax AddBinding(this InputAction action, string path, string interactions = null,
            string processors = null, string groups = null)
        {
            var binding = new InputBinding(path, action.name, groups, processors, interactions);
            var map = action.m_ActionMap;
            if (map != null)
            {
                map.m_Bindings = (map.m_Bindings ?? new InputBinding[0]).Append(binding).ToArray();
                return new BindingSyntax(action, map.m_Bindings.Length - 1);
            }
            action.m_SingletonActionBindings = (action.m_SingletonActionBindings ?? new InputBinding[0]).Append(binding).ToArray();
            return new BindingSyntax(action, action.m_SingletonActionBindings.Length - 1);
        }
    }

    public class InputActionReference : ScriptableObject
    {
        [SerializeField] internal InputActionAsset m_Asset;
        [SerializeField] internal string m_ActionId;
        [NonSerialized] InputAction m_Action;

        /// <summary>The referenced action: set in code, or found in the asset by id or "Map/Action" name.</summary>
        public InputAction action
        {
            get
            {
                if (m_Action == null && m_Asset != null && !string.IsNullOrEmpty(m_ActionId))
                    m_Action = m_Asset.FindAction(m_ActionId);
                return m_Action;
            }
        }

        /// <summary>
        /// An action that belongs to no map or asset is accepted here, and it is then held only in
        /// memory. Unity throws InvalidOperationException for such an action.
        /// </summary>
        public void Set(InputAction action)
        {
            m_Action = action;
            m_Asset = action?.actionMap?.asset;
            m_ActionId = action?.id.ToString();
            name = action == null ? "" : action.actionMap != null ? $"{action.actionMap.name}/{action.name}" : action.name;
        }

        public static InputActionReference Create(InputAction action)
        {
            var reference = CreateInstance<InputActionReference>();
            reference.Set(action);
            return reference;
        }
        public override string ToString() => action != null ? $"{name} ({action})" : name;
    }
}
