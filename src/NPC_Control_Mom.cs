using UnityEngine;

public class NPC_Control_Mom : MonoBehaviour
{

    public AudioSource momsAudioSource;

    public AudioClip baggingAudio;
    public AudioClip sudokuAudio;
    public AudioClip momCleaning;
    public AudioClip momCooking;

    public Animator momAnim;

    /// <summary>
    /// -5 is the default hour; the animator receives whatever value is here unless it is changed
    /// before Start.
    /// </summary>
    public int currentHour = -5;

    public bool alive = true;


    // Start is called before the first frame update
    void Start()
    {
        // Overwrites any Animator assigned in the inspector with the one on this object.
        momAnim = GetComponent<Animator>();

        // AlwaysAnimate keeps her animation running while off camera, so she is in the right pose
        // when the player turns back.
        momAnim.cullingMode = AnimatorCullingMode.AlwaysAnimate;

        if (alive)
        {
            PlayAnimHour();
        }

    }

    // Update is called once per frame
    void Update()
    {

    }

    //this function is called when the player moves to a new hour of the day
    //plays timed audio cues for some hours
    public void playMomAudio(int hour)
    {

        // Only hour 1 plays a sound; hours 0 and 2 and every other value do nothing.
        switch (hour)
        {
            case 0:
                //mom watching the football game
                break;
            case 1:
                //mom selling the groceries to customers
                momsAudioSource.PlayOneShot(baggingAudio);
                break;
            case 2:
                //mom asking the player to play a game (puzzle)
                break;
        }

    }

    //this function sets the current hour on mom's animator
    //this is for when the player moves between hours and has to transition NPC animations
    public void PlayAnimHour()
    {
        momAnim.SetInteger("HourAnimation", currentHour);

    }

    public void PlayAudio()
    {
        // The null check lets this be called from objects with no audio source assigned.
        if (momsAudioSource != null)
        {
            momsAudioSource.Play();
        }

    }


}
