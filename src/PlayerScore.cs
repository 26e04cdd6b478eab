using UnityEngine;
using UnityEngine.UI;

public class PlayerScore : MonoBehaviour {


    public int score;

    public int Highscore;

    public Text HighscoreText;

    public Text scoreText;

    public string diffString;

    public Duck duck;

	public float careerShots;
	public float careerHits;
	public float levelAcc;
	float careerAcc;


	public Text accuracyText;

    /// <summary>
    /// Number of ducks hit over the course of the run. For internal use, using vs using DuckSeasonManager's lastGameScore may lead to unintended behaviours
    /// </summary>
    public int totalDuckHits;

    // Use this for initialization
    public void Start()
    {
        // With no saved key the high score starts at 0.
        if (PlayerPrefs.HasKey("Highscore"))
        {
            Highscore = PlayerPrefs.GetInt("Highscore");
        }

        else
        {
            Highscore = 0;
        }
    }

	
	//player's accuracy
	public void SaveAcc(float shots,float hits){
		careerShots = careerShots + shots;
		careerHits = careerHits + hits;
        // With zero shots levelAcc keeps its previous value, avoiding a divide by zero.
        if (shots!=0)
        {
            // Floats keep this from being integer division: 3 hits of 4 shots gives 0.75, shown as
            // "75%".
            levelAcc = (hits/shots);
        }
        
        float temp = levelAcc*100;
		accuracyText.text = temp.ToString ("F0") + "%";
	}

    public void SaveHighScore()
    {
        // A new best is kept in PlayerPrefs, where Start reads it back.
        if (score > Highscore)
        {
            Highscore = score;
            PlayerPrefs.SetInt("Highscore", Highscore);
        }
        if (HighscoreText != null)
        {
            HighscoreText.text = Highscore.ToString();
        }
       
        DuckSeasonManager.instance.lastGameDucksKilled = totalDuckHits;
        DuckSeasonManager.instance.lastGameScore = score;

    }

    public void IncreaseScore(int amount)
    {
        score += amount;
        // D9 pads to nine digits, e.g. 1500 shows as "000001500".
        scoreText.text = score.ToString("D9");
    }     
}
