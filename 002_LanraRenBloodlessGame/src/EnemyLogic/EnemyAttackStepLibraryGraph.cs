/*
 * A graph asset that holds attack presets, looks them up by id and lists their ids. It also
 * supplies the ids of `animationsRef` to `IIdSetSource`, refreshing them on validation.
 */
namespace LanraRen.BloodlessGame.EnemyLogic
{
    using System.Linq;
    using LanraRen.Common.Animation;
    using LanraRen.Common.Xnode;
    using UnityEngine;
    using global::XNode;

    [CreateAssetMenu(menuName = "Bloodless/Enemy/Attack Step Library Graph")]
    [NodeGraph.RequireNode(typeof(EnemyAttackPreset))]
    public class EnemyAttackStepLibraryGraph : NodeGraph, IIdSetSource
    {
        public AnimationSetup animationsRef;

        private string[] animationIds;

        private void OnValidate()
        {
            RefreshStartingNodeData();
        }

        private void RefreshStartingNodeData()
        {
            // With no animation setup, the id list becomes null.
            if (animationsRef != null)
                animationIds = animationsRef.entries.Select(e => e.id).ToArray();
            else
                animationIds = null;
        }

        public EnemyAttackPreset GetAttackPreset(string id)
        {
            // Returns the first preset with a matching id in node order, so a duplicate id
            // resolves to the earlier node. The result is null when there is no match.
            return nodes.OfType<EnemyAttackPreset>().FirstOrDefault(p => p.id == id);
        }

        public string[] GetAttackIds()
        {
            return nodes.OfType<EnemyAttackPreset>().Select(n => n.id).ToArray();
        }

        string[] IIdSetSource.GetIds()
        {
            return animationIds;
        }
    }
}
