using System;
using System.Linq;
using XNode;
using IContextProvider = LanraRen.Common.Xnode.IContextProvider;

namespace LanraRen.Common.Xnode
{
    public static class ContextExtensions
    {
        /// <summary>
        /// Sets the context, runs the action, then sets it back to default. An exception thrown by
        /// the action skips the reset.
        /// </summary>
        public static void WrapWithContext<T>(this IContextProvider<T> me, T context, Action action)
        {
            me.Context = context;
            action.Invoke();
            me.Context = default;
        }

        public static T GetFromContext<T>(this Node me)
        {
            // for now, we will have the Owner class in charge of the Context itself. We prevent the graph from having to support it directly.
            // A graph that is no IContextProvider, such as a condition graph, holds the context on
            // its start node. An IContext<T> wrapper is checked before a bare T.
            var graph = me.graph as IContextProvider ?? me.graph.nodes.OfType<ConditionGraphStartNode>().FirstOrDefault();
            if (graph.Context is IContext<T> context)
            {
                return context.item;
            }
            else if (graph.Context is T item)
            {
                return item;
            }
            else
            {
                // A context of the wrong type is reported here, naming the node type and the type
                // it expected.
                throw new ArgumentException(
                    $"Incorrect Context setup for {me.GetType().Name}. " +
                    $"It Requires a context of type {typeof(T).Name}");
            }
        }
    }
}
