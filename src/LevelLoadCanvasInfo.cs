/*
 * Holds Inspector-assigned loading UI references and a LOADTYPE that defaults to GW; it has no
 * behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelLoadCanvasInfo : MonoBehaviour
{
    public enum LOADTYPE
    {
        LR,
        GW,
        GWNIGHT,
        LOAD,
        TITLE,
        PRACTICE
    }

    public Slider slider;
    public Image fadeImage;
    public Image clockImage;
    public AudioSource clockAudio;

    public Image[] sliderDucks;

    public LOADTYPE loadType = LOADTYPE.GW;
}
