/*
 * Node graph asset for one skill tree. Its required base node supplies the tree's icon, completion
 * flag and unlock condition.
 */
using UnityEngine;
using LanraRen.Common.Xnode;
using LanraRen.Blackboards;
using LanraRen.Common.Ids;
using XNode;

namespace LanraRen.Common.ItemSystem
{
    [RequireNode(typeof(SkillTreeBaseNode))]
    [CreateAssetMenu(menuName = "Common/Economy/Skill Tree")]
    public class SkillTreeAsset : NodeGraph
    {
        public SkillTreeBaseNode BaseNode { get; private set; }

        public FlagVariable CompletionFlag => BaseNode.completionFlag;

        public Sprite Icon => BaseNode.icon;
        
        private void OnEnable()
        {
            // Looked up on every enable, so BaseNode is set before any property or CheckUnlocked
            // reads it.
            BaseNode = this.SetupStartingNode<SkillTreeBaseNode>();
        }

        public bool CheckUnlocked()
        {
            var port = BaseNode.GetOutput<BooleanNode>(nameof(SkillTreeBaseNode.unlockCondition));
            if (port == null)
            {
                return true;
            }

            return port.GetValue();
        }
    }
}
