/*
 * Quest graph node for one achievement, holding an Id and a final flag and exposed through the
 * achievement interface; in the editor it renames itself after its Id.
 */
using LanraRen.Common.Xnode;
using XNode;

namespace LanraRen.Common.Quests.Achievements
{
    [Node.NodeWidth(300)]
    public class AchievementNode : XNode.Node, Basics.Achievements.IAchievement
    {
        public string idGeneral;

        public bool isFinal;

        /// <summary>
        /// Runs only while the node's graph is open in the editor, and assigns the name only when
        /// it differs, so an empty Id gives the plain name.
        /// </summary>
        private void OnValidate()
        {
            if(!this.IsNodeOpenInEditor()) return;
            
            string targetName = string.IsNullOrEmpty(idGeneral) ? "Achievement" : "Achievement - " + idGeneral;
            if (name != targetName)
                name = targetName;
        }

        string Basics.Achievements.IAchievement.idGeneral => idGeneral;
        UnityEngine.Object Basics.Achievements.IAchievement.obj => this;
        string Basics.Achievements.IAchievement.name => name;
    }
}
