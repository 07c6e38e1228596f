// Working replacement of the XNode library: NodePort, one end of the connections between nodes (stored by node and port name).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace XNode
{
    [Serializable]
    public class NodePort
    {
        public enum IO { Input, Output }

        [SerializeField] private string _fieldName;
        [SerializeField] private Node _node;
        [SerializeField] private string _typeQualifiedName;
        [SerializeField] private IO _direction;
        [SerializeField] private Node.ConnectionType _connectionType;
        [SerializeField] private List<PortConnection> connections = new List<PortConnection>();
        [NonSerialized] private Type valueType;

        private NodePort() { }

        public NodePort(string fieldName, Type type, IO direction, Node.ConnectionType connectionType, Node node)
        {
            _fieldName = fieldName;
            _node = node;
            Redefine(type, direction, connectionType, node);
        }

        internal void Redefine(Type type, IO direction, Node.ConnectionType connectionType, Node node)
        {
            ValueType = type;
            _direction = direction;
            _connectionType = connectionType;
            _node = node;
            if (connections == null) connections = new List<PortConnection>();
        }

        public string fieldName => _fieldName;
        public Node node => _node;
        public IO direction => _direction;
        public Node.ConnectionType connectionType => _connectionType;
        public bool IsInput => _direction == IO.Input;
        public bool IsOutput => _direction == IO.Output;
        public int ConnectionCount => connections.Count;
        public bool IsConnected => connections.Count != 0;

        public Type ValueType
        {
            get
            {
                if (valueType == null && !string.IsNullOrEmpty(_typeQualifiedName)) valueType = Type.GetType(_typeQualifiedName, false);
                return valueType;
            }
            set
            {
                valueType = value;
                _typeQualifiedName = value?.AssemblyQualifiedName;
            }
        }

        /// <summary>The i-th connected port; a connection whose node or port is gone is dropped and gives null.</summary>
        public NodePort GetConnection(int i)
        {
            var port = connections[i]?.Port;
            if (port == null) connections.RemoveAt(i);
            return port;
        }

        public List<NodePort> GetConnections()
        {
            var result = new List<NodePort>();
            foreach (var c in connections)
            {
                var port = c?.Port;
                if (port != null) result.Add(port);
            }
            return result;
        }

        public bool IsConnectedTo(NodePort port)
        {
            foreach (var c in connections)
                if (c != null && c.Port == port) return true;
            return false;
        }

        /// <summary>Connects an output to an input (either side may call); an Override end drops its earlier connection first.</summary>
        public void Connect(NodePort port)
        {
            if (port == null) { Debug.LogWarning("Cannot connect to null port"); return; }
            if (port == this) { Debug.LogWarning("Cannot connect port to self."); return; }
            if (IsConnectedTo(port)) { Debug.LogWarning("Port already connected."); return; }
            if (direction == port.direction) { Debug.LogWarning("Cannot connect two " + (IsInput ? "input" : "output") + " connections"); return; }
            if (port.connectionType == Node.ConnectionType.Override && port.ConnectionCount != 0) port.ClearConnections();
            if (connectionType == Node.ConnectionType.Override && ConnectionCount != 0) ClearConnections();
            // XNode calls OnCreateConnection on both nodes after linking; here neither node is
            // told of the new connection.
            connections.Add(new PortConnection(port));
            port.connections.Add(new PortConnection(this));
        }

        public void Disconnect(NodePort port)
        {
            if (port == null) return;
            // Neither node is told of the removal here; XNode calls OnRemoveConnection on both
            // nodes.
            connections.RemoveAll(c => c == null || c.Port == port);
            port.connections.RemoveAll(c => c == null || c.Port == this);
        }

        public void ClearConnections()
        {
            foreach (var port in GetConnections()) Disconnect(port);
            connections.Clear();
        }

        [Serializable]
        private class PortConnection
        {
            [SerializeField] public string fieldName;
            [SerializeField] public Node node;

            public PortConnection(NodePort port)
            {
                node = port.node;
                fieldName = port.fieldName;
            }

            public PortConnection() { }

            public NodePort Port => node == null || string.IsNullOrEmpty(fieldName) ? null : node.GetPort(fieldName);
        }
    }
}
