/*
 * Serves as a base for boolean nodes that fetch an item of type T with GetFromContext and test it,
 * with invert flipping the result.
 */
using XNode;

namespace LanraRen.Common.Xnode
{
    public abstract class BooleanGetterNode<T> : BooleanNode
    {
        public bool invert;
        protected abstract bool Evaluate(T item);

        protected override void Init()
        {
            base.Init();
        }

        public override bool GetValue()
        {
            var item = this.GetFromContext<T>();

            return Evaluate(item) ^ invert;
        }
    }
}
