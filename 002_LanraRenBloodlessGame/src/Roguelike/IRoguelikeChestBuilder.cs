using LanraRen.BakuEngine.Utils;

namespace LanraRen.BloodlessGame.Roguelike
{
    /// <summary>
    /// Scene part that holds the reward given when the room's chest is opened.
    /// </summary>
    public interface IRoguelikeChestBuilder
    {
        ContextCallbackTrigger ChestReward { get; set; }
    }
}
