
/*
 * Action cost that checks and spends a fixed amount of the player's body stamina.
 * ConcreteActionNodeBase calls CanCollect in Check and calls Collect once the action is triggered.
 */
namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class StaminaCost : IActionCost
    {
        private float staminaCost;
        
        public StaminaCost(float staminaCost)
        {
            this.staminaCost = staminaCost;
        }
        
        public bool CanCollect(ActionContext context)
        {
            return context.player.Body.stamina.CanSpend(staminaCost);
        }

        public void Collect(ActionContext context)
        {
            context.player.Body.stamina.TrySpend(staminaCost);
        }
    }
}
