using UnityEngine;

/// <summary>
/// Sets the dog's starting animator parameters once at scene start; later changes come only through
/// TurnTvOff and Spotted.
/// </summary>
public class NPC_Control_Dog_Realworld : MonoBehaviour
{

    public Animator DogAnimator;

    public bool Recording;
    public bool StandingBehind;
    public int RandomAnim;
    public bool TVOff;


    // Start is called before the first frame update
    void Start()
    {

        // TVOff takes priority: when it is set, the Recording and StandingBehind flags are ignored
        // entirely.
        if (TVOff)
        {
            TurnTvOff();
        }
        else
        {
            if (Recording)
            {
                DogAnimator.SetInteger("RandomInt", RandomAnim);
                DogAnimator.SetBool("Recording", true);
            }

            // Both flags may be set together; each writes the same RandomAnim value, so the order
            // does not change RandomInt.
            if (StandingBehind)
            {
                DogAnimator.SetInteger("RandomInt", RandomAnim);
                DogAnimator.SetBool("StandingBehind", true);
            }
        }




    }

    // Update is called once per frame
    void Update()
    {

    }

    //this function sends a trigger to the animator to have the dog turn off the TV
    public void TurnTvOff()
    {
        DogAnimator.SetTrigger("TVOff");
    }


    /// <summary>
    /// Only ever sets ContinueHide to true; nothing in this class clears it.
    /// </summary>
    public void Spotted()
    {
        DogAnimator.SetBool("ContinueHide", true);
    }


}
