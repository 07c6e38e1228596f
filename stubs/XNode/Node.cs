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
        /// <summary>
        /// XNode's enum also has Always, which shows the backing value even when the port is
        /// connected; this stub has no such member.
        /// </summary>
        public enum ShowBackingValue { Never, Unconnected }
        public enum ConnectionType { Multiple, Override }
        public enum TypeConstraint { None, Inherited, Strict }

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
                if (port == null) ports.Add(new NodePort(def.field.Name, def.field.FieldType, def.direction, def.connectionType, this));
                else port.Redefine(def.field.FieldType, def.direction, def.connectionType, this);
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

        struct PortDefinition
        {
            public FieldInfo field;
            public NodePort.IO direction;
            public ConnectionType connectionType;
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
                            list.Add(new PortDefinition { field = f, direction = NodePort.IO.Input, connectionType = input.connectionType });
                        else if (output != null)
                            list.Add(new PortDefinition { field = f, direction = NodePort.IO.Output, connectionType = output.connectionType });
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

            public InputAttribute(ShowBackingValue backingValue = ShowBackingValue.Unconnected, ConnectionType connectionType = ConnectionType.Multiple)
            {
                this.backingValue = backingValue;
                this.connectionType = connectionType;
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
                TypeConstraint typeConstraint = TypeConstraint.None)
            {
                this.backingValue = backingValue;
                this.connectionType = connectionType;
                this.typeConstraint = typeConstraint;
            }
        }

        /// <summary>Editor menu path of the node (no effect at run time).</summary>
        [AttributeUsage(AttributeTargets.Class)]
        public class CreateNodeMenuAttribute : Attribute
        {
            /// <summary>
            /// The menu name is dropped here; XNode's attribute keeps it in a public menuName
            /// field.
            /// </summary>
            public CreateNodeMenuAttribute(string menuName) { }
        }

        /// <summary>Editor tint of the node (no effect at run time).</summary>
        [AttributeUsage(AttributeTargets.Class)]
        public class NodeTintAttribute : Attribute
        {
            /// <summary>
            /// The hex colour is neither parsed nor kept here; XNode's attribute holds it as a
            /// Color.
            /// </summary>
            public NodeTintAttribute(string hex) { }
        }

        /// <summary>Editor width of the node (no effect at run time).</summary>
        [AttributeUsage(AttributeTargets.Class)]
        public class NodeWidthAttribute : Attribute
        {
            /// <summary>
            /// The width is not kept here; XNode's attribute stores it in a public width field.
            /// </summary>
            public NodeWidthAttribute(int width) { }
        }
    }
}
