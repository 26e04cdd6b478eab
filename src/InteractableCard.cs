/*
 * A collectible card that decides in Start whether it exists and marks itself collected on the
 * DuckSeasonManager instance when grabbed. A card lives only when beyondDuckSeason is on and
 * either its collected flag is set or the active scene is the one tied to its number. Otherwise it
 * is made kinematic, set to DISABLE and deactivated. Grabbing sets the flag, so later Start checks
 * find it set. Impacts play floor or wall sounds whose volume grows with speed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InteractableCard : HandGrabbable
{
    #region PUBLIC VARIABLES
    [Header("Card Options")]
    public GameObject particleBlaster;
    public int cardNumber;
    public bool shouldLive;
    public bool isMagical;

    #endregion

    #region START FUNCTIONS
    private void Start()
    {
        // Loading this scene turns the mode on; nothing here turns it off. Outside the mode every
        // card is hidden.
        if (SceneManager.GetActiveScene().name == "BeyondDuckSeason") {
            DuckSeasonManager.instance.beyondDuckSeason = true;
        }
        particleBlaster.SetActive(false);
        shouldLive = false;
        if (DuckSeasonManager.instance.beyondDuckSeason)
        {
            // A cardNumber outside 0 to 4 matches no case and leaves the card hidden.
            switch (cardNumber)
            {
                case 0:
                    if (DuckSeasonManager.instance.card_monkey || SceneManager.GetActiveScene().name == "dollhouse") {
                        shouldLive = true;
                    }
                    break;
                case 1:
                    if (DuckSeasonManager.instance.card_cat || SceneManager.GetActiveScene().name == "staredown") {
                        shouldLive = true;
                    }
                    break;
                case 2:
                    if (DuckSeasonManager.instance.card_candle || SceneManager.GetActiveScene().name == "elevenpm")
                    {
                        shouldLive = true;
                    }
                    break;
                case 3:
                    if (DuckSeasonManager.instance.card_dice || SceneManager.GetActiveScene().name == "TheConstruct Interactable Objects Testing")
                    {
                        shouldLive = true;
                    }
                    break;
                case 4:
                    if (DuckSeasonManager.instance.card_entity || SceneManager.GetActiveScene().name == "BeyondDuckSeason")
                    {
                        shouldLive = true;
                    }
                    break;
            }
        }
        
        if (shouldLive)
        {
            myRigidbody.isKinematic = false;
            myRigidbody.useGravity = true;
            state = states.ENABLE;
        }
        else
        {
            myRigidbody.isKinematic = true;
            myRigidbody.useGravity = false;
            state = states.DISABLE;
            shouldLive = false;
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs the base grab first, then records the card as collected; numbers outside 0 to 4 record
    /// nothing.
    /// </summary>
    protected override void OnGrab(bool isSilent = false)
    {
        base.OnGrab(isSilent);
        switch (cardNumber)
        {
            case 0:
                DuckSeasonManager.instance.card_monkey = true;
                break;
            case 1:
                DuckSeasonManager.instance.card_cat = true;
                break;
            case 2:
                DuckSeasonManager.instance.card_candle = true;
                break;
            case 3:
                DuckSeasonManager.instance.card_dice = true;
                break;
            case 4:
                DuckSeasonManager.instance.card_entity = true;
                break;
        }
    }
    #endregion

    #region COLLISION FUNCTIONS

    private void OnCollisionEnter(Collision col)
    {
        lastObjectCollision = col.gameObject.name;
        wasThrown = false;
        // Only impacts faster than 1 make a sound. Volume is 0.16 per unit of speed plus 0.2, so
        // speed 2 gives 0.52 and speed 5 gives 1.0. Carpet and any other tag use the floor sounds
        // and distances; wall uses the wall ones.
        if (col.relativeVelocity.magnitude > 1.0f)
        {
            float relativeForce = col.relativeVelocity.magnitude;
            float mappedVolume = relativeForce * 0.16f + 0.2f;
            switch (col.gameObject.tag)
            {
                case "carpet":
                    if (myAudioSource != null)
                    {
                        this.myAudioSource.minDistance = floorHitSoundMinDistance;
                        this.myAudioSource.maxDistance = floorHitSoundMaxDistance;
                    }
                    PlayRandomAudio(floorHitAudioClips, floorHitMixerGroup, mappedVolume);
                    break;
                case "wall":
                    if (myAudioSource != null)
                    {
                        this.myAudioSource.minDistance = wallHitSoundMinDistance;
                        this.myAudioSource.maxDistance = wallHitSoundMaxDistance;
                    }
                    PlayRandomAudio(wallHitAudioClips, wallHitMixerGroup, mappedVolume);
                    break;
                default:
                    if (myAudioSource != null)
                    {
                        this.myAudioSource.minDistance = floorHitSoundMinDistance;
                        this.myAudioSource.maxDistance = floorHitSoundMaxDistance;
                    }
                    PlayRandomAudio(floorHitAudioClips, floorHitMixerGroup, mappedVolume);
                    break;
            }
        }
    }

    private void OnCollisionStay(Collision col)
    {
        // Resting contact also updates the last collided name and clears wasThrown.
        lastObjectCollision = col.gameObject.name;
        wasThrown = false;
    }

    //test for particle Blaster
    private void OnTriggerEnter(Collider col)
    {
        // Matched by object name, so the particles show only while the card overlaps an object
        // with exactly that name.
        if (col.gameObject.name == "prop_ufoCereal")
        {
            particleBlaster.SetActive(true);
        }
    }
    private void OnTriggerExit(Collider col)
    {
        if(col.gameObject.name == "prop_ufoCereal")
        {
            particleBlaster.SetActive(false);
        }
    }
    #endregion
}
