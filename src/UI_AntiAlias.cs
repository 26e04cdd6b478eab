/*
 * Options buttons for full screen and anti-aliasing. Startingit runs on Start and on every menu
 * open, reading the current full-screen state and QualitySettings.antiAliasing into the labels and
 * the tempAlias index. ToggleUIAntiAliasing steps that index from 0 to 3, wrapping back to 0, and
 * stores the matching level on DuckSeasonManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_AntiAlias : MonoBehaviour
{
   string aliasString;
   public Text aliasButtonText;
   public Text screenButtonText;
   /// <summary>
   /// 0 is none, 1 is MSAA 2x, 2 is 4x and 3 is 8x.
   /// </summary>
   public int tempAlias = 1;

   public void ToggleFullScreen()
   {
        if (Screen.fullScreen == true)
        {
            screenButtonText.text = "Disabled";
            Screen.fullScreen = false;
        }
        else
        {
            screenButtonText.text = "Enabled";
            Screen.fullScreen = true;
        }

        
    }

   public void ToggleUIAntiAliasing()
   {
        // For example, from 3 (8x) the increment gives 4, which wraps to 0 (none).
        tempAlias++;
       if(tempAlias > 3)
        {
            tempAlias = 0;
        }

       switch (tempAlias)
       {
           case 0:
               aliasString = "None";
               // Only the manager is updated; QualitySettings is not changed here, so Startingit
               // later reads whatever level is actually applied.
               DuckSeasonManager.instance.antiAliasing = AntiAliasing.DISABLED;
               break;
           case 1:
               aliasString = "MSAA 2X";
               DuckSeasonManager.instance.antiAliasing = AntiAliasing.TWO;
               break;
           case 2:
               aliasString = "MSAA 4X";
               DuckSeasonManager.instance.antiAliasing = AntiAliasing.FOUR;
                break;
           case 3:
               aliasString = "MSAA 8X";
               DuckSeasonManager.instance.antiAliasing = AntiAliasing.EIGHT;
               break;
       }
       aliasButtonText.text = aliasString;
   }

    public void OnMenuOpen()
    {
        Startingit();
    }

    void Start()
   {
        Startingit();
    }

    void Startingit()
    {    
        // The full-screen label is optional here, but the anti-aliasing label is always written.
        if (screenButtonText)
        {
            if (Screen.fullScreen == true)
            {
               screenButtonText.text = "Enabled";
            }
            else
            {
               screenButtonText.text = "Disabled";
            }
        }

        // A sample count other than 0, 2, 4 or 8 matches no branch, so tempAlias and aliasString
        // keep their earlier values.
        if(QualitySettings.antiAliasing == 0)
        {
            aliasString = "None";
            tempAlias = 0;
        }
        if (QualitySettings.antiAliasing == 2)
        {
            aliasString = "MSAA 2X";
            tempAlias = 1;
        }
        if (QualitySettings.antiAliasing == 4)
        {
            aliasString = "MSAA 4X";
            tempAlias = 2;
        }
        if (QualitySettings.antiAliasing == 8)
        {
            aliasString = "MSAA 8X";
            tempAlias = 3;
        }
        aliasButtonText.text = aliasString;
    }
}
