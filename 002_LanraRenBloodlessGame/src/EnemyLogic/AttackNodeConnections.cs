/*
 * Empty serializable classes used only as port field types. Each kind of link between attack graph
 * nodes (chain, behaviours, properties, steps and step components) gets its own type.
 */
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class AttackNodeConnections
    {
        [System.Serializable]
        public class AttackConnection { }

        [System.Serializable]
        public class AttackBehaviourConnection { }

        [System.Serializable]
        public class AttackPropertyConnection { }

        [System.Serializable]
        public class AttackStepConnection { }

        [System.Serializable]
        public class StepComponentConnection { }
    }
}
