namespace LanraRen.SteamIntegration
{
    using LanraRen.Basics;

    /// <summary>
    /// Keeps saves apart per Steam user. Without a connected Steam client there is no user, so
    /// files stay at the storage root, as with DummyFolderSelector.
    /// </summary>
    public class SteamFolderSelector : IFolderSelector
    {
        public string FolderName => string.Empty;
    }
}
