namespace LanraRen.SteamIntegration
{
    using LanraRen.Basics;
    using Steamworks;

    /// <summary>
    /// Keeps saves apart per Steam user. Without a connected Steam client there is no user, so
    /// files stay at the storage root, as with DummyFolderSelector.
    /// </summary>
    public class SteamFolderSelector : IFolderSelector
    {
        public string FolderName =>
            SteamIntegrationManager.HasInstance && SteamIntegrationManager.Instance.Connected ? SteamUser.GetSteamID().ToString() : string.Empty;
    }
}
