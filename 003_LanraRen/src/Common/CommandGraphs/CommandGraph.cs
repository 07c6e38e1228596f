using System;
using System.Linq;
using JammerTools.Commands;
using UnityEngine;
using XNode;

namespace LanraRen.Common.CommandGraphs
{
    /// <summary>
    /// A graph of command nodes chained through their "previous"/"next" ports. Every chain that
    /// starts at a node with nothing before it runs as a sequence; the chains run in parallel.
    /// </summary>
    [CreateAssetMenu(menuName = "Common/Command Graph")]
    public class CommandGraph : NodeGraph
    {
        /// <summary>
        /// Port type of the connections between command nodes.
        /// </summary>
        [Serializable]
        public class NodeConnection { }

        /// <summary>
        /// The context is the object the commands act on and run their coroutines on.
        /// </summary>
        public Command GenerateCommand(MonoBehaviour context)
        {
            var chains = nodes.OfType<CommandNodeBase>()
                .Where(n => n.IsChainStart)
                .Select(n => n.GenerateCommand(context))
                .ToArray();

            return chains.Length == 1 ? chains[0] : Command.Parallel(chains);
        }
    }
}
