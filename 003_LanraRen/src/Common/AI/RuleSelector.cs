/*
 * Chooses one result node per named layer from a rule table and notifies results when that choice
 * changes. The constructor walks the table's base node once and gathers every layer named by any
 * rule's results, each starting empty. Refresh and Disable set the table context to the selector's
 * context, run node callbacks, then reset it to default.
 */
using LanraRen.Common.Xnode;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XNode;

namespace LanraRen.Common.AI
{
    public class RuleSelector<TTable, TSel, TContext> where TTable : RulesTable<TTable, TSel, TContext>
                                                      where TSel : RuleSelector<TTable, TSel, TContext>
    {
        private RuleNode[] ruleNodes;
        protected Dictionary<string, ResultNode> layers;

        private TTable table;
        private TContext context;

        /// <summary>
        /// Old and new result pairs from the last evaluation; either side may be null.
        /// </summary>
        private List<(ResultNode, ResultNode)> changes;

        public RuleSelector(TTable table, TContext context)
        {
            this.table = table;
            this.context = context;
            changes = new();

            BuildLayers();
        }

        public void Disable()
        {
            table.SetContext(context);

            foreach (var(id, result) in layers)
            {
                result?.OnDeselected();
            }

            table.SetContext(default);
        }

        /// <summary>
        /// Returns true when any layer changed, but OnAnyChange runs on every refresh, even with no
        /// changes.
        /// </summary>
        public bool Refresh()
        {
            table.SetContext(context);

            EvaluateRules();
            ApplyRuleChanges();

            table.SetContext(default);

            OnAnyChange();
            return changes.Any();
        }

        protected virtual void OnAnyChange()
        {

        }

        /// <summary>
        /// Rules are checked in array order, and the first passing rule that lists a layer claims
        /// it. For example, if rules A and B both pass and both list "move", "move" takes A's
        /// result, and B only fills layers that A left open.
        /// </summary>
        private void EvaluateRules()
        {
            var pending = new HashSet<string>(layers.Keys);
            changes.Clear();

            foreach (var ruleNode in ruleNodes)
            {
                if (!pending.Any())
                    break;

                if (!ruleNode.Check())
                    continue;

                foreach (var resultNode in ruleNode.GetResultNodes())
                {
                    if (!pending.Contains(resultNode.layer))
                        continue;

                    pending.Remove(resultNode.layer);

                    // A layer that already holds this result is still claimed, but no change is
                    // recorded.
                    if (layers[resultNode.layer] == resultNode)
                        continue;

                    changes.Add((layers[resultNode.layer], resultNode));

                    layers[resultNode.layer] = resultNode;
                }
            }

            // Layers that no passing rule claimed are cleared, recording a change only if they
            // held a result.
            foreach (var key in pending)
            {
                if (layers[key] == null)
                    continue;

                changes.Add((layers[key], null));
                layers[key] = null;
            }
        }

        private void ApplyRuleChanges()
        {
            // Each pair deselects the old result before selecting the new one.
            foreach (var (oldResult, newResult) in changes)
            {
                oldResult?.OnDeselected();
                newResult?.OnSelected();
            }
        }

        private void BuildLayers()
        {
            ruleNodes = table.baseNode.GetRuleNodes();
            layers = new();

            foreach (var node in ruleNodes)
            {
                foreach (var resultNode in node.GetResultNodes())
                {
                    if (!layers.ContainsKey(resultNode.layer))
                        layers.Add(resultNode.layer, null);
                }
            }
        }
    }
}
