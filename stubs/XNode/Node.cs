// Working replacement of the XNode library: Node, a ScriptableObject whose ports are built from its [Input]/[Output] fields.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace XNode
{
    public abstract class Node : ScriptableObject
    {
        public enum ShowBackingValue { Never, Unconnected, Always }
        public enum ConnectionType { Multiple, Override }
        public enum TypeConstraint { None, Inherited, Strict, InheritedInverse, InheritedAny }

        /// <summary>Set by NodeGraph.AddNode so that graph is known in OnEnable/Init of a node being created.</summary>
        internal static NodeGraph graphBeingBuilt;

        public NodeGraph graph;
        public Vector2 position;
        [SerializeField] private List<NodePort> ports = new List<NodePort>();
        [NonSerialized] private bool portsReady;

        protected void OnEnable()
        {
            if (graphBeingBuilt != null) { graph = graphBeingBuilt; graphBeingBuilt = null; }
            UpdatePorts();
            Init();
        }

        /// <summary>Called after the node is enabled (created or loaded), once its ports exist.</summary>
        protected virtual void Init() { }

        /// <summary>The value an output port gives to the inputs connected to it.</summary>
        public virtual object GetValue(NodePort port)
        {
            Debug.LogWarning($"No GetValue(NodePort port) override defined for {GetType()}");
            return null;
        }

        /// <summary>Makes the ports match the [Input]/[Output] fields; existing ports keep their connections.</summary>
        public void UpdatePorts()
        {
            portsReady = true;
            if (ports == null) ports = new List<NodePort>();
            var defs = PortDefinitions(GetType());
            ports.RemoveAll(p => p == null || !defs.Any(d => d.field.Name == p.fieldName));
            foreach (var def in defs)
            {
                var port = ports.FirstOrDefault(p => p.fieldName == def.field.Name);
                if (port == null) ports.Add(new NodePort(def.field.Name, def.field.FieldType, def.direction, def.connectionType, def.typeConstraint, this));
                else port.Redefine(def.field.FieldType, def.direction, def.connectionType, def.typeConstraint, this);
            }
        }

        public NodePort GetPort(string fieldName)
        {
            if (!portsReady) UpdatePorts();
            return ports.FirstOrDefault(p => p.fieldName == fieldName);
        }

        public NodePort GetOutputPort(string fieldName)
        {
            var port = GetPort(fieldName);
            return port != null && port.IsOutput ? port : null;
        }

        public NodePort GetInputPort(string fieldName)
        {
            var port = GetPort(fieldName);
            return port != null && port.IsInput ? port : null;
        }

        /// <summary>The value of the output connected to the input port fieldName, or fallback (typically the field's own value) when unconnected.</summary>
        public T GetInputValue<T>(string fieldName, T fallback = default)
        {
            var port = GetPort(fieldName);
            return port != null && port.IsConnected ? port.GetInputValue<T>() : fallback;
        }

        public void ClearConnections()
        {
            if (!portsReady) UpdatePorts();
            foreach (var port in ports) port.ClearConnections();
        }

        struct PortDefinition
        {
            public FieldInfo field;
            public NodePort.IO direction;
            public ConnectionType connectionType;
            public TypeConstraint typeConstraint;
        }

        static readonly Dictionary<Type, List<PortDefinition>> definitions = new Dictionary<Type, List<PortDefinition>>();

        static List<PortDefinition> PortDefinitions(Type type)
        {
            lock (definitions)
            {
                if (definitions.TryGetValue(type, out var list)) return list;
                list = new List<PortDefinition>();
                var chain = new List<Type>();
                for (var t = type; t != null && t != typeof(Node); t = t.BaseType) chain.Insert(0, t);
                foreach (var t in chain)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (list.Any(d => d.field.Name == f.Name)) continue;
                        var input = f.GetCustomAttribute<InputAttribute>(true);
                        var output = f.GetCustomAttribute<OutputAttribute>(true);
                        if (input != null)
                            list.Add(new PortDefinition { field = f, direction = NodePort.IO.Input, connectionType = input.connectionType, typeConstraint = input.typeConstraint });
                        else if (output != null)
                            list.Add(new PortDefinition { field = f, direction = NodePort.IO.Output, connectionType = output.connectionType, typeConstraint = output.typeConstraint });
                    }
                definitions[type] = list;
                return list;
            }
        }

        [AttributeUsage(AttributeTargets.Field)]
        public class InputAttribute : Attribute
        {
            public ShowBackingValue backingValue;
            public ConnectionType connectionType;
            public TypeConstraint typeConstraint;
            public bool dynamicPortList;

            public InputAttribute(ShowBackingValue backingValue = ShowBackingValue.Unconnected, ConnectionType connectionType = ConnectionType.Multiple,
                TypeConstraint typeConstraint = TypeConstraint.None, bool dynamicPortList = false)
            {
                this.backingValue = backingValue;
                this.connectionType = connectionType;
                this.typeConstraint = typeConstraint;
                this.dynamicPortList = dynamicPortList;
            }
        }

        [AttributeUsage(AttributeTargets.Field)]
        public class OutputAttribute : Attribute
        {
            public ShowBackingValue backingValue;
            public ConnectionType connectionType;
            public TypeConstraint typeConstraint;
            public bool dynamicPortList;

            public OutputAttribute(ShowBackingValue backingValue = ShowBackingValue.Never, ConnectionType connectionType = ConnectionType.Multiple,
                TypeConstraint typeConstraint = TypeConstraint.None, bool dynamicPortList = false)
            {
                this.backingValue = backingValue;
                this.connectionType = connectionType;
                this.typeConstraint = typeConstraint;
                this.dynamicPortList = dynamicPortList;
            }
        }

        /// <summary>Editor menu path of the node (no effect at run time).</summary>
        [AttributeUsage(AttributeTargets.Class)]
        public class CreateNodeMenuAttribute : Attribute
        {
            public string menuName;
            public int order;
            public CreateNodeMenuAttribute(string menuName) { this.menuName = menuName; }
            public CreateNodeMenuAttribute(string menuName, int order) { this.menuName = menuName; this.order = order; }
        }

        /// <summary>Editor tint of the node (no effect at run time).</summary>
        [AttributeUsage(AttributeTargets.Class)]
        public class NodeTintAttribute : Attribute
        {
            public Color color;
            public NodeTintAttribute(string hex)
            {
                var h = (hex ?? "").TrimStart('#');
                float C(int i) => h.Length >= i + 2 ? Convert.ToInt32(h.Substring(i, 2), 16) / 255f : 1f;
                color = new Color(C(0), C(2), C(4));
            }
            public NodeTintAttribute(float r, float g, float b) { color = new Color(r, g, b); }
        }

        /// <summary>Editor width of the node (no effect at run time).</summary>
        [AttributeUsage(AttributeTargets.Class)]
        public class NodeWidthAttribute : Attribute
        {
            public int width;
            public NodeWidthAttribute(int width) { this.width = width; }
        }
    }
}
