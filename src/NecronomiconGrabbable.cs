/*
 * A grabbable book that becomes a physics prop only once every ending is complete, and loads
 * secret scenes when it hits certain objects. Start sets the rigidbody and state from
 * isAllEndingsComplete. Each collision checks the thrown-at-mom achievement and plays a
 * speed-scaled impact sound. Then, when isAllOtherEndingsComplete holds, it loads the beyond scene
 * on a Finish-tagged object, or the living room on the named game box.
 */
using UnityEngine;

public class NecronomiconGrabbable : HandGrabbable
{
    void Start()
    {
        // Otherwise the body stays kinematic with no gravity, and the state is DISABLE.
        if (DuckSeasonManager.instance.isAllEndingsComplete)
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
        }
    }

    void OnCollisionEnter(Collision col)
    {
        // Counts only for the first contact after a throw, since wasThrown is cleared just below.
        if (col.gameObject.CompareTag("mom") && wasThrown)
        {
            SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_SAVED_MOM);
        }
        lastObjectCollision = col.gameObject.name;
        wasThrown = false;
        if (col.relativeVelocity.magnitude > 1f)
        {
            float magnitude = col.relativeVelocity.magnitude;
            // Example: a 4 unit/s hit gives 4 × 0.16 + 0.2 = 0.84. Contacts at 1 unit/s or less
            // are silent.
            float hitVolume = (magnitude * 0.16f + 0.2f);
            switch (col.gameObject.tag)
            {
                case "carpet":
                    {
                        if (this.myAudioSource != null)
                        {
                            myAudioSource.minDistance = floorHitSoundMinDistance;
                            myAudioSource.maxDistance = floorHitSoundMaxDistance;
                        }
                        PlayRandomAudio(floorHitAudioClips, floorHitMixerGroup, hitVolume, false);
                        break;
                    }
                case "wall":
                    {
                        if (this.myAudioSource != null)
                        {
                            myAudioSource.minDistance = wallHitSoundMinDistance;
                            myAudioSource.maxDistance = wallHitSoundMaxDistance;
                        }
                        PlayRandomAudio(wallHitAudioClips, wallHitMixerGroup, hitVolume, false);
                        break;
                    }
                default:
                    {
                        if (this.myAudioSource != null)
                        {
                            myAudioSource.minDistance = floorHitSoundMinDistance;
                            myAudioSource.maxDistance = floorHitSoundMaxDistance;
                        }
                        PlayRandomAudio(floorHitAudioClips, floorHitMixerGroup, hitVolume, false);
                        break;
                    }
            }
        }

        #region Deluxe Secret Endings
        // Gated on isAllOtherEndingsComplete, a separate flag from the isAllEndingsComplete that
        // enables the book in Start.
        if (DuckSeasonManager.instance.isAllOtherEndingsComplete)
        {
            // "Finish" is a tag; the game box is matched by its name, as KidWizardGrabbable does.
            switch (col.gameObject.tag)
            {
                case "Finish":
                    //deluxe secret scene
                    DuckSeasonManager.instance.LoadSecretBeyond();
                    break;

                default:
                    // A Finish-tagged object never reaches this name check, so the game box loads
                    // the living room only when it carries some other tag.
                    if (col.gameObject.name == "interactable_gameBox_A_DuckSeason")
                    {
                        //deluxe secret ending
                        DuckSeasonManager.instance.LoadLivingRoomScene();
                    }
                    break;
            }
        }
        #endregion
    }
}
