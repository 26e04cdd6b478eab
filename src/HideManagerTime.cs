/*
 * Shows the object on Start only when the local system month is listed in activeMonths, and hides
 * it otherwise.
 */
using System;
using UnityEngine;

public class HideManagerTime : MonoBehaviour {

    public enum MONTH
    {
        January  = 1,
        February = 2,
        March    = 3,
        April    = 4,
        May      = 5,
        June     = 6,
        July     = 7,
        August   = 8,
        September= 9,
        October  = 10,
        November = 11,
        December = 12
    }

    public MONTH[] activeMonths;

    void Start()
    {
        bool isValid = false;

        // With an empty list it returns early and the object keeps its current active state.
        if (activeMonths.Length <= 0)
            return;

        foreach (var activeMonth in activeMonths)
        {
            // The enum values match DateTime.Month's 1–12, so the cast compares directly.
            if (DateTime.Now.Month == (int) activeMonth)
            {
                isValid = true;
                break;
            }
        }

        if (isValid)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

}
