/*
 * Stores a serializable condition tree: AtomicCondition nodes wrap one Condition, and And and Or
 * nodes combine their children. Refresh, AllVariables and PerformCheck all recurse through
 * children. The listener uses AllVariables to decide which variables to subscribe to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.Basics.Utils;
using UnityEngine;

namespace LanraRen.Blackboards
{
    [Serializable]
    public class ConditionNode
    {
        public enum Mode
        {
            AtomicCondition,
            And,
            Or
        }

        public Mode mode;
        public Condition self;
        public bool invertExpression;

        public List<ConditionNode> children;

        private bool IsBranch => !IsLeaf;

        public IEnumerable<BlackboardVariable> AllVariables
        {
            get
            {
                if (IsLeaf)
                    return new[] { self.targetVariable };

                // Flattens the leaves' variables lazily, leaving duplicates and nulls for the
                // caller to filter.
                return children.SelectMany(c => c.AllVariables);
            }
        }

        private bool IsLeaf => mode == Mode.AtomicCondition;

        public bool Refresh()
        {
            if (IsLeaf)
            {
                // Switching a node to AtomicCondition drops any subtree it had.
                children.Clear();
                return self.Refresh();
            }

            // A branch refreshes only its children, never its own self condition.
            bool didRefresh = false;
            foreach (var child in children)
            {
                if (child.Refresh())
                {
                    didRefresh = true;
                }
            }
            return didRefresh;
        }

        public bool PerformCheck()
        {
            // Leaves ignore invertExpression; only the Condition's own invert applies to them.
            // Because child.PerformCheck() sits on the left of && and ||, every child is
            // evaluated. An empty And gives true and an empty Or gives false before the XOR. For
            // example, Or over false and true with invertExpression set gives true ^ true = false.
            return mode switch
            {
                Mode.AtomicCondition => self.PerformCheck(),
                Mode.And => children.Aggregate(true, (val, child) => child.PerformCheck() && val) ^ invertExpression,
                Mode.Or => children.Aggregate(false, (val, child) => child.PerformCheck() || val) ^ invertExpression,
                _ => throw new NotImplementedException()
            };
        }
    }
}
