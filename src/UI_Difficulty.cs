/*
 * A difficulty button that cycles EASY, MEDIUM and HARD and writes the choice to
 * DuckSeasonManager. Start and OnMenuOpen read the manager's difficulty into the index and label,
 * and ToggleUIDifficulty advances from that index. Both the TV label and the menu label are
 * updated when they are assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Difficulty : MonoBehaviour {
   /// <summary>
   /// The index and string are static, so all instances of this component share them. A toggle on
   /// one instance changes where the next toggle on another instance starts.
   /// </summary>
   static int tempDifficulty = 1;
   static string diffString;
   public Text difficultyButtonTVText;
   public Text difficultyButtonMenuText;
	
   public void ToggleUIDifficulty()
   {
        print("difficulty changed in options");
        // For example, from 2 (HARD) the increment gives 3, which wraps to 0 (EASY).
        tempDifficulty++;
        if(tempDifficulty > 2)
        {
            tempDifficulty = 0;
        }
       
       switch (tempDifficulty)
       {
           case 0:
               diffString = "EASY";
               DuckSeasonManager.instance.difficulty = Difficulty.EASY;
               break;
           case 1:
               diffString = "MEDIUM";
               DuckSeasonManager.instance.difficulty = Difficulty.MEDIUM;
               break;
           case 2:
               diffString = "HARD";
               DuckSeasonManager.instance.difficulty = Difficulty.HARD;
                break;
       }

       if(difficultyButtonTVText)
        {
            difficultyButtonTVText.text = diffString;
        }

       if(difficultyButtonMenuText)
        {
            difficultyButtonMenuText.text = diffString;
        }
   }

    public void Start()
    {
        // A difficulty outside these three values leaves the shared index and string unchanged.
        if (DuckSeasonManager.instance.difficulty == Difficulty.EASY)
        {
            diffString = "EASY";
            tempDifficulty = 0;
        }
        if (DuckSeasonManager.instance.difficulty == Difficulty.MEDIUM)
        {
            diffString = "MEDIUM";
            tempDifficulty = 1;
        }
        if (DuckSeasonManager.instance.difficulty == Difficulty.HARD)
        {
            diffString = "HARD";
            tempDifficulty = 2;
        }

        if (difficultyButtonTVText)
        {
            difficultyButtonTVText.text = diffString;
        }

        if (difficultyButtonMenuText)
        {
            difficultyButtonMenuText.text = diffString;
        }
    }

    /// <summary>
    /// Repeats the Start sync, so a change made elsewhere appears when the menu opens.
    /// </summary>
    public void OnMenuOpen()
    {
        if (DuckSeasonManager.instance.difficulty == Difficulty.EASY)
        {
            diffString = "EASY";
            tempDifficulty = 0;
        }
        if (DuckSeasonManager.instance.difficulty == Difficulty.MEDIUM)
        {
            diffString = "MEDIUM";
            tempDifficulty = 1;
        }
        if (DuckSeasonManager.instance.difficulty == Difficulty.HARD)
        {
            diffString = "HARD";
            tempDifficulty = 2;
        }

        if (difficultyButtonTVText)
        {
            difficultyButtonTVText.text = diffString;
        }

        if (difficultyButtonMenuText)
        {
            difficultyButtonMenuText.text = diffString;
        }
    }
}
