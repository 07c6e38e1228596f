/*
 * Quest pin node whose pin ID is the scene ID set on the node.
 */
using XNode;

namespace LanraRen.BloodlessGame.Quests
{
    [CreateNodeMenu("BloodlessGame/Quest Pins/Scene")]
    public class SceneQuestPinNode : QuestPinNodeBase
    {
        public string sceneID;

        public override string ID => sceneID;
    }
}
