/*
 * Tracks which of eleven clock hours, 0 to 10, are currently set, and reveals a group of hidden
 * objects with a win sound once all of them are set. Control_SecretClockControl calls SetTimeHour
 * when its trigger is entered and again when it is left. Each call flips one flag and then
 * re-checks completion. The correct and wrong clips play through the shared coreSource.
 */
using UnityEngine;

public class Control_Staredown : MonoBehaviour {

    /// <summary>
    /// There is one flag per hour, matched to SetTimeHour's argument from 0 (noonHand) to 10
    /// (tenHand). All eleven must be true at the same time to win.
    /// </summary>
    public bool noonHand;
    public bool oneHand;
    public bool twoHand;
    public bool threeHand;
    public bool fourHand;
    public bool fiveHand;
    public bool sixHand;
    public bool sevenHand;
    public bool eightHand;
    public bool nineHand;
    public bool tenHand;

    /// <summary>
    /// CheckComplete switches these objects on when every hour is set.
    /// </summary>
    public GameObject leftEye;
    public GameObject rightEye;
    public GameObject toolTip;
    public GameObject lighterGuy;
    public GameObject kidWizardBook;
    public GameObject duckSeasonBox;
    public GameObject abcToolTip;

    public AudioSource winningSource;
    public AudioSource coreSource;
    public AudioClip winSound;
    public AudioClip correctClip;
    public AudioClip wrongClip;

    /// <summary>
    /// Assigning a new clip and calling Play restarts coreSource, so a correct clip and a wrong
    /// clip do not overlap on this source.
    /// </summary>
    public void PlayCorrectClip()
    {
        coreSource.clip = correctClip;
        coreSource.Play();
    }
    public void PlayWrongClip()
    {
        coreSource.clip = wrongClip;
        coreSource.Play();
    }
    /// <summary>
    /// Toggles rather than sets, so two calls for the same hour cancel out: entering hour 3 sets
    /// threeHand true and leaving it sets it false again. Values outside 0 to 10 change no flag but
    /// still run CheckComplete.
    /// </summary>
    public void SetTimeHour(int hourSwitch)
    {
        switch (hourSwitch)
        {
            case 0:
                if(noonHand == true)
                {
                    noonHand = false;
                }
                else
                {
                    noonHand = true;
                }
                break;
            case 1:
                if (oneHand == true)
                {
                    oneHand = false;
                }
                else
                {
                    oneHand = true;
                }
                break;
            case 2:
                if (twoHand == true)
                {
                    twoHand = false;
                }
                else
                {
                    twoHand = true;
                }
                break;
            case 3:
                if (threeHand == true)
                {
                    threeHand = false;
                }
                else
                {
                    threeHand = true;
                }
                break;
            case 4:
                if (fourHand == true)
                {
                    fourHand = false;
                }
                else
                {
                    fourHand = true;
                }
                break;
            case 5:
                if (fiveHand == true)
                {
                    fiveHand = false;
                }
                else
                {
                    fiveHand = true;
                }
                break;
            case 6:
                if (sixHand == true)
                {
                    sixHand = false;
                }
                else
                {
                    sixHand = true;
                }
                break;
            case 7:
                if (sevenHand == true)
                {
                    sevenHand = false;
                }
                else
                {
                    sevenHand = true;
                }
                break;
            case 8:
                if (eightHand == true)
                {
                    eightHand = false;
                }
                else
                {
                    eightHand = true;
                }
                break;
            case 9:
                if (nineHand == true)
                {
                    nineHand = false;
                }
                else
                {
                    nineHand = true;
                }
                break;
            case 10:
                if (tenHand == true)
                {
                    tenHand = false;
                }
                else
                {
                    tenHand = true;
                }
                break;
        }
        CheckComplete();
    }

    public void CheckComplete()
    {
        // This runs after every toggle, so the reveal and the win sound happen on any call made
        // while all eleven flags are true.
        if(noonHand && oneHand && twoHand && threeHand && fourHand && fiveHand && sixHand && sevenHand && eightHand && nineHand && tenHand)
        {
            leftEye.SetActive(true);
            rightEye.SetActive(true);
            toolTip.SetActive(true);
            lighterGuy.SetActive(true);
            kidWizardBook.SetActive(true);
            duckSeasonBox.SetActive(true);
            abcToolTip.SetActive(true);
            winningSource.PlayOneShot(winSound);
        }             
    }
       

}
