/*
 * A node graph asset holding one ActionQueueSetupNode, through whose outputs it reaches the
 * context getter, score and block nodes that ActionQueue calls. GetScore and GetIsBlocked put the
 * given context in Context for the length of one evaluation and clear it afterwards, so nodes can
 * read the context only while they are being evaluated. GetContextFor builds an entry's context
 * from the actor's registered object, or from the actor itself.
 */
using System;
using System.Linq;
using LanraRen.Common.Xnode;
using UnityEngine;
using XNode;

namespace LanraRen.Common.AI
{
    [CreateAssetMenu(menuName = "Common/AI/ActionQueueSetup")]
    [NodeGraph.RequireNode(typeof(ActionQueueSetupNode))]
    public class ActionQueueSetup : NodeGraph, IContextProvider
    {
        public ActionQueueSetupNode SetupNode { get; private set; }

        private ContextGetterNode ContextGetterNode { get; set; }

        private FloatNodeBase ScoreNode { get; set; }

        private BooleanNode BlockNode { get; set; }
        
        public object Context { get; set; }
        
        private void OnValidate()
        {
            // First throws if the graph has no setup node; OnEnable uses FirstOrDefault and leaves
            // the node references unset instead.
            SetupNode = nodes.OfType<ActionQueueSetupNode>().First();
            SetupNode.name = name;
        }

        private void OnEnable()
        {
            SetupNode = nodes.OfType<ActionQueueSetupNode>().FirstOrDefault();
            if (SetupNode == null)
                return;
            ContextGetterNode = SetupNode.GetOutput<ContextGetterNode>("contextGetter");
            ScoreNode = SetupNode.GetOutput<FloatNodeBase>("scoreFunction");
            BlockNode = SetupNode.GetOutput<BooleanNode>("blockCondition");
        }

        public float GetScore(object context)
        {
            Context = context;
            // A score node must be connected; unlike the block node, null is not handled.
            float value = ScoreNode.GetValue();
            Context = null;
            return value;
        }

        public bool GetIsBlocked(object context)
        {
            Context = context;
            // With no block node connected the queue is never blocked by the graph.
            bool value = BlockNode?.GetValue() ?? false;
            Context = null;
            return value;
        }

        public object GetContextFor(ActionQueueActor actor)
        {
            return ContextGetterNode.GetContextFor(actor.ActorObject ?? actor);
        }

        [Serializable]
        public class ContextGetter
        {
            
        }
    }
}
