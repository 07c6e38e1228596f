/*
 * Components expose a QuestRunner, and the trigger subclass passes its quest to that runner's
 * OnQuestTriggered when it fires.
 */
using UnityEngine;

namespace LanraRen.Common.Quests
{
    public abstract class QuestContextBase : MonoBehaviour
    {
        public abstract QuestRunner GetQuestRunner();
    }

    public abstract class QuestTriggerBase : JammerTools.Common.MonoTrigger
    {
        public QuestAsset quest;
        
        protected abstract QuestRunner GetQuestRunner();

        protected override void OnTriggered() => GetQuestRunner().OnQuestTriggered(quest);
    }
}
