/*
 * A texture quality button. Start applies the saved quality as QualitySettings.masterTextureLimit
 * and shows the matching label. ToggleUIQuality steps the index downward, going LOWEST, MEDIUM,
 * MAX and then wrapping, and stores the chosen level on DuckSeasonManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Quality : MonoBehaviour {
    int tempQuality = 1;
    string diffString;
    public Text qualityButtonText;
	
   public void Start()
   {
        // The enum's integer value becomes the texture limit, where 0 is full resolution and each
        // step halves it. A value other than 0, 1 or 2 matches no branch below.
        QualitySettings.masterTextureLimit = (int)DuckSeasonManager.instance.quality;

        if (QualitySettings.masterTextureLimit == 2)
        {
            diffString = "LOWEST";
            tempQuality = 2;
        }

        if (QualitySettings.masterTextureLimit == 1)
        {
            diffString = "MEDIUM";
            tempQuality = 1;
        }

        if (QualitySettings.masterTextureLimit == 0)
        {
            diffString = "MAX";
            tempQuality = 0;
        }

        qualityButtonText.text = diffString;
    }

   public void ToggleUIQuality()
   {
        // For example, from 0 (MAX) the decrement gives -1, which wraps to 2 (LOWEST).
        tempQuality--;
        if(tempQuality < 0)
        {
            tempQuality = 2;
        }

       switch (tempQuality)
       {
           case 2:
               diffString = "LOWEST";
               // Only the manager is updated; unlike Start, this method does not set
               // masterTextureLimit.
               DuckSeasonManager.instance.quality = GraphicQuality.LOW;
               break;
           case 1:
               diffString = "MEDIUM";
               DuckSeasonManager.instance.quality = GraphicQuality.MEDIUM;
               break;
           case 0:
               diffString = "MAX";
               DuckSeasonManager.instance.quality = GraphicQuality.HIGH;
               break;
       }
       qualityButtonText.text = diffString;
   }
}
