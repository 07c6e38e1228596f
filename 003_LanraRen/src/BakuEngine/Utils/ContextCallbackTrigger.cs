using System;

namespace LanraRen.BakuEngine.Utils
{
    /// <summary>
    /// Something that happens when an interaction fires (held with [SerializeReference], so each
    /// subclass is picked in the inspector). Fire must call callback once it is done.
    /// </summary>
    [Serializable]
    public abstract class ContextCallbackTrigger
    {
        public abstract void Fire(CallbackContext context, Action callback);
    }
}
