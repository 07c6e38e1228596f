/*
 * Base for xNode graphs holding rules, which must contain a RulesTableBaseNode, and which carry
 * the context RuleSelector sets around evaluations.
 */
using LanraRen.Common.Xnode;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XNode;
using static LanraRen.Common.Xnode.GenericConnection;
namespace LanraRen.Common.AI
{
    [NodeGraph.RequireNodeAttribute(typeof(RulesTableBaseNode))]
    public abstract class RulesTable<TTable, TSel, TContext> : NodeGraph, IContextProvider 
                                                                where TTable : RulesTable<TTable, TSel, TContext>
                                                                where TSel : RuleSelector<TTable, TSel, TContext>
    {
        public RulesTableBaseNode baseNode { get; private set; }
        private HashSet<string> layers;

        public TContext Context { get; private set; }
        /// <summary>
        /// Exposes the same context as object, for code that only knows IContextProvider.
        /// </summary>
        object IContextProvider.Context => Context;

        private void OnEnable()
        {
            // Null when the graph has no base node; RuleSelector reads it when constructed.
            baseNode = nodes.OfType<RulesTableBaseNode>().FirstOrDefault();
        }

        protected void Evaluate()
        {

        }

        public void SetContext(TContext context)
        {
            Context = context;
        }
    }

    public static class RulesTableConnections
    {
        /// <summary>
        /// Empty serializable classes whose types alone matter.
        /// </summary>
        [System.Serializable]
        public class Rule { }

        [System.Serializable]
        public class Result { }
    }
}
