// Stand-in for Steamworks.NET (Steamworks): SteamUser and SteamUtils, the signed-in user and the app.
namespace Steamworks
{
    public static class SteamUser
    {
        // The local client's user: an ordinary player's account, none of the developer ids that
        // DuckSeasonManager lists.
        internal const ulong LocalUserId = 76561198012345678UL;

        public static CSteamID GetSteamID()
        {
            return new CSteamID(LocalUserId);
        }
    }

    public static class SteamUtils
    {
        // The app the local client runs (Steam's public test app id).
        internal const uint LocalAppId = 480;

        public static AppId_t GetAppID()
        {
            return new AppId_t(LocalAppId);
        }
    }
}
