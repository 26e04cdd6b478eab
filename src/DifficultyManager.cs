/*
 * Picks per-hour tuning for a duck from the global difficulty and pushes it into the Duck
 * component on the same GameObject. AssignDifficulty caches that Duck and the hour. One of three
 * setters then fills the private fields from a switch on the hour (0 to 7) and passes all six
 * values to Duck.ApplyDifficulty. The fields persist between calls, so any value a branch does not
 * assign keeps what it held before. Hours outside 0 to 7 fall to a default case that logs a
 * message and uses the base rates.
 */
using UnityEngine;

public class DifficultyManager : MonoBehaviour {
    Duck duckLogic;
    //Initialize Base Difficulty
    private float minMoveRate = 1f;
    private float maxMoveRate = 3f;
    private int escapeTime = 15;
    private bool spook = false;
    private int currentHour;
    /// <summary>
    /// Every setter overwrites numOfRounds before use. ducksPerWave is overwritten by Easy and by
    /// every case of Medium and Hard.
    /// </summary>
    private int numOfRounds = 3;
    private int ducksPerWave = 2;
    private float passRoundAmount = .5f;

    public Shotgun shotgun;
    private Difficulty difficulty;

    /// <summary>
    /// Must run before any setter, since the setters call ApplyDifficulty on the Duck fetched here.
    /// A difficulty other than the three checked values applies nothing.
    /// </summary>
    public void AssignDifficulty(int gameHour) {
        duckLogic = GetComponent<Duck>();
        currentHour = gameHour;
        difficulty = DuckSeasonManager.instance.difficulty;

        if (difficulty == Difficulty.EASY) {
            SetEasy();
        }
        if (difficulty == Difficulty.MEDIUM) {
            SetMedium();
        }
        if (difficulty == Difficulty.HARD) {
            SetHard();
        }
    }

    void SetEasy() {
        print("Difficulty manager initailizing easy mode");
        spook = false;
        // The last hour, 7, gets six rounds. Every other hour, including out-of-range ones, gets
        // one round on Easy and three on Medium and Hard.
        if (currentHour != 7) {
            numOfRounds = 1;
        }
        else {
            numOfRounds = 6;
        }

        ducksPerWave = 1;
        //Difficulty switcher
        switch (currentHour) {
            case (0): {
                    minMoveRate = 1f;
                    maxMoveRate = 3f;
                    break;
                }
            case (1): {
                    minMoveRate = 1.1f;
                    maxMoveRate = 3.2f;
                    break;
                }
            case (2): {
                    minMoveRate = 1.2f;
                    maxMoveRate = 3.2f;
                    break;
                }
            case (3): {
                    minMoveRate = 1.3f;
                    maxMoveRate = 3.3f;
                    break;
                }
            case (4): {
                    minMoveRate = 1.4f;
                    maxMoveRate = 3.4f;
                    break;
                }
            case (5): {
                    minMoveRate = 1.5f;
                    maxMoveRate = 3.5f;
                    break;
                }
            case (6): {
                    minMoveRate = 1.6f;
                    maxMoveRate = 3.6f;
                    break;
                }
            case (7): {
                    minMoveRate = 1.7f;
                    maxMoveRate = 3.7f;
                    break;
                }
            default: {
                    print("Difficulty switch is being set to default setting, gamehour ref missing?");
                    minMoveRate = 1f;
                    maxMoveRate = 3f;
                    escapeTime = 15;
                    break;
                }
        }
        duckLogic.ApplyDifficulty(minMoveRate, maxMoveRate, escapeTime, spook, numOfRounds, ducksPerWave);
    }

