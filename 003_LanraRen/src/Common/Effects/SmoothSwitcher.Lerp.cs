namespace LanraRen.Common.Effects
{
	public abstract partial class SmoothSwitcher<TSource, TValue>
	{
		/// <summary>
		/// During a transition, the previous item blended toward the current one by T; otherwise
		/// the current item's own value.
		/// </summary>
		private TValue CurrentLerpValue => TransitionActive ? previous.GetLerpTo(current, T) : current.BaseValue;
	}
}
