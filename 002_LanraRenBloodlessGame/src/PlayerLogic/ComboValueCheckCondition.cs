/*
 * Passes while the actions controller's combo value is at most maxValue. With the default of 2, a
 * combo value of 2 passes and 3 fails.
 */
namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class ComboValueCheckCondition : ConditionNodeBase, IActionCondition
	{
		public float maxValue = 2;

		public override IActionCondition GenerateCondition()
		{
			return this;
		}

		bool IActionCondition.Check(ActionContext context)
		{
			return context.actionsController.ComboValue <= maxValue;
		}

		void IActionCondition.OnActionTriggered(ActionContext context)
		{
		}
	}
}
