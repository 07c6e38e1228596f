/*
 * Quest pin node whose pin ID is typed in by hand.
 */
using XNode;

namespace LanraRen.BloodlessGame.Quests
{
    [CreateNodeMenu("BloodlessGame/Quest Pins/Manual")]
    public class ManualQuestPinNode : QuestPinNodeBase
    {
        public string id;

        public override string ID => id;
    }
}
