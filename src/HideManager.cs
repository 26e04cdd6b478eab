/*
 * Sets the object active or inactive on Start from the progress flags on
 * DuckSeasonManager.instance and the chosen mode.
 */
using UnityEngine;

public class HideManager : MonoBehaviour
{
    public enum mode
    {
        ALWAYS,
        GAMEPLUS,
        ALLOTHERENDINGS,
        ALLENDINGS
    }

    public mode whenVisible;

    void Start()
    {
        bool gamePlus = DuckSeasonManager.instance.isGamePlus && (whenVisible == mode.GAMEPLUS);
        bool allOther = DuckSeasonManager.instance.isAllOtherEndingsComplete && (whenVisible == mode.ALLOTHERENDINGS || gamePlus);
        // Each later term only adds cases already covered, so each mode comes down to its own
        // flag: GAMEPLUS needs isGamePlus, ALLOTHERENDINGS needs isAllOtherEndingsComplete,
        // ALLENDINGS needs isAllEndingsComplete.
        bool allThree = DuckSeasonManager.instance.isAllEndingsComplete && (whenVisible == mode.ALLENDINGS || allOther);

        if (whenVisible == mode.ALWAYS || gamePlus || allOther || allThree)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }



}
