using UnityEngine;
using System.Collections;
using Steamworks;

/// <summary>
/// Keeps local copies of the account's stats and achievements and writes changes back from Update
/// once the server values are loaded.
/// </summary>
public class SteamStatsAndAchievements : MonoBehaviour {

	//---------------------------------------------------------------
	// Stats - edit this enum to add stats
	//
	enum Stat
	{
		/// <summary>
		/// Via ToString each name is the stat's API name, so members must match the names set up on
		/// the service.
		/// </summary>
		STAT_DUCKS_KILLED,
		STAT_GAMES_PLAYED,
		STAT_VHS_PLAYED
	};

	//---------------------------------------------------------------
	// Achievements - edit this enum to add achievements
	//        .TAG    .NAME    .DESC
	public enum Achievement
	{
		/// <summary>
		/// Names are also the achievement API names. A member needs an entry in m_Achievements to
		/// be reloaded.
		/// </summary>
		ACH_NUKE,
		ACH_BROKENCARTRIDGE,
        ACH_BACKPACK,
        ACH_PHONE,
        ACH_TV,
        ACH_FIESTA,
        ACH_DOG,
        ACH_TWO_DUCKS_ONE_SHOT,
        ACH_CATTAILS,
        ACH_RABBIT_SEASON,
        ACH_DUCK_CHAMPION,
        ACH_SHOOT_DOG,
        ACH_DONT_SHOOT_DOG,
        ACH_COLD_BLOODED,
        ACH_SAVED_MOM,
        ACH_WHAT_TIME_IS_IT,
        ACH_DINNER_TIME,
        ACH_AROUND_THE_WORLD,
        ACH_SCAT_CAT,
        ACH_YOUR_WIZARD,
        ACH_PROGAMER,
        ACH_CINEPHILE,
        ACH_HALLOWEEN
    };

	//-----------------------------------------------------------
	// Internal management of the Achievements
	//
	private class Achievement_t
	{
		public Achievement m_eAchievementID;
		public bool m_bAchieved;
		// current progress/max progress could be added here, 
		// but are not necessary for this simple example
		
		/// <summary>
		/// Creates an Achievement. You must also add the Achievement to the m_Achievements array.
		/// </summary>
		public Achievement_t( Achievement achievement )
		{
			m_eAchievementID = achievement;
		}
	};

	public static SteamStatsAndAchievements instance;
	/// <summary>
	/// Set in OnEnable and compared with the game ID in each callback, so results for other games
	/// are dropped.
	/// </summary>
	Steamworks.CGameID m_GameID;
	
	// Instance Variables
	bool m_bRequestedStats; //If user has the game even been requested?
	bool m_bStatsValid; //do stats still exist
	
	// Set this to true to reset stats - stats will be reset on step "Update" (rather than on next game load, as previously)
	private bool m_bResetStats;
	public bool resetStatsAchievementsOnStart;


	// Are stats should be updated
	private bool m_bStoreStats;


	// Current Stat details
	//  
	private int m_nDucksKilled;
	private int m_nGamesPlayed;
	private int m_nVHSPlayed;


	// define an array of achievements to use
        Achievement_t[] m_Achievements = 
	{
            new Achievement_t(Achievement.ACH_NUKE),
	        new Achievement_t(Achievement.ACH_BROKENCARTRIDGE),
            new Achievement_t(Achievement.ACH_BACKPACK),
            new Achievement_t(Achievement.ACH_PHONE),
            new Achievement_t(Achievement.ACH_TV),
            new Achievement_t(Achievement.ACH_FIESTA),
            new Achievement_t(Achievement.ACH_DOG),
            new Achievement_t(Achievement.ACH_TWO_DUCKS_ONE_SHOT),
            new Achievement_t(Achievement.ACH_CATTAILS),
            new Achievement_t(Achievement.ACH_RABBIT_SEASON),
            new Achievement_t(Achievement.ACH_DUCK_CHAMPION),
            new Achievement_t(Achievement.ACH_SHOOT_DOG),
            new Achievement_t(Achievement.ACH_DONT_SHOOT_DOG),
            new Achievement_t(Achievement.ACH_COLD_BLOODED),
            new Achievement_t(Achievement.ACH_SAVED_MOM),
            new Achievement_t(Achievement.ACH_WHAT_TIME_IS_IT),
            new Achievement_t(Achievement.ACH_DINNER_TIME),
            new Achievement_t(Achievement.ACH_AROUND_THE_WORLD),
            new Achievement_t(Achievement.ACH_SCAT_CAT),
            new Achievement_t(Achievement.ACH_YOUR_WIZARD),
            new Achievement_t(Achievement.ACH_PROGAMER),
            new Achievement_t(Achievement.ACH_CINEPHILE),
            new Achievement_t(Achievement.ACH_HALLOWEEN)
		};


