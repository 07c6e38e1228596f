// Plain stand-in of the Steamworks API (Steam client, a host service): the Steam client is not running here, so Init
// fails and every call answers as Steam does when it is not initialized.
namespace Steamworks
{
    public struct CSteamID
    {
        public ulong m_SteamID;
        public override string ToString() => m_SteamID.ToString();
    }

    public static class SteamAPI
    {
        public static bool Init() => false;
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID() => default;
    }

    public static class SteamUtils
    {
        public static bool IsSteamRunningOnSteamDeck() => false;
    }

    public static class SteamUserStats
    {
        public static bool SetAchievement(string name) => false;
        public static bool ClearAchievement(string name) => false;
        public static bool StoreStats() => false;
    }
}
