// Working replacement of the XNode library: NodeGraph (a ScriptableObject holding nodes) and SceneGraph<T>.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace XNode
{
    public abstract class NodeGraph : ScriptableObject
    {
        [SerializeField] public List<Node> nodes = new List<Node>();

        public T AddNode<T>() where T : Node => AddNode(typeof(T)) as T;

        /// <summary>Creates a node of the given type in this graph (its graph is already set when its Init runs).</summary>
        public virtual Node AddNode(Type type)
        {
            Node.graphBeingBuilt = this;
            Node node;
            try { node = (Node)CreateInstance(type); }
            finally { Node.graphBeingBuilt = null; }
            node.graph = this;
            nodes.Add(node);
            return node;
        }

        /// <summary>Node types the graph editor always keeps in the graph (no effect at run time).</summary>
        [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
        public class RequireNodeAttribute : Attribute
        {
            public RequireNodeAttribute(params Type[] types) { }
        }
    }

    /// <summary>A component that holds a graph for a scene.</summary>
    public class SceneGraph<T> : MonoBehaviour where T : NodeGraph
    {
        public T graph;
    }
}
