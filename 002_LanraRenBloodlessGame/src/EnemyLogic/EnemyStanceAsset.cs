/*
 * Node-graph asset describing one enemy stance: health, endurance and stun tuning, visual effects,
 * movement and action styles, and the attack nodes wired to its starting node. OnEnable creates
 * that starting node and the tag set. Later calls read the nodes connected to its "responses" and
 * "basicAttacks" ports and turn each into a per-enemy EnemyResponse or AttackPlan. An
 * EnemyAIContext can be attached through SetContext and is exposed untyped through
 * IContextProvider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using JammerTools.Common;
using NPBehave;
using LanraRen.BloodlessGame.StanceNodes;
using LanraRen.Common.Movement;
using LanraRen.Common.Utils;
using LanraRen.Common.Xnode;
using UnityEngine;
using XNode;
using Random = NPBehave.Random;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [NodeGraph.RequireNode(typeof(EnemyStanceNode))]
    [CreateAssetMenu(menuName = "Bloodless/Enemy/Stance")]
    public class EnemyStanceAsset : NodeGraph, IContextProvider
    {
        public int Health = 1;

        public float enduranceStamina = 2;
        public float enduranceStaminaRegen = 0.2f;
        public float enduranceStaminaHoldTime = 1f;
        public float onHitEnduranceHeal = 8f;
        public float stunTime = 2f;
        public float impactArmor = 2f;
        public float cooldownTime = 5f;
        public float cooldownVariation = 1f;

        public bool disarmMatchesFlip;
        public string disarmPaticlesSpawnPivotOverride;
        
        public GameObject disarmParticle;
        public GameObject perfectDisarmParticle;
        public int disarmParticleCount = 1;
        public bool waitsForTurn;

        public int priorityRank = 1;

        public string[] startTriggers;

        public EnemyBarPreset staminaBarPreset;
        public EnemyAIRuleset aiRuleset;

        [SerializeField] private string[] _tags;
        public HashSet<string> tags { get; private set; }

        public MovementStyle defaultMovementStyle;
        public EnemyActionStyle defaultActionStyle;
        
        public GenericDictionary<string, MovementStyle> movementStyleOverrides;
        public GenericDictionary<string,EnemyActionStyle> actionStyleOverrides;

        void OnEnable()
        {
            BaseNode = this.SetupStartingNode<EnemyStanceNode>();
            // Tags are copied into a set on each enable, so edits to _tags take effect only after
            // the asset is enabled again.
            tags = new HashSet<string>(_tags);
        }

        void OnValidate()
        {

        }

        public EnemyStanceInstance BuildStance(EnemyImpl user) => new EnemyStanceInstance(user, this);

        public IEnumerable<EnemyResponse> GenerateReponses(EnemyImpl user)
        {
            // Select is deferred, so each enumeration of the returned sequence builds new response
            // instances.
            return GetResponseNodes().Select(node => node.GenerateInstance(user));
        }

        public AttackPlan[] GenerateAttackPlans(EnemyImpl user)
        {
            // ToArray builds the plans immediately, one for each connected basic attack node.
            return GetBasicAttackNodes().Select(p => p.GeneratePlan(user)).ToArray();
        }
        
        /// <summary>
        /// NonSerialized caches start empty on every load. An empty array doubles as the "not yet
        /// read" marker, so a stance with no connected nodes repeats the port lookup on each call.
        /// </summary>
        [NonSerialized] ResponseAttackNode[] responseNodesCache = new ResponseAttackNode[0];
        [NonSerialized] BasicAttackNode[] basicAttackNodesCache = new BasicAttackNode[0];
        
        IEnumerable<ResponseAttackNode> GetResponseNodes()
        {
            if (responseNodesCache.Length == 0)
                responseNodesCache = BaseNode.GetOutputPort("responses").GetConnections()
                    .Select(p => p.node)
                    .OfType<ResponseAttackNode>()
                    .ToArray();
            return responseNodesCache;
        }

        IEnumerable<BasicAttackNode> GetBasicAttackNodes()
        {
            if (basicAttackNodesCache.Length == 0)
                basicAttackNodesCache = BaseNode.GetOutputPort("basicAttacks").GetConnections()
                    .Select(p => p.node)
                    .OfType<BasicAttackNode>()
                    .ToArray();
            return basicAttackNodesCache;
        }

        public EnemyStanceNode BaseNode { get; private set; }

        public EnemyAIContext Context { get; private set; }
        object IContextProvider.Context => Context;

        public void SetContext(EnemyAIContext context) => Context = context;
    }
}
