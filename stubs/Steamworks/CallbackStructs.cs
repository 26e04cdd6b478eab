// Stand-in for Steamworks.NET (Steamworks): the callback and call-result structs that src/ reads, with the fields it reads.
namespace Steamworks
{
    // After SteamUserStats.RequestCurrentStats: the user's stats and achievements are loaded.
    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    // After SteamUserStats.StoreStats: the stats were written.
    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    // After SteamUserStats.StoreStats, once for each achievement unlocked since the last store.
    // A max progress of 0 means a full unlock.
    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    // The overlay opened (m_bActive 1) or closed (0).
    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    // Result of SteamUserStats.FindLeaderboard.
    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    // Result of SteamUserStats.UploadLeaderboardScore.
    public struct LeaderboardScoreUploaded_t
    {
        public byte m_bSuccess;
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bScoreChanged;
    }

    // Result of SteamUserStats.DownloadLeaderboardEntries(ForUsers).
    public struct LeaderboardScoresDownloaded_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
        public int m_cEntryCount;
    }
}
