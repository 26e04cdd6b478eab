// Stand-in for Steamworks.NET (Steamworks): SteamUserStats of the local client. The "server" side (stored
// stats, achievements and leaderboards) is kept in memory. There is no app schema: any stat name starts
// at 0 and any achievement name starts locked. Leaderboards exist only once the host has set them up.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private class Board
        {
            public ulong handle;
            public string name;
            public ELeaderboardSortMethod sortMethod;
            public List<Score> scores = new List<Score>();
        }

        private class Score
        {
            public ulong user;
            public int score;
            public long order;   // upload order, breaks ties (earlier first)
        }

        // Stored on the server.
        private static Dictionary<string, int> s_StoredStats = new Dictionary<string, int>();
        private static HashSet<string> s_StoredAchievements = new HashSet<string>();

        // The client's copy, valid once UserStatsReceived_t has arrived.
        private static bool s_StatsReceived;
        private static Dictionary<string, int> s_Stats = new Dictionary<string, int>();
        private static HashSet<string> s_Achievements = new HashSet<string>();

        private static Dictionary<string, Board> s_BoardsByName = new Dictionary<string, Board>();
        private static Dictionary<ulong, Board> s_BoardsByHandle = new Dictionary<ulong, Board>();
        private static ulong s_NextBoard = 1;
        private static long s_NextOrder = 1;

        private static Dictionary<ulong, LeaderboardEntry_t[]> s_Downloads = new Dictionary<ulong, LeaderboardEntry_t[]>();
        private static ulong s_NextDownload = 1;

        private static ulong GameID
        {
            get { return (ulong)new CGameID(SteamUtils.GetAppID()); }
        }

        //--- Stats and achievements ---------------------------------------------------------

        // Asks for the user's stored stats and achievements; they arrive with UserStatsReceived_t on
        // the next RunCallbacks, and only from then on can they be read, set and stored.
        public static bool RequestCurrentStats()
        {
            UserStatsReceived_t data = new UserStatsReceived_t();
            data.m_nGameID = GameID;
            data.m_eResult = EResult.k_EResultOK;
            SteamAPI.QueueCallback(data, () =>
            {
                s_Stats = new Dictionary<string, int>(s_StoredStats);
                s_Achievements = new HashSet<string>(s_StoredAchievements);
                s_StatsReceived = true;
            });
            return true;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            pData = 0;
            if (!s_StatsReceived || pchName == null)
            {
                return false;
            }

            s_Stats.TryGetValue(pchName, out pData);
            return true;
        }

        // Changes the client's copy; StoreStats writes it.
        public static bool SetStat(string pchName, int nData)
        {
            if (!s_StatsReceived || pchName == null)
            {
                return false;
            }

            s_Stats[pchName] = nData;
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            if (!s_StatsReceived || pchName == null)
            {
                return false;
            }

            pbAchieved = s_Achievements.Contains(pchName);
            return true;
        }

        // Unlocks in the client's copy; StoreStats writes it.
        public static bool SetAchievement(string pchName)
        {
            if (!s_StatsReceived || pchName == null)
            {
                return false;
            }

            s_Achievements.Add(pchName);
            return true;
        }

        // Writes the client's copy. UserStatsStored_t follows on the next RunCallbacks, then one
        // UserAchievementStored_t for each achievement unlocked since the last store.
        public static bool StoreStats()
        {
            if (!s_StatsReceived)
            {
                return false;
            }

            List<string> newlyUnlocked = new List<string>();
            foreach (string name in s_Achievements)
            {
                if (!s_StoredAchievements.Contains(name))
                {
                    newlyUnlocked.Add(name);
                }
            }
            newlyUnlocked.Sort(System.StringComparer.Ordinal);

            s_StoredStats = new Dictionary<string, int>(s_Stats);
            s_StoredAchievements = new HashSet<string>(s_Achievements);

            UserStatsStored_t stored = new UserStatsStored_t();
            stored.m_nGameID = GameID;
            stored.m_eResult = EResult.k_EResultOK;
            SteamAPI.QueueCallback(stored);

            foreach (string name in newlyUnlocked)
            {
                UserAchievementStored_t achievement = new UserAchievementStored_t();
                achievement.m_nGameID = GameID;
                achievement.m_rgchAchievementName = name;
                achievement.m_nCurProgress = 0;
                achievement.m_nMaxProgress = 0;
                SteamAPI.QueueCallback(achievement);
            }
            return true;
        }

        // Sets every stat back to 0 (and locks every achievement if bAchievementsToo) and stores that.
        public static bool ResetAllStats(bool bAchievementsToo)
        {
            if (!s_StatsReceived)
            {
                return false;
            }

            s_Stats.Clear();
            if (bAchievementsToo)
            {
                s_Achievements.Clear();
            }
            return StoreStats();
        }

        //--- Leaderboards -------------------------------------------------------------------

        // Result: LeaderboardFindResult_t, with m_bLeaderboardFound 0 if no board has that name.
        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            LeaderboardFindResult_t result = new LeaderboardFindResult_t();
            Board board;
            if (pchLeaderboardName != null && s_BoardsByName.TryGetValue(pchLeaderboardName, out board))
            {
                result.m_hSteamLeaderboard = new SteamLeaderboard_t(board.handle);
                result.m_bLeaderboardFound = 1;
            }
            return SteamAPI.QueueCallResult(result);
        }

        // Result: LeaderboardScoreUploaded_t. m_bScoreChanged is 0 when KeepBest kept a better stored
        // score (or the same score was sent again). Score details are not kept.
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            LeaderboardScoreUploaded_t result = new LeaderboardScoreUploaded_t();
            result.m_hSteamLeaderboard = hSteamLeaderboard;

            Board board;
            if (s_BoardsByHandle.TryGetValue(hSteamLeaderboard.m_SteamLeaderboard, out board))
            {
                result.m_bSuccess = 1;
                bool changed = SetScore(board, SteamUser.GetSteamID().m_SteamID, nScore, eLeaderboardUploadScoreMethod);
                result.m_bScoreChanged = (byte)(changed ? 1 : 0);
            }
            return SteamAPI.QueueCallResult(result);
        }

        // Global request: the entries ranked nRangeStart..nRangeEnd (inclusive, rank 1 is the best).
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            List<LeaderboardEntry_t> entries = new List<LeaderboardEntry_t>();
            foreach (LeaderboardEntry_t entry in RankedEntries(hSteamLeaderboard))
            {
                if (entry.m_nGlobalRank >= nRangeStart && entry.m_nGlobalRank <= nRangeEnd)
                {
                    entries.Add(entry);
                }
            }
            return QueueDownload(hSteamLeaderboard, entries);
        }

        // The entries of the given users that have one, in rank order.
        public static SteamAPICall_t DownloadLeaderboardEntriesForUsers(SteamLeaderboard_t hSteamLeaderboard, CSteamID[] prgUsers, int cUsers)
        {
            HashSet<ulong> wanted = new HashSet<ulong>();
            for (int i = 0; i < cUsers && i < prgUsers.Length; i++)
            {
                wanted.Add(prgUsers[i].m_SteamID);
            }

            List<LeaderboardEntry_t> entries = new List<LeaderboardEntry_t>();
            foreach (LeaderboardEntry_t entry in RankedEntries(hSteamLeaderboard))
            {
                if (wanted.Contains(entry.m_steamIDUser.m_SteamID))
                {
                    entries.Add(entry);
                }
            }
            return QueueDownload(hSteamLeaderboard, entries);
        }

        // Reads entry `index` of a download; false if the handle or the index is not valid.
        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, ref LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            LeaderboardEntry_t[] entries;
            if (!s_Downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out entries))
            {
                return false;
            }
            if (index < 0 || index >= entries.Length)
            {
                return false;
            }

            pLeaderboardEntry = entries[index];
            return true;
        }

        // Host: sets up a board of the app (on Steam, boards are made in the app's settings), so that
        // FindLeaderboard finds it. Does nothing if the name is taken.
        public static void HostCreateLeaderboard(string name, ELeaderboardSortMethod sortMethod)
        {
            if (s_BoardsByName.ContainsKey(name))
            {
                return;
            }

            Board board = new Board();
            board.handle = s_NextBoard++;
            board.name = name;
            board.sortMethod = sortMethod;
            s_BoardsByName[name] = board;
            s_BoardsByHandle[board.handle] = board;
        }

        // Host: another player's score on a board (replaces that player's score).
        public static void HostSetLeaderboardScore(string name, CSteamID user, int score)
        {
            Board board;
            if (s_BoardsByName.TryGetValue(name, out board))
            {
                SetScore(board, user.m_SteamID, score, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate);
            }
        }

        internal static void Reset()
        {
            s_StoredStats.Clear();
            s_StoredAchievements.Clear();
            s_StatsReceived = false;
            s_Stats = new Dictionary<string, int>();
            s_Achievements = new HashSet<string>();
            s_BoardsByName.Clear();
            s_BoardsByHandle.Clear();
            s_NextBoard = 1;
            s_NextOrder = 1;
            s_Downloads.Clear();
            s_NextDownload = 1;
        }

        // Returns whether the user's stored score changed.
        private static bool SetScore(Board board, ulong user, int score, ELeaderboardUploadScoreMethod method)
        {
            Score existing = board.scores.Find(s => s.user == user);
            if (existing == null)
            {
                existing = new Score();
                existing.user = user;
                existing.score = score;
                existing.order = s_NextOrder++;
                board.scores.Add(existing);
                return true;
            }

            if (method == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest && !IsBetter(board, score, existing.score))
            {
                return false;
            }
            if (score == existing.score)
            {
                return false;
            }

            existing.score = score;
            existing.order = s_NextOrder++;
            return true;
        }

        private static bool IsBetter(Board board, int score, int than)
        {
            if (board.sortMethod == ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending)
            {
                return score < than;
            }
            return score > than;
        }

        // All entries of a board, best first, with their ranks; empty for an unknown handle.
        private static List<LeaderboardEntry_t> RankedEntries(SteamLeaderboard_t hSteamLeaderboard)
        {
            List<LeaderboardEntry_t> entries = new List<LeaderboardEntry_t>();
            Board board;
            if (!s_BoardsByHandle.TryGetValue(hSteamLeaderboard.m_SteamLeaderboard, out board))
            {
                return entries;
            }

            List<Score> sorted = new List<Score>(board.scores);
            sorted.Sort((a, b) =>
            {
                if (a.score != b.score)
                {
                    return IsBetter(board, a.score, b.score) ? -1 : 1;
                }
                return a.order.CompareTo(b.order);
            });

            for (int i = 0; i < sorted.Count; i++)
            {
                LeaderboardEntry_t entry = new LeaderboardEntry_t();
                entry.m_steamIDUser = new CSteamID(sorted[i].user);
                entry.m_nGlobalRank = i + 1;
                entry.m_nScore = sorted[i].score;
                entries.Add(entry);
            }
            return entries;
        }

        private static SteamAPICall_t QueueDownload(SteamLeaderboard_t hSteamLeaderboard, List<LeaderboardEntry_t> entries)
        {
            ulong handle = s_NextDownload++;
            s_Downloads[handle] = entries.ToArray();

            LeaderboardScoresDownloaded_t result = new LeaderboardScoresDownloaded_t();
            result.m_hSteamLeaderboard = hSteamLeaderboard;
            result.m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(handle);
            result.m_cEntryCount = entries.Count;
            return SteamAPI.QueueCallResult(result);
        }
    }
}
