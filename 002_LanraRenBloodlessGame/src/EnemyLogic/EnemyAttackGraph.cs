/*
 * A graph asset for one enemy attack that always contains an `AttackAssetStartingNode`, whose
 * "first" output leads to the first action node. It caches the animation ids of the starting
 * node's animation setup for `IIdSetSource`, refreshing them on validation. It also turns the
 * graph into a behaviour tree on the user's blackboard that runs the built first layer and then
 * `FinishAction`.
 */
namespace LanraRen.BloodlessGame.EnemyLogic
{
    using System.Linq;
    using LanraRen.Common.Animation;
    using LanraRen.Common.Xnode;
    using UnityEngine;
    using global::XNode;

    [CreateAssetMenu(menuName = "Bloodless/Enemy/Attack Graph")]
    [NodeGraph.RequireNode(typeof(AttackAssetStartingNode))]
    public class EnemyAttackGraph : NodeGraph, IIdSetSource
    {
        [SerializeField]
        private bool shoveCancel;

        [System.NonSerialized]
        private string[] animationIds;

        public AttackAssetStartingNode start { get; private set; }

        private void OnEnable()
        {
            // Creates the starting node on load when the asset has none yet.
            if (start == null)
                start = this.SetupStartingNode<AttackAssetStartingNode>();
        }

        private void OnValidate()
        {
            RefreshStartingNodeData();
        }

        public void RefreshStartingNodeData()
        {
            if (start == null)
                start = this.SetupStartingNode<AttackAssetStartingNode>();

            // With no animation setup, the cached id list becomes null rather than empty.
            if (start.animationsRef != null)
                animationIds = start.animationsRef.entries.Select(e => e.id).ToArray();
            else
                animationIds = null;
        }

        public NPBehave.Root GenerateBehaviourTree(EnemyImpl user)
        {
            var firsHit = start.GetOutputPort("first");
            // `FinishAction` runs only if the built layer succeeds, because the steps sit in a
            // `Sequence`.
            return new NPBehave.Root(user.Blackboard,
                new NPBehave.Sequence(
                    EnemyAttackGraphUtils.BuildBTLayer(user, firsHit, isFirst: true),
                    new FinishAction(user)
                ));
        }

        string[] IIdSetSource.GetIds()
        {
            return animationIds;
        }

        /// <summary>
        /// Takes the first connection of the "first" port; the result is null if that node is not
        /// an `ActionNodeBase`.
        /// </summary>
        public ActionNodeBase firsHit => start.GetOutputPort("first").GetConnection(0).node as ActionNodeBase;
    }
}