    void SetMedium() {
        print("Difficulty manager initailizing medium mode");
        // This is set true here, but every case below overrides it: off for hours 0 to 2 and the
        // default, on from hour 3.
        spook = true;
        if (currentHour != 7) {
            numOfRounds = 3;
        }
        else {
            numOfRounds = 6;
        }
        //Difficulty switcher
        switch (currentHour) {
            case (0): {
                    minMoveRate = 1f;
                    maxMoveRate = 3f;
                    escapeTime = 15;
                    spook = false;
                    ducksPerWave = 1;
                    break;
                }
            case (1): {
                    minMoveRate = 1.2f;
                    maxMoveRate = 3.4f;
                    escapeTime = 14;
                    spook = false;
                    ducksPerWave = 1;
                    break;
                }
            case (2): {
                    minMoveRate = 1.4f;
                    maxMoveRate = 3.4f;
                    escapeTime = 13;
                    spook = false;
                    ducksPerWave = 1;
                    break;
                }
            case (3): {
                    minMoveRate = 1.6f;
                    maxMoveRate = 3.6f;
                    escapeTime = 12;
                    spook = true;
                    ducksPerWave = 2;
                    break;
                }
            case (4): {
                    minMoveRate = 1.8f;
                    maxMoveRate = 3.8f;
                    escapeTime = 11;
                    spook = true;
                    ducksPerWave = 2;
                    break;
                }
            case (5): {
                    minMoveRate = 2f;
                    maxMoveRate = 4f;
                    escapeTime = 10;
                    spook = true;
                    ducksPerWave = 2;
                    break;
                }
            case (6): {
                    minMoveRate = 2.2f;
                    maxMoveRate = 4.2f;
                    escapeTime = 9;
                    spook = true;
                    ducksPerWave = 3;
                    break;
                }
            case (7): {
                    minMoveRate = 2.4f;
                    maxMoveRate = 4.4f;
                    escapeTime = 8;
                    spook = true;
                    ducksPerWave = 3;
                    break;
                }
            default: {
                    print("Difficulty switch is being set to default setting, gamehour ref missing?");
                    minMoveRate = 1f;
                    maxMoveRate = 3f;
                    escapeTime = 15;
                    spook = false;
                    ducksPerWave = 1;
                    break;
                }
        }
        duckLogic.ApplyDifficulty(minMoveRate, maxMoveRate, escapeTime, spook, numOfRounds, ducksPerWave);
    }

    void SetHard() {
        print("Difficulty manager initailizing Hard mode");
        // Hard never turns spook off, not even in the default case.
        spook = true;
        if (currentHour != 7) {
            numOfRounds = 3;
        }
        else {
            numOfRounds = 6;
        }
        //Difficulty switcher
        switch (currentHour) {
            case (0): {
                    minMoveRate = 1f;
                    maxMoveRate = 3f;
                    escapeTime = 15;
                    ducksPerWave = 1;
                    break;
                }
            case (1): {
                    minMoveRate = 1.3f;
                    maxMoveRate = 3.3f;
                    escapeTime = 13;
                    ducksPerWave = 2;
                    break;
                }
            case (2): {
                    minMoveRate = 1.6f;
                    maxMoveRate = 3.6f;
                    escapeTime = 11;
                    ducksPerWave = 3;
                    break;
                }
            case (3): {
                    minMoveRate = 1.9f;
                    maxMoveRate = 3.9f;
                    escapeTime = 9;
                    ducksPerWave = 3;
                    break;
                }
            case (4): {
                    minMoveRate = 2.2f;
                    maxMoveRate = 4.2f;
                    escapeTime = 7;
                    ducksPerWave = 3;
                    break;
                }
            case (5): {
                    minMoveRate = 2.5f;
                    maxMoveRate = 4.5f;
                    escapeTime = 6;
                    ducksPerWave = 3;
                    break;
                }
            case (6): {
                    minMoveRate = 2.8f;
                    maxMoveRate = 4.8f;
                    escapeTime = 6;
                    ducksPerWave = 3;
                    break;
                }
            case (7): {
                    minMoveRate = 3.1f;
                    maxMoveRate = 5.1f;
                    escapeTime = 6;
                    ducksPerWave = 3;
                    break;
                }
            // Unlike the other levels, Hard's default case keeps three ducks per wave.
            default: {
                    print("Difficulty switch is being set to default setting, gamehour ref missing?");
                    minMoveRate = 1f;
                    maxMoveRate = 3f;
                    escapeTime = 15;
                    ducksPerWave = 3;
                    break;
                }
        }
        // Hour 7 on Hard sends 6 rounds of up to 3 ducks, the largest set any branch passes.
        duckLogic.ApplyDifficulty(minMoveRate, maxMoveRate, escapeTime, spook, numOfRounds, ducksPerWave);
    }
}
