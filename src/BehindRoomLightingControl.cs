/*
 * Sets the lighting behind the room once at start to match the story-mode game hour, and does
 * nothing in other modes. Early hours recolor the sun lights and dim the TV light and lamp-shade
 * glow through TurnLights. Hours 4 to 6 only recolor the suns, and hours 7 to 11 switch the sun
 * lights off.
 */
using UnityEngine;

public class BehindRoomLightingControl : MonoBehaviour
{
    public Light[] SunLights;
    public Light TVLight;
    public Renderer[] LampShades;
    public Color HourStartSunColor;
    public Color Hour4SunColor;
    public Color Hour5SunColor;
    public Color Hour6SunColor;
	
	// Use this for initialization
	void Start () {

        if (DuckSeasonManager.instance.gameMode == GameMode.STORY)
        {
            GameHour curHour = DuckSeasonManager.instance.gameHour;
            print(curHour);

            // Hours with no case leave every light as it was placed in the scene.
            switch (curHour)
            {
                case GameHour.NOON:
                case GameHour.HOUR1:
                case GameHour.HOUR2:
                case GameHour.HOUR3:
                    TurnLights(HourStartSunColor);
                    break;

                case GameHour.HOUR4:
                    foreach (Light L in SunLights)
                    {
                        L.color = Hour4SunColor;
                    }
                    break;

                case GameHour.HOUR5:
                    foreach (Light L in SunLights)
                    {
                        L.color = Hour5SunColor;
                    }
                    break;

                case GameHour.HOUR6:
                    foreach (Light L in SunLights)
                    {
                        L.color = Hour6SunColor;
                    }
                    break;
                case GameHour.HOUR7:
                case GameHour.HOUR8:
                case GameHour.HOUR9:
                case GameHour.HOUR10:
                case GameHour.HOUR11:
                    foreach (Light L in SunLights)
                    {
                        L.gameObject.SetActive(false);
                    }
                    break;
                default:

                    break;
            }
        }
	}

    /// <summary>
    /// Recolors every sun light, then scales the TV intensity and each lamp shade's emission by the
    /// color's alpha, so alpha 0.5 turns an intensity of 2 into 1. The scaling multiplies the
    /// current values, so each further call would dim them again.
    /// </summary>
    void TurnLights(Color HourColor)
    {
        foreach (Light L in SunLights)
        {
            L.color = HourColor;
        }

        TVLight.intensity *= HourColor.a;

        foreach (Renderer R in LampShades)
        {
            // Renderer.material returns this renderer's own material instance, so the emission
            // change stays off other objects that share the material.
            R.material.SetColor("_EmissionColor", R.material.GetColor("_EmissionColor") * HourColor.a);
        }
    }
}
