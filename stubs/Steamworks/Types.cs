// Stand-in for Steamworks.NET (Steamworks): the id and handle types that src/ uses, plain value holders.
namespace Steamworks
{
    // A Steam account id. ToString gives the 64-bit id in decimal, as DuckSeasonManager compares it.
    public struct CSteamID
    {
        public ulong m_SteamID;

        public CSteamID(ulong id)
        {
            m_SteamID = id;
        }

        public override string ToString()
        {
            return m_SteamID.ToString();
        }
    }

    // An application id, as SteamUtils.GetAppID returns it.
    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }

        public override string ToString()
        {
            return m_AppId.ToString();
        }
    }

    // A game id built from an app id; callbacks carry it as a ulong in m_nGameID.
    public struct CGameID
    {
        public ulong m_GameID;

        public CGameID(AppId_t appId)
        {
            m_GameID = appId.m_AppId;
        }

        public static explicit operator ulong(CGameID id)
        {
            return id.m_GameID;
        }

        public override string ToString()
        {
            return m_GameID.ToString();
        }
    }

    // Handle of an asynchronous call; its result goes to the CallResult set on it.
    public struct SteamAPICall_t
    {
        public ulong m_SteamAPICall;

        public SteamAPICall_t(ulong value)
        {
            m_SteamAPICall = value;
        }
    }

    // Handle of a leaderboard; 0 is no board.
    public struct SteamLeaderboard_t
    {
        public ulong m_SteamLeaderboard;

        public SteamLeaderboard_t(ulong value)
        {
            m_SteamLeaderboard = value;
        }

        public static bool operator ==(SteamLeaderboard_t a, SteamLeaderboard_t b)
        {
            return a.m_SteamLeaderboard == b.m_SteamLeaderboard;
        }

        public static bool operator !=(SteamLeaderboard_t a, SteamLeaderboard_t b)
        {
            return a.m_SteamLeaderboard != b.m_SteamLeaderboard;
        }

        public override bool Equals(object other)
        {
            return other is SteamLeaderboard_t && ((SteamLeaderboard_t)other).m_SteamLeaderboard == m_SteamLeaderboard;
        }

        public override int GetHashCode()
        {
            return m_SteamLeaderboard.GetHashCode();
        }
    }

    // Handle of a set of downloaded leaderboard entries, read with SteamUserStats.GetDownloadedLeaderboardEntry.
    public struct SteamLeaderboardEntries_t
    {
        public ulong m_SteamLeaderboardEntries;

        public SteamLeaderboardEntries_t(ulong value)
        {
            m_SteamLeaderboardEntries = value;
        }
    }

    // One downloaded leaderboard row.
    public struct LeaderboardEntry_t
    {
        public CSteamID m_steamIDUser;
        public int m_nGlobalRank;   // 1 is the best
        public int m_nScore;
    }

    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultInvalidParam = 8
    }

    public enum ELeaderboardDataRequest
    {
        k_ELeaderboardDataRequestGlobal
    }

    public enum ELeaderboardUploadScoreMethod
    {
        k_ELeaderboardUploadScoreMethodKeepBest,    // the stored score changes only if the new one is better
        k_ELeaderboardUploadScoreMethodForceUpdate  // the new score always replaces the stored one
    }

    // Which scores are better on a board; used by the host when it sets up a board.
    public enum ELeaderboardSortMethod
    {
        k_ELeaderboardSortMethodAscending,   // lower is better
        k_ELeaderboardSortMethodDescending   // higher is better
    }
}
