/*
 * Tests the story rounds, the challenge mode, the score and the Steam leaderboards.
 * CreateGameWorld builds the manager, the effects with emitters, the duck scene, a desktop gun off
 * the floor and the modes with two tubes, then wakes the scene. StartRound shoots the hour's sign
 * and returns the first flying duck. PlayRound lets a set number of ducks escape and shoots the
 * rest. The leaderboard tests build no game world; they seed boards through SteamUserStats host
 * calls and step frames for the callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static DuckWorld;

/// <summary>J12, J13, J14: the duck game's story rounds, the arcade modes and the score.</summary>
public class DuckGameTests : World
{
    /// <summary>
    /// Filled by CreateGameWorld; the leaderboard tests leave these fields unset.
    /// </summary>
    DuckSeasonManager dsm;
    Duck duck;
    DuckPool pool;
    NPC_Control_Dog_Gameworld dog;
    DuckSeasonMusic music;
    PlayerScore score;
    DesktopGun gun;
    MasterGameModeControl master;

    /// <summary>The game world of a story hour: Duck with its pool and spawn points, dog, music, score, signs, the modes.</summary>
    void CreateGameWorld(GameHour hour, Difficulty difficulty, GameMode mode = GameMode.STORY, GameType type = GameType.CLASSIC)
    {
        dsm = CreateManager(hour, difficulty, mode, type);
        // With true, each effect prefab gets a ParticleSystem child.
        CreateEffects(true, "Glitch_hit", "leaf_Poof", "DuckFeather_Poof", "MuzzleFireEffect", "inpact_sparks", "WaterSplash", "PoolDuck_poof", "Glitch_hit_Duck");
        DuckScene world = CreateDuckScene(true);
        (score, music, duck, pool, dog) = (world.score, world.music, world.duck, world.pool, world.dog);
        gun = CreateDesktopGun();
        // The two tubes carry the modes' shot ducks to the truck.
        master = CreateModes(duck, 2);
        world.Activate();
    }

    /// <summary>Waits for the hour's sign, shoots it and waits until the first duck takes off.</summary>
    Quack StartRound()
    {
        EngineHost.Run(10.5f);
        gun.Shoot(duck.readyUpGO.transform.position);
        // Returns the first flying duck, or null once WaitForDuck's 20 s cap runs out.
        return WaitForDuck(duck.pauseQuacks);
    }

    /// <summary>Ten ducks a round on easy: the first <paramref name="misses"/> escape, the rest are shot.</summary>
    void PlayRound(int misses)
    {
        // Misses count from the start: PlayRound(6) lets ducks 0–5 escape and shoots ducks 6–9.
        for (int n = 0; n < 10; n++)
        {
            Quack q = WaitForDuck(duck.pauseQuacks);
            if (n < misses)
            {
                // Steps until the duck is deactivated or dies; this loop has no cap.
                while (q.gameObject.activeSelf && !q.dead)
                    Frames(1);
            }
            else
            {
                // Shoot includes the 1 s rack, so the next duck can be fired on.
                gun.Shoot(q.transform.position);
            }
        }
    }

    [Fact]
    public void ShootingTheSignSendsADuckThatIsShotDownScoresFallsAndGoesBackToThePool()
    {
        CreateGameWorld(GameHour.HOUR1, Difficulty.EASY);
        // The ground is tagged duckGroundMid, so the shot duck has a tagged surface to fall onto.
        Add<BoxCollider>("Ground").size = new Vector3(40f, 1f, 40f);
        GameObject.Find("Ground").tag = "duckGroundMid";
        Quack q = StartRound();
        Assert.Equal(1, music.level);
        Assert.DoesNotContain(q.gameObject, pool.DucksL);
        Vector3 start = q.transform.position;
        Frames(10);
        Assert.NotEqual(start, q.transform.position);

        // Fire, not Shoot, is used, so no rack time passes before the assertions.
        gun.Fire(q.transform.position);
        Assert.True(q.dead);
        Assert.Equal(1, score.totalDuckHits);
        // One hit scores 200, shown zero-padded to nine digits.
        Assert.Equal(200, score.score);
        Assert.Equal("000000200", score.scoreText.text);
        Assert.Equal(2, music.level);
        Assert.True(duck.imageDuckKilled[0].activeSelf);
        float shotHeight = q.transform.position.y;
        // After 2.5 s the dog shows the hit and the duck is below its shot height; after 3 s more
        // it is back in the pool and inactive.
        EngineHost.Run(2.5f);
        Assert.True(dog.dogAnim.GetBool("DuckHit"));
        Assert.True(q.transform.position.y < shotHeight);
        EngineHost.Run(3f);
        Assert.Contains(q.gameObject, pool.DucksL);
        Assert.False(q.gameObject.activeSelf);
        AssertNoScriptErrors();
    }

    [Fact]
    public void DuckLeftAloneEscapesAsAMissTheMusicStepsDownAndTheDogLaughsThenHides()
    {
        CreateGameWorld(GameHour.HOUR1, Difficulty.EASY);
        // The behaviour is added so that Play("Reaction") below lowers the dog.
        dog.dogAnim.AddStateBehaviour("Reaction", ScriptableObject.CreateInstance<AnimNotification>());
        Quack q = StartRound();
        // After 15.5 s without a shot the duck becomes an escapee; 8 s later it is back in the
        // pool, its missed tally is black and the music level and streak are both 0.
        EngineHost.Run(15.5f);
        Assert.True(q.escapee);
        Assert.False(q.dead);
        EngineHost.Run(8f);

        Assert.Contains(q.gameObject, pool.DucksL);
        Assert.Equal(Color.black, duck.imageDuckMissed[0].GetComponent<Image>().color);
        Assert.Equal(0, music.level);
        Assert.Equal(0, duck.duckStreak);
        EngineHost.Run(2f);
        // The laugh raises the dog with TriggerAction, not DuckHit.
        Assert.True(dog.dogAnim.GetBool("TriggerAction"));
        Assert.False(dog.dogAnim.GetBool("DuckHit"));
        Assert.True(dog.moveUp);

        dog.dogAnim.Play("Reaction");
        EngineHost.Run(0.3f);
        Assert.False(dog.moveUp);
        AssertNoScriptErrors();
    }

    [Fact]
    public void PassingTheHoursRoundSavesTheScoreAndLoadsTheNextHour()
    {
        CreateGameWorld(GameHour.HOUR1, Difficulty.EASY);
        StartRound();
        // With all ten ducks hit, the dog marks the round over with a next round, Duck moves to
        // round 2 and the great sign shows.
        PlayRound(0);
        EngineHost.Run(1.5f);
        Assert.True(dog.dogAnim.GetBool("RoundOver"));
        Assert.True(dog.dogAnim.GetBool("NextRoundHappening"));
        Assert.Equal(2, duck.round);
        Assert.True(duck.greatSign.activeSelf);

        // Three seconds later hour 2 loads, playerInfo.dat is saved, and the last game records 10
        // kills and the current score.
        EngineHost.Run(3f);
        Assert.Equal(GameHour.HOUR2, dsm.gameHour);
        Assert.False(DuckSeasonManager.isSceneLoadingComplete);
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dataPath, "playerInfo.dat")));
        Assert.Equal(10, dsm.lastGameDucksKilled);
        Assert.Equal(score.score, dsm.lastGameScore);
        AssertNoScriptErrors();
    }

    [Fact]
    public void FailingTheRoundDropsTheFailSignAndSendsThePlayerBackAtTheSameHour()
    {
        CreateGameWorld(GameHour.HOUR1, Difficulty.EASY);
        StartRound();
        // Six escapes out of ten fail the round: the fail sign drops and music layer one is
        // silenced and disabled.
        PlayRound(6);
        EngineHost.Run(3f);
        Assert.True(dog.dogAnim.GetBool("RoundOver"));
        Assert.False(dog.dogAnim.GetBool("NextRoundHappening"));
        Assert.True(duck.failDrop.activeSelf);
        Assert.Equal(0f, music.layerOneAudioSource.volume);
        Assert.False(music.layerOneAudioSource.enabled);

        // After 2 s more, hour 1 reloads and the round stays at 1.
        EngineHost.Run(2f);
        Assert.Equal(GameHour.HOUR1, dsm.gameHour);
        Assert.False(DuckSeasonManager.isSceneLoadingComplete);
        Assert.Equal(1, duck.round);
        AssertNoScriptErrors();
    }

    [Fact]
    public void HighScoreOfAPassedHourIsKeptAndTheNextGameStartsFromIt()
    {
        CreateGameWorld(GameHour.HOUR1, Difficulty.EASY);
        StartRound();
        PlayRound(0);
        // 4.5 s matches the 1.5 s plus 3 s after which the passing test sees the hour load.
        EngineHost.Run(4.5f);

        Assert.True(dsm.lastGameScore > 0);
        Assert.Equal(dsm.lastGameScore, PlayerPrefs.GetInt("Highscore"));
        Assert.Equal(dsm.lastGameScore.ToString(), score.HighscoreText.text);
        // A new PlayerScore reads the saved Highscore after one frame.
        PlayerScore next = new GameObject("NextPlayer").AddComponent<PlayerScore>();
        Frames(1);
        Assert.Equal(dsm.lastGameScore, next.Highscore);
        AssertNoScriptErrors();
    }

    /// <summary>
    /// The host calls use this string, matching the enum member passed to the requests.
    /// </summary>
    const string Board = "LEAD_DUCK_SEASON_HIGH_SCORE";

    static SteamLeaderboards CreateLeaderboards()
    {
        SteamLeaderboards boards = new GameObject("Leaderboards").AddComponent<SteamLeaderboards>();
        // Three frames are stepped after adding the component, before any request is made.
        Frames(3);
        return boards;
    }

    [Fact]
    public void LeaderboardFoundTakesTheUploadedScoreAndDownloadsTheRanking()
    {
        // Another user's 500 is seeded on a descending board.
        Steamworks.SteamUserStats.HostCreateLeaderboard(Board, Steamworks.ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending);
        Steamworks.SteamUserStats.HostSetLeaderboardScore(Board, new Steamworks.CSteamID(7), 500);
        SteamLeaderboards boards = CreateLeaderboards();

        bool? uploadFailed = null;
        boards.UploadLeaderboardScores(SteamLeaderboards.Leaderboard.LEAD_DUCK_SEASON_HIGH_SCORE, 800, failed => uploadFailed = failed);
        Frames(2);
        Assert.False(uploadFailed);

        List<Steamworks.LeaderboardEntry_t> entries = null;
        // The callback sets entries to null on failure, so the assertion below fails if the
        // download fails.
        boards.DownloadLeaderboard(SteamLeaderboards.Leaderboard.LEAD_DUCK_SEASON_HIGH_SCORE, (list, failed) => entries = failed ? null : list);
        Frames(2);
        // Descending order puts the current user's 800 before the other user's 500.
        Assert.Equal(new[] { 800, 500 }, entries.ConvertAll(e => e.m_nScore));
        Assert.Equal(Steamworks.SteamUser.GetSteamID().m_SteamID, entries[0].m_steamIDUser.m_SteamID);

        uploadFailed = null;
        // Uploading 300, below the 800 already held, is expected to report failure.
        boards.UploadLeaderboardScores(SteamLeaderboards.Leaderboard.LEAD_DUCK_SEASON_HIGH_SCORE, 300, failed => uploadFailed = failed);
        Frames(2);
        Assert.True(uploadFailed);
        AssertNoScriptErrors();
    }

    [Fact]
    public void LeaderboardMissingFromTheAppFailsEveryRequestAtOnce()
    {
        // No board is created here, and both callbacks report failure before any frame is stepped.
        SteamLeaderboards boards = CreateLeaderboards();
        bool? uploadFailed = null, downloadFailed = null;
        boards.UploadLeaderboardScores(SteamLeaderboards.Leaderboard.LEAD_DUCK_SEASON_HIGH_SCORE, 800, failed => uploadFailed = failed);
        boards.DownloadLeaderboard(SteamLeaderboards.Leaderboard.LEAD_DUCK_SEASON_HIGH_SCORE, (list, failed) => downloadFailed = failed);
        Assert.True(uploadFailed);
        Assert.True(downloadFailed);
    }

    [Fact]
    public void ChallengeSignShotSendsADuckWhoseHitCountsAndClearsTheWaveForTwoMore()
    {
        CreateGameWorld(GameHour.HOUR1, Difficulty.EASY, GameMode.PRACTICE, GameType.CHALLENGE);
        EngineHost.Run(10.5f);
        // Before the sign is shot, the challenge board shows and the goal text reads "10".
        Assert.True(master.CanYouScoreBoard.activeSelf);
        Assert.Equal("10", master.cySignGO.GetComponent<ReadyUpUI>().goalText.text);
        gun.Shoot(master.cySignGO.transform.position);

        Quack q = WaitForDuck(master.allCanYouDucks);
        // One hit sets the hit text to "1", scores 200 and sets ducksPerWave to 2; 4 s later two
        // challenge ducks are flying and alive.
        gun.Shoot(q.transform.position);
        Assert.True(q.dead);
        Assert.Equal("1", master.canYouHitsText.text);
        Assert.Equal(200, score.score);
        Assert.Equal(2, master.ducksPerWave);
        EngineHost.Run(4f);
        Assert.Equal(2, Array.FindAll(master.allCanYouDucks, d => d.gameObject.activeSelf && !d.dead).Length);
        AssertNoScriptErrors();
    }
}
