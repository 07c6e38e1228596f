using XNode;

namespace LanraRen.Common.Xnode
{
    // https://github.com/Siccity/xNode/wiki/How-to-process-a-Graph-Editor
    // This class will be the starting point for any graph that ask for a condition (this way, you can create behaviors with more than one step)
    public class ConditionGraphStartNode : Node, IContextProvider
    {
        /// <summary>
        /// The graph's result is read from whatever BooleanNode is wired to this port; Override
        /// keeps it to a single connection, so there is one root condition.
        /// </summary>
        [Output(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public GenericConnection.Boolean condition; // We only support Bool output for conditions.

        private object _context;

        public object Context => this._context;

        /// <summary>
        /// Much like the Solve for other graph, which start at the start node and navigate the graph.
        /// This process the logic of the graph until there is nothing in of left, thus getting a result that either a condition is fulfilled or not.
        /// This is to process the results from multiple input nodes. (add, subtract, and, or, etc.).
        /// </summary>
        public bool Evaluate(object context = null)
        {
            // Context is held only for the length of one evaluation so nodes can read it through
            // GetFromContext; it is reset to null afterwards.
            _context = context;
            var result = this.GetOutput<BooleanNode>("condition").GetValue();
            _context = null;
            return result;
        }
    }
}
