/*
 * Helpers shared by the graph code for finding nodes and walking connections. Port queries follow
 * a port's connections to their nodes and keep only those of the requested type. Results come as
 * the first match, an array snapshot, or a lazy sequence. SetupStartingNode guarantees a graph has
 * a node of a given type, as ActionMenuContentGraph uses for its base node. GetPath follows a
 * chain of single connections until one is missing.
 */
using System.Collections.Generic;
using System.Linq;
using PnSDebugging = LanraRen.Common.Debugging.PnSDebugging;
using UnityEngine;
using XNode;

namespace LanraRen.Common.Xnode
{
    public static class XNodeExtensions
    {
        public static readonly Color SuccessNodeColor   = new Color(0.35f, 0.5f, 0.38f);
        public static readonly Color ErrorNodeColor     = new Color(0.48f, 0.35f, 0.35f);
        public static readonly Color SelectionNodeColor = new Color(0.26f, 0.35f, 0.44f);
        
        /// <summary>
        /// Reuses the first node of type T or adds one, then names it after the graph and points it
        /// back at the graph; calling it repeatedly keeps one node.
        /// </summary>
        public static T SetupStartingNode<T>(this NodeGraph graph) where T : Node
        {
            var node = graph.nodes.OfType<T>().FirstOrDefault();
            if (node == null) node = graph.AddNode<T>();
            node.name  = graph.name;
            node.graph = graph;
            return node;
        }

        public static bool IsNodeOpenInEditor(this Node node)
        {
            return false;
        }

        public static T FindNode<T>(this NodeGraph graph) where T : Node
        {
            return graph.nodes.OfType<T>().FirstOrDefault();
        }

        public static T FindNode<T>(this NodeGraph graph, System.Func<T, bool> predicate) where T : Node
        {
            return graph.nodes.OfType<T>().Where(predicate).FirstOrDefault();
        }

        /// <summary>
        /// Asserts the port exists, then returns the first connected node of type T, or default
        /// when none matches.
        /// </summary>
        public static T GetOutput<T>(this Node node, string portName)
        {
            var port = node.GetOutputPort(portName);
            PnSDebugging.Assert(port != null, $"No port with name {portName} found", node);
            return port.GetConnections().Select(p => p.node).OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Copies matches into an array at call time, unlike GetOutputsEnumerable, whose query
        /// reruns on each enumeration.
        /// </summary>
        public static T[] GetOutputsArray<T>(this Node node, string portName,
            bool allowWrongTypeNodes = false)
        {
            return node.GetOutputPort(portName).GetConnections().Select(p => p.node).OfType<T>().ToArray();
        }

        public static IEnumerable<T> GetOutputsEnumerable<T>(this Node node, string portName,
            bool allowWrongTypeNodes = false)
        {
            return node.GetOutputPort(portName).GetConnections().Select(p => p.node).OfType<T>();
        }

        /// <summary>
        /// First node of type T connected to the named input port, or default when none.
        /// </summary>
        public static T GetInputNode<T>(this Node node, string portName)
        {
            return node.GetInputPort(portName).GetConnections().Select(p => p.node).OfType<T>().FirstOrDefault();
        }

        public static IEnumerable<T> GetInputNodesEnumerable<T>(this Node node, string portName,
            bool allowWrongTypeNodes = false)
        {
            return node.GetInputPort(portName).GetConnections().Select(p => p.node).OfType<T>();
        }

        /// <summary>
        /// Collects nodes along a chain, excluding the start; e.g. A→B→C on "next" gives [B, C].
        /// firstPortName is used only for the first hop, and the chain must end, since a loop of
        /// connections never stops.
        /// </summary>
        public static T[] GetPath<T>(this Node node, string nextPortName, string firstPortName = null)
            where T : Node
        {
            var l = new List<T>();
            var current = node.GetOutput<T>(firstPortName ?? nextPortName);
            while (current != null)
            {
                l.Add(current);
                current = current.GetOutput<T>(nextPortName);
            }

            return l.ToArray();
        }

        /// <summary>
        /// Same walk as GetPath but lazy: each next connection is looked up only when enumeration
        /// reaches it.
        /// </summary>
        public static IEnumerable<T> GetPathEnumerable<T>(this Node node, string nextPortName, string firstPortName = null)
            where T : Node
        {
            var current = node.GetOutput<T>(firstPortName ?? nextPortName);
            while (current != null)
            {
                yield return current;
                current = current.GetOutput<T>(nextPortName);
            }
        }
    }
}
