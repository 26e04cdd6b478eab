/*
 * A debug panel that mirrors save-related values from DuckSeasonManager. Start launches a
 * coroutine that refreshes all eight text fields at once and then every second, until the object
 * is disabled or destroyed. DeleteSaveFile passes a button press on to the manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIDebugSaveFile : MonoBehaviour
{
    public Text gamehour;
    public Text lastgamehour;
    public Text trophies;
    public Text totalScore;
    public Text doghit;
    public Text endingsComplete;
    public Text isGamePlus;
    public Text isCopsCalled;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(CoUpdatetext());
    }

    IEnumerator CoUpdatetext()
    {
        while(true)
        {
            UpdateText();
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// With no manager instance the texts keep their last values, and the loop tries again a second
    /// later. Boolean fields display as True or False.
    /// </summary>
    public void UpdateText()
    {
        if (DuckSeasonManager.instance == null)
            return;

        gamehour.text = DuckSeasonManager.instance.gameHour.ToString();
        lastgamehour.text = DuckSeasonManager.instance.lastGameHour.ToString();
        trophies.text = DuckSeasonManager.instance.gameTrophies.ToString();
        totalScore.text = DuckSeasonManager.instance.totalScore.ToString();
        doghit.text = DuckSeasonManager.instance.dogHits.ToString();
        endingsComplete.text = DuckSeasonManager.instance.isAllOtherEndingsComplete.ToString();
        isGamePlus.text = DuckSeasonManager.instance.isGamePlus.ToString();
        isCopsCalled.text = DuckSeasonManager.instance.isCopsCalled.ToString();
    }
    public void DeleteSaveFile()
    {
        DuckSeasonManager.instance.DeleteSaveFile();
    }
}
