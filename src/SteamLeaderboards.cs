/*
 * Keeps a singleton component that finds Steam leaderboards by the names of the Leaderboard enum
 * values, then downloads global or per-user entries and uploads scores through asynchronous
 * Steamworks calls. Each nested Leaderboard_t holds one leaderboard handle and one CallResult per
 * request kind. OnEnable must create these CallResults before Update asks each leaderboard to find
 * its handle once Steam is initialized. Until a find succeeds, a download or upload request calls
 * its handler straight away with the failure flag set. Otherwise the handler is added to an event,
 * and the matching CallResult handler invokes it once with the outcome and then clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Steamworks;

public class SteamLeaderboards : MonoBehaviour
{
	/// <summary>
	/// Wraps one Steam leaderboard: it keeps the handle once it is found and turns each Steamworks
	/// call result into a single call of the handlers queued for it.
	/// </summary>
	private class Leaderboard_t
	{
		//Instance Variables
		private event AsyncComplete OnUploadComplete;
		/// <summary>
		/// Handlers waiting on a pending request; the CallResult handler invokes them and then sets
		/// the event to null, so each subscription fires once.
		/// </summary>
		private event AsyncCompleteLeaderboards OnDownloadComplete;
		private event AsyncCompleteLeaderboards OnDownloadForUsersComplete;

		// Public
		public Leaderboard m_eLeaderboardID;
		/// <summary>
		/// Filled by global downloads and handed to the handler itself, so the next global download
		/// overwrites what an earlier handler received.
		/// </summary>
		public List<LeaderboardEntry_t> m_lLeaderboardEntries;
		/// <summary>
		/// Set only by a successful find; Download, DownloadForUsers and UploadScore check it
		/// before calling Steam.
		/// </summary>
		public bool m_bIsValid;

		// Private
		private float m_fTimeSinceLastDownload; //So as not to abuse downloading leaderboards 
		private SteamLeaderboard_t m_SteamLeaderboard; //the steamworks leaderboard structure from valve
		private int m_nDownloadCount;

		private CallResult<LeaderboardFindResult_t> m_crLeaderboardFindResult;
		private CallResult<LeaderboardScoreUploaded_t> m_crLeaderboardUploaded;

		private CallResult<LeaderboardScoresDownloaded_t> m_crLeaderboardDownloaded;
		private CallResult<LeaderboardScoresDownloaded_t> m_crLeaderboardForUsersDownloaded;

		//---------------------------------------------------------------
		public Leaderboard_t( Leaderboard leader, int downloadCount )
		{
			m_eLeaderboardID = leader;
			m_bIsValid = false;
			m_fTimeSinceLastDownload = -1.0f;

			m_nDownloadCount = downloadCount;

			m_lLeaderboardEntries = new List<LeaderboardEntry_t>();
		}


		//---------------------------------------------------------------
		public void OnEnable()
		{
			// Cache the Callback
			m_crLeaderboardFindResult = CallResult<LeaderboardFindResult_t>.Create( OnLeaderboardFindResult );
			m_crLeaderboardUploaded = CallResult<LeaderboardScoreUploaded_t>.Create( OnLeaderboardUploaded );
			m_crLeaderboardDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create( OnLeaderboardDownloaded );
			m_crLeaderboardForUsersDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create( OnLeaderboardForUsesrsDownloaded );
		}


		//---------------------------------------------------------------
		public void Validate()
		{
			if ( m_bIsValid )
				return;

			// The Steam leaderboard must carry the same name as the enum value, for example
			// LEAD_DUCK_SEASON_HIGH_SCORE.
			SteamAPICall_t hSteamAPICall = SteamUserStats.FindLeaderboard( m_eLeaderboardID.ToString() );

			// Cause the Call Result to fire
			m_crLeaderboardFindResult.Set( hSteamAPICall );
		}


		//---------------------------------------------------------------
		public void Download( AsyncCompleteLeaderboards OnComplete )
		{
			if ( !m_bIsValid )
			{
				OnComplete( null, true );
				return;
			}


			// Requests global ranks from 0 to m_nDownloadCount, which is 10 for the one
			// leaderboard configured below.
			SteamAPICall_t hSteamAPICall = SteamUserStats.DownloadLeaderboardEntries(
				m_SteamLeaderboard, 
				ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 
				0, 
				m_nDownloadCount);


			m_crLeaderboardDownloaded.Set( hSteamAPICall );

			// Handlers added before the result arrives all fire together on that result, then the
			// event is cleared.
			OnDownloadComplete += OnComplete;
		}

		//---------------------------------------------------------------
		public void DownloadForUsers( CSteamID[] users, AsyncCompleteLeaderboards OnComplete )
		{
			if ( !m_bIsValid )
			{
				OnComplete( null, true );
				return;
			}


			// Asks only for the listed users' entries; DownloadMyLeaderboardScore passes a
			// one-element array holding the local user.
			SteamAPICall_t hSteamAPICall = SteamUserStats.DownloadLeaderboardEntriesForUsers(
				m_SteamLeaderboard, 
				users, 
				users.Length);


			m_crLeaderboardForUsersDownloaded.Set( hSteamAPICall );
		
			OnDownloadForUsersComplete += OnComplete;
		}

		//-----------------------------------------------------------
		public void UploadScore( int score, AsyncComplete OnComplete )
		{
			if ( !m_bIsValid )
			{
				OnComplete( true );
				return;
			}


			// KeepBest makes Steam keep the better of the stored and uploaded scores; no extra
			// details are attached.
			SteamAPICall_t hSteamAPICall = SteamUserStats.UploadLeaderboardScore(
				m_SteamLeaderboard, 
				ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, 
				score,
				null,
				0);


			m_crLeaderboardUploaded.Set( hSteamAPICall );

			OnUploadComplete += OnComplete;
		}

		//-----------------------------------------------------------
		void OnLeaderboardFindResult( LeaderboardFindResult_t pCallback, bool bIOFailure )
		{
			if ( bIOFailure )
			{
				Debug.Log( "Steamworks: \"OnLeaderboardFindResult\" " + m_eLeaderboardID.ToString()  + " - IO Failure!" );
				return;
			}


			if ( pCallback.m_bLeaderboardFound == 0)
			{
				Debug.Log( "Steamworks: \"OnLeaderboardFindResult\" " + m_eLeaderboardID.ToString() + " - Was Not Found!" );
				return;
			}

			m_SteamLeaderboard = pCallback.m_hSteamLeaderboard;
			m_bIsValid = true;
		}

		//-----------------------------------------------------------
		void OnLeaderboardUploaded( LeaderboardScoreUploaded_t pCallback, bool bIOFailure )
		{
			// A result for another leaderboard handle is ignored, but the handle is checked only
			// when there was no IO failure.
			if (!bIOFailure && pCallback.m_hSteamLeaderboard != m_SteamLeaderboard)
				return;


			bool bFailed = false;

			if ( bIOFailure )
			{
				Debug.Log( "Steamworks: \"OnLeaderboardUploaded\" " + m_eLeaderboardID.ToString() + " - IO Failure!" );
				bFailed = true;
			}


			if ( pCallback.m_bSuccess == 0 )
			{
				Debug.Log( "Steamworks: \"OnLeaderboardUploaded\" " + m_eLeaderboardID.ToString() + " - Call Failed!" );
				bFailed = true;
			}

			// An upload that leaves the stored score unchanged is also reported as a failure: with
			// a stored best of 500, uploading 300 gives OnComplete(true).
			if (pCallback.m_bScoreChanged == 0)
			{
				bFailed = true;
			}

			if ( OnUploadComplete != null )
			{
                OnUploadComplete(bFailed);
				OnUploadComplete = null;
			}
		}

		//------------------------------------------
		void OnLeaderboardDownloaded( LeaderboardScoresDownloaded_t pCallback, bool bIOFailure )
		{
			if (!bIOFailure && pCallback.m_hSteamLeaderboard != m_SteamLeaderboard)
				return;

			bool bFailed = false;

			if ( bIOFailure )
			{
				Debug.Log( "Steamworks: \"OnLeaderboardUploaded\" " + m_eLeaderboardID.ToString() + " - IO Failure!" );
				bFailed = true;
			}


			if ( !bFailed )
			{
				// On success the shared list is rebuilt from scratch; on IO failure it is left as
				// it is and passed to the handler together with the failure flag.
				m_lLeaderboardEntries.Clear();

				// Load entries into an leaderboard_entry_t list
				LeaderboardEntry_t pLeaderboardEntries = new LeaderboardEntry_t();
				// Entries that Steam cannot return are skipped, so the list may hold fewer than
				// m_cEntryCount items.
				for (int i = 0; i < pCallback.m_cEntryCount; i++)
				{
					bool Success = SteamUserStats.GetDownloadedLeaderboardEntry( 
						pCallback.m_hSteamLeaderboardEntries, i, 
						ref pLeaderboardEntries, 
						null, 0 );
				

					if ( Success )
					{
						m_lLeaderboardEntries.Add( pLeaderboardEntries );
					}
				}


				m_fTimeSinceLastDownload = Time.realtimeSinceStartup;
			}

				
			if ( OnDownloadComplete != null )
			{
                OnDownloadComplete(m_lLeaderboardEntries, bFailed);
				OnDownloadComplete = null;
			}
		}


		//------------------------------------------
		void OnLeaderboardForUsesrsDownloaded( LeaderboardScoresDownloaded_t pCallback, bool bIOFailure )
		{
			if (pCallback.m_hSteamLeaderboard != m_SteamLeaderboard)
				return;
			
			bool bFailed = false;

			if ( bIOFailure )
			{
				Debug.Log( "Steamworks: \"OnLeaderboardForUsesrsDownloaded\" " + m_eLeaderboardID.ToString() + " - IO Failure!" );
				bFailed = true;
			}

			// Unlike the global download, each per-user result gets a new list, and the handler
			// receives null when the request failed.
			List<LeaderboardEntry_t> lLeaderboardEntries = null;
			if ( !bFailed )
			{
				lLeaderboardEntries = new List<LeaderboardEntry_t>();

				// Load entries into an leaderboard_entry_t list
				LeaderboardEntry_t pLeaderboardEntries = new LeaderboardEntry_t();
				for (int i = 0; i < pCallback.m_cEntryCount; i++)
				{
					bool Success = SteamUserStats.GetDownloadedLeaderboardEntry( 
						pCallback.m_hSteamLeaderboardEntries, i, 
						ref pLeaderboardEntries, 
						null, 0 );
					
					
					if ( Success )
					{
						lLeaderboardEntries.Add( pLeaderboardEntries );
					}
				}

				m_fTimeSinceLastDownload = Time.realtimeSinceStartup;
			}


			if ( OnDownloadForUsersComplete != null )
			{
                OnDownloadForUsersComplete(lLeaderboardEntries, bFailed);
				OnDownloadForUsersComplete = null;
			}
		}

	}


	//---------------------------------------------------------------
	// Leaderboards
	//
	public enum Leaderboard
	{
        LEAD_DUCK_SEASON_HIGH_SCORE = 0
	};

	//------------------------------------------
	public delegate void AsyncComplete( bool bFailure );
	public delegate void AsyncCompleteLeaderboards( List<LeaderboardEntry_t> leaderboardEntries, bool bFailure );


	//----------------------------------------------------------------
	Leaderboard_t[] m_Leaderboards = 
	{
        new Leaderboard_t(Leaderboard.LEAD_DUCK_SEASON_HIGH_SCORE, 10)
	};

	//-----------------------------------------------------------
	public void DownloadLeaderboard( Leaderboard leaderboard, AsyncCompleteLeaderboards OnComplete )
	{
		// Each array element whose ID matches gets the request; an ID that is not in the array
		// does nothing, and its handler is never called.
		for (int i = 0; i < m_Leaderboards.Length ; i++)
		{
			Leaderboard_t l = m_Leaderboards[i];

			if ( l.m_eLeaderboardID == leaderboard )
			{
                Debug.Log("Starting Download for " + Leaderboard.LEAD_DUCK_SEASON_HIGH_SCORE);
				l.Download( OnComplete );
			}
		}
	}

	//-----------------------------------------------------------
	public void UploadLeaderboardScores( Leaderboard leaderboard, int score, AsyncComplete OnComplete )
	{
		for (int i = 0; i < m_Leaderboards.Length ; i++)
		{
			Leaderboard_t l = m_Leaderboards[i];

			if ( l.m_eLeaderboardID == leaderboard )
			{
				l.UploadScore( score, OnComplete );
			}
		}
	}

	//-----------------------------------------------------------
	public void DownloadLeaderboardScoreForUsers( Leaderboard leaderboard, CSteamID[] users, AsyncCompleteLeaderboards OnComplete )
	{
		for (int i = 0; i < m_Leaderboards.Length ; i++)
		{
			Leaderboard_t l = m_Leaderboards[i];
			
			if ( l.m_eLeaderboardID == leaderboard )
			{
				l.DownloadForUsers( users, OnComplete );
			}
		}
	}

	//-----------------------------------------------------------
	//-----------------------------------------------------------
	public void DownloadMyLeaderboardScore( Leaderboard leaderboard, AsyncCompleteLeaderboards OnComplete )
	{
		var users = new CSteamID[]{ SteamUser.GetSteamID() };
		DownloadLeaderboardScoreForUsers( leaderboard, users, OnComplete );
	}


	//----------------------------------------------------------------
	// Singleton instance
	//
	public static SteamLeaderboards instance;
	Steamworks.CGameID m_GameID;

	//Instance Variables
	//
	bool m_bRequestedLeaderboards;
	bool m_bLeaderboardsValid;
	
	bool m_bStoreLeaderboards;

	//----------------------------------------------------------------
	void Awake()
	{
		// Singleton Pattern
		if( instance == null )
		{
			instance = this;
		}
		else
		{
			// A second instance removes only this component, not its GameObject, and the first
			// instance stays the singleton.
			DestroyImmediate(this);
			return;
		}

		// Object should persist within the game
		DontDestroyOnLoad(this.gameObject);

	}

	void Update()
	{
		if( !SteamManager.Initialized )
		{
			return;
	    }



		// The flag is set before any find completes, so each leaderboard is looked up once per
		// run; a failed find leaves it invalid, because Update does not call Validate again.
		if ( !m_bLeaderboardsValid )
		{
			m_bLeaderboardsValid = true;

			for ( int i = 0 ; i < m_Leaderboards.Length ; ++i)
			{
				m_Leaderboards[i].Validate();
			}
		}
	}

	//----------------------------------------------------------------
	public void OnEnable()
	{


		// Creates each leaderboard's CallResults; Unity runs this before Start and Update, so they
		// exist before Update calls Validate.
		for ( int i = 0 ; i < m_Leaderboards.Length ; ++i)
		{
			m_Leaderboards[i].OnEnable();
		}
	}


	void Start () 
	{
		StartCoroutine(TestLeaderboards());
	}


IEnumerator TestLeaderboards()
{
	yield return new WaitForSeconds( 5.0f );
}

}