	//--  Callbacks  -----------------------------------------------
	// Achievement
	//
		protected Callback<UserStatsReceived_t> m_UserStatsReceived;
		protected Callback<UserStatsStored_t> m_UserStatsStored;
		protected Callback<UserAchievementStored_t> m_UserAchievementStored;

	//-------------------------------------------------------------
	// Overlay
	//
		protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;
		private FPS_PlayerInput playerInput;
		            
		
        IEnumerator TestAchievements()
        {
            // wait 5 seconds for steam to catch up
            yield return new WaitForSeconds(5f);

            while (true)
            {
                if (!SteamManager.Initialized)
                    yield return null;

                // if were ready, send some stuff
                // send some stats

                for (int i = 0; i <= 100; i++)
                {
                    AddDucksKilled(1);
                    yield return new WaitForSeconds(0.1f);
                }

                yield return new WaitForSeconds(2.0f);

					SetGamesPlayed( 9 );

                yield return new WaitForSeconds(2.0f);

					SetVHSPlayed ( 11 );

                // send achivements
                foreach (Achievement_t ach in m_Achievements)
                {
                    UnlockAchievement(ach.m_eAchievementID);
                    m_bStoreStats = true;

                    yield return new WaitForSeconds(0.1f);
                }

                yield break;
            }
        }

	//--  Stat Access  ---------------------------------------------
	//  Publicly accessible way to set the Stats.  Could make these
	//  functions more generic, but right now it is just simpler to
	//  have them for each stat. 

	public void AddDucksKilled(int value = 1)
	{
		// Ignored until stats are received. Update writes all three values as a whole, so storing
		// earlier would put local values over the server's.
		if ( m_bStatsValid )
		{
			m_nDucksKilled += value;
	
			// Store stats in the Steam database
			m_bStoreStats = true;
		}
	}

	public void SetGamesPlayed(int value = 0)
	{
		if ( m_bStatsValid )
		{
			// Replaces the value rather than adding to it, unlike AddDucksKilled.
			m_nGamesPlayed = value;

			m_bStoreStats = true;
		}
	}

	public void SetVHSPlayed(int value = 0)
	{
		if ( m_bStatsValid )
		{
			m_nVHSPlayed = value;

			m_bStoreStats = true;
		}
	}

	//----------------------------------------------------------------
	void Awake()
	{
		// resetStat resets on next game start, but probably dont want to achievements / stats reset now
		m_bResetStats = false;

		// Singleton Pattern
		if( instance == null )
		{
			instance = this;
		}
		else
		{
			DestroyImmediate(this);
			return;
		}
		// Persist between levels
		DontDestroyOnLoad(this.gameObject);
		        
	}
    
        //----------------------------------------------------------------
        void Start()
        {
        }

	void Update()
	{
		// If sor some odd reason Steam isn't Initialized
		// Then just return... (Steam already gave warning
		// in SteamManger.cs)
		if ( !SteamManager.Initialized ) {
			return;
		}
		
		// Reset stats/achievements if requested
		if ( m_bResetStats ) 
		{
			// Cleared first so the reset runs once. Passing true to ResetAllStats also clears
			// achievements.
			m_bResetStats = false;
			
			Debug.Log ( "Steamworks: Stats have been reset!" );
			
			// This will clear the stats
			SteamUserStats.ResetAllStats( true );
		}

		// Ask for user stats from Steam DB
		if ( !m_bRequestedStats ) 
		{
			m_bRequestedStats = true;
			bool bSuccess = SteamUserStats.RequestCurrentStats();
			// If the request could not be sent, the flag drops back to false and the request is
			// tried again next frame.
			m_bRequestedStats = bSuccess;
		}


		// Stats are not valid so do not
		// access yet - otherwise this would cause an exception
		if ( !m_bStatsValid ) 
			return;


		// If the stats/achievements have changed, then
		// update out the changes now and save to disk.
		if ( m_bStoreStats )
		{
			// Update them now
			SteamUserStats.SetStat(Stat.STAT_DUCKS_KILLED.ToString(), m_nDucksKilled);
			SteamUserStats.SetStat(Stat.STAT_GAMES_PLAYED.ToString(), m_nGamesPlayed);
            SteamUserStats.SetStat(Stat.STAT_VHS_PLAYED.ToString(), m_nVHSPlayed); 

			// Finally save them away
			bool bSuccess = SteamUserStats.StoreStats();
			// A failed StoreStats leaves the flag set, so the write is tried again every frame
			// until it succeeds.
			m_bStoreStats = !bSuccess;
           }
	}

	public void UnlockAchievement(Achievement achivement)
	{
		// This only marks the achievement. It reaches the server with the next StoreStats in
		// Update, which waits until stats are valid.
		if ( !SteamManager.Initialized )
			return;
		
		SteamUserStats.SetAchievement(achivement.ToString());
		
		m_bStoreStats = true;
	}
	
	//-----------------------------------------------------------
	// Steam Callback Methods
	//-----------------------------------------------------------
	
