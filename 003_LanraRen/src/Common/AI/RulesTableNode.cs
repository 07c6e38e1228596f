/*
 * Node types for a rules table graph: a base node links to rules, each rule has one boolean
 * condition and any number of result nodes, and each result has a layer and is told when it is
 * selected or deselected. GetRuleNodes returns rules by ascending editor y position, so their
 * order follows the graph layout. Check evaluates only the rule's own condition; choosing results
 * from the rules is left to the caller.
 */
using System.Linq;
using LanraRen.Blackboards;
using LanraRen.Common.Xnode;
using XNode;
using Condition = LanraRen.Blackboards.Condition;

namespace LanraRen.Common.AI
{
    public abstract class ResultNode : Node
    {
        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public RulesTableConnections.Result owner;

        public abstract string layer { get; }

        public abstract void OnSelected();
        
        public abstract void OnDeselected();
    }
    
    public class RuleNode : Node
    {
        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public RulesTableConnections.Rule owner;
        
        [Output(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public GenericConnection.Boolean condition;
        
        [Output(connectionType = ConnectionType.Multiple, typeConstraint = TypeConstraint.Strict)]
        public RulesTableConnections.Result results;

        public System.Collections.Generic.IEnumerable<ResultNode> GetResultNodes()
        {
            return this.GetOutputsEnumerable<ResultNode>("results");
        }

        public bool Check()
        {
            // GetValue is called on whatever is connected, so each rule needs a condition node.
            var condition = this.GetOutput<BooleanNode>("condition");
            return condition.GetValue();
        }
    }

    public class RulesTableBaseNode : Node
    {
        [Output(connectionType = ConnectionType.Multiple, typeConstraint = TypeConstraint.Strict)]
        public RulesTableConnections.Rule rules;

        public RuleNode[] GetRuleNodes()
        {
            // Moving a rule node in the editor changes its place in this order.
            return this.GetOutputsEnumerable<RuleNode>("rules").OrderBy(r => r.position.y).ToArray();
        }
    }
}
