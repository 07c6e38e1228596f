/*
 * Prompt states a quest can be in: nothing, available, in progress.
 */
namespace LanraRen.BloodlessGame.Quests
{
    public enum QuestPromptStates
    {
        Nothing,
        Available,
        InProgress,
    }
}
