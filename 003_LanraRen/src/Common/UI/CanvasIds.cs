namespace LanraRen.Common.UI
{
    /// <summary>
    /// Ids of the global canvases (GlobalCanvasConfigs entries), for GlobalCanvasManager.GetById.
    /// </summary>
    public static class CanvasIds
    {
        /// <summary>
        /// Canvas for system messages and notifications shown above the game UI.
        /// </summary>
        public const string System = "system";
    }
}
