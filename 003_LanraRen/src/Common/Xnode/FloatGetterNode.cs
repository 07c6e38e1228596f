/*
 * Base for float nodes computed from a context item: GetValue fetches a T from the graph context
 * and passes it to Evaluate.
 */
namespace LanraRen.Common.Xnode
{
    public abstract class FloatGetterNode<T> : FloatNodeBase
    {
        protected abstract float Evaluate(T item);

        protected override void Init()
        {
            base.Init();
        }

        public override float GetValue() => Evaluate(this.GetFromContext<T>());
    }
}