	//-----------------------------------------------------------
	// Registers any Steam callbacks that will be used
	void OnEnable()
	{
		// Steamworks API is being used so exit if
		// not in use.
		if ( !SteamManager.Initialized ) {
			return;
		}
		
		// Cache the GameID for use in the Callbacks
		m_GameID = new CGameID( SteamUtils.GetAppID() );
		Debug.Log ( m_GameID + "Duck Season PC Game ID" );



		// Cache the Callbacks
		m_UserStatsReceived = Callback<UserStatsReceived_t>.Create( OnUserStatsReceived );
		m_UserStatsStored = Callback<UserStatsStored_t>.Create( OnUserStatsStored );

		m_UserAchievementStored = Callback<UserAchievementStored_t>.Create( OnAchievementStored );
		m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create( OnGameOverlayActivated );

		
		// These need refreshing on recompile - hence clearing them now
		m_bRequestedStats = false;
		// Clearing both makes Update request stats again and makes the setters wait for the new
		// values.
		m_bStatsValid = false;
	}

	void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
	{
        //bActive is a byte passed as an argument (i.e 0/1)
        Debug.Log("Steamworks overlay callback" + pCallback.m_bActive);

		// Looked up on every overlay event, because this object persists across scenes and the
		// player object may differ between them.
		playerInput = FindObjectOfType<FPS_PlayerInput> ();
		if (playerInput) 
		{
            if (playerInput.isLR_Player)
            {
                Debug.Log("Overlay pause LRplayer");
                // The LR player is paused whether the overlay opens or closes; only the GW path is
                // passed the overlay state.
                playerInput.LRPauseForOverlay();
            }
            else 
            {
                //if byte is 0 (i.e. FALSE)
                Debug.Log("Overlay pause GWplayer");
                if (pCallback.m_bActive == 0)
                {

                    playerInput.GWPauseForOverlay(false);
                }
                //else if byte anything other than 0 (i.e. TRUE)
                else
                {

                    playerInput.GWPauseForOverlay(true);
                }	
            }
        }
		else 
		{
			Debug.Log("Failed to find player input");

		}
	}


    //when achievement to the call back
    void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        // we may get callbacks for other games stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // A max progress of zero marks a full unlock; any other value reports progress toward
            // one.
            if (0 == pCallback.m_nMaxProgress)
            {
                Debug.Log("Steamworks: Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
            }
            else
            {
                Debug.Log("Steamworks: Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
            }
        }
    }


    //when achievement statistics are stored
    void OnUserStatsStored(UserStatsStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID) {
        
        
            if (EResult.k_EResultOK == pCallback.m_eResult) {
       
                Debug.Log("Steamworks: StoreStats - success");
       
            } else if (EResult.k_EResultInvalidParam == pCallback.m_eResult) {
        
                // Some stats failed to validate
				Debug.Log("Steamworks: StoreStats - some failed to validate");
                
                // re-read the current stats, handled by OnUserStatsReceived
				UserStatsReceived_t callback = new UserStatsReceived_t();
                    
				// Built with OK and this game's ID so it passes both checks in
				// OnUserStatsReceived, which reloads the server's values over the rejected local
				// ones.
				callback.m_eResult = EResult.k_EResultOK;
				callback.m_nGameID = (ulong)m_GameID;

				OnUserStatsReceived(callback);

			} else {
                
				Debug.Log("Steamworks: StoreStats - failed, " + pCallback.m_eResult);
			}
		}
	}

	//-----------------------------------------------------------
	// Refresh stats and achievements after success 
	// of user stats
	void OnUserStatsReceived(UserStatsReceived_t pCallback)
	{
		if ((ulong)m_GameID == pCallback.m_nGameID)
		{
			if (EResult.k_EResultOK == pCallback.m_eResult)
			{
                Debug.Log("Steamworks: Updating Stats and Achievements from Steam");
                
				// Get the achievement status
				foreach (Achievement_t ach in m_Achievements) 
				{
                    // populate the local copy (achieved = true)
					SteamUserStats.GetAchievement( ach.m_eAchievementID.ToString(), out ach.m_bAchieved );
				}
				
				// Get the stats
				SteamUserStats.GetStat( Stat.STAT_DUCKS_KILLED.ToString(), out m_nDucksKilled );
				SteamUserStats.GetStat( Stat.STAT_GAMES_PLAYED.ToString(), out m_nGamesPlayed );
				SteamUserStats.GetStat( Stat.STAT_VHS_PLAYED.ToString(), out m_nVHSPlayed );
               
                Debug.Log("Ducks Killed " + m_nDucksKilled + ", m_nGamesPlayed " + m_nGamesPlayed + ", vhs played " + m_nVHSPlayed);
				

				// Only from here on do the setters and the store in Update run. A failed receive
				// keeps them blocked until stats are requested again.
				m_bStatsValid = true;
			}
			else 
			{
				Debug.LogWarning("Steamworks: RequestStats - failed " + pCallback.m_eResult);
			}
		}
	}
}
