/*
 * Base for nodes that turn an actor object into the context an ActionQueue stores with each entry;
 * its input links to the setup node's contextGetter output.
 */
using XNode;

namespace LanraRen.Common.AI
{
    public abstract class ContextGetterNode : Node
    {
        [Input(connectionType = ConnectionType.Override)]
        public ActionQueueSetup.ContextGetter contextGetter;

        public abstract object GetContextFor(object actor);
    }
}
