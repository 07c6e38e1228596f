/*
 * A trap whose action command comes from an assigned CommandGraph, which receives this trap as
 * context; TrapBase wraps it in the active and inactive events.
 */
using JammerTools.Commands;
using LanraRen.Common;
using LanraRen.Common.CommandGraphs;
using LanraRen.BloodlessGame.EnemyLogic;
using UnityEngine;

namespace LanraRen.BloodlessGame.Combat
{
    public class GraphBasedTrap : TrapBase
    {
        public CommandGraph graph;

        protected override Command GenerateActionCommand()
        {
            return graph.GenerateCommand(this);
        }
    }
}
