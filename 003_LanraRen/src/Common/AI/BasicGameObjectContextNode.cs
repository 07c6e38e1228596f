/*
 * Builds an entry's context from the actor's GameObject; the actor object must be a MonoBehaviour,
 * or the cast throws an InvalidCastException.
 */
using UnityEngine;

namespace LanraRen.Common.AI
{
    public class BasicGameObjectContextNode : ContextGetterNode
    {
        public override object GetContextFor(object actor)
        {
            return new Xnode.BasicGameObjectContext(((MonoBehaviour)actor).gameObject);
        }
    }
}
