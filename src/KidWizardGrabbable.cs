/*
 * Makes the kid wizard figure a physics prop only in new game plus, and turns its collisions with
 * named scene objects into secret scene loads. Start sets the rigidbody and the two glitch
 * triggers from isGamePlus, and leaves the glitch particle off in both cases. Each collision first
 * checks the thrown-at-mom achievement, then plays a speed-scaled impact sound. It then looks up
 * the other object's name in two tables: one active in new game plus, the other once all endings
 * are complete. Any table match that loads a scene also unlocks the wizard achievement.
 */
using CinemaDirector;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Audio;

public class KidWizardGrabbable : HandGrabbable
{
    public GameObject glitchTrig;
    public GameObject glitchTrigOther;
    public GameObject glitchParticle;

    private void Start()
    {
        if (DuckSeasonManager.instance.isGamePlus == true)
        {
            myRigidbody.isKinematic = false;
            myRigidbody.useGravity = true;
            state = states.ENABLE;
            // The glitch triggers are live only while the prop itself is enabled.
            glitchTrig.SetActive(true);
            glitchTrigOther.SetActive(true);
            glitchParticle.SetActive(false);
        }
        else
        {
            myRigidbody.isKinematic = true;
            myRigidbody.useGravity = false;
            state = states.DISABLE;
            glitchTrig.SetActive(false);
            glitchTrigOther.SetActive(false);
            glitchParticle.SetActive(false);
        }
    }

    void OnCollisionEnter(Collision col)
    {
        // wasThrown is cleared a few lines below on every collision, so only the first contact
        // after a throw can grant this achievement.
        if (col.gameObject.CompareTag("mom") && wasThrown)
        {
            SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_SAVED_MOM);
        }
        lastObjectCollision = col.gameObject.name;
        wasThrown = false;
        if (col.relativeVelocity.magnitude > 1f)
        {
            float magnitude = col.relativeVelocity.magnitude;
            // Example: a 3 unit/s impact gives 3 × 0.16 + 0.2 = 0.68. Nothing plays at or below 1
            // unit/s.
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
        // Set by each case that loads a scene. Both switches may run on the same collision, but
        // their names do not overlap, so at most one case matches.
        bool didUnlock = false;

        if (DuckSeasonManager.instance.isGamePlus)
        {
            switch (col.gameObject.name)
            {
                case "interactable_actionfigure_wolfguy":
                    //deluxe secret ending
                    DuckSeasonManager.instance.LoadSecretDollHouse();
                    didUnlock = true;
                    break;
                case "joint_showcase":
                    //deluxe secret ending
                    DuckSeasonManager.instance.LoadSecretShowcase();
                    didUnlock = true;
                    break;
                case "prop_pumpkinCol":
                    //deluxe secret ending
                    DuckSeasonManager.instance.LoadSecretHalloween();
                    didUnlock = true;
                    break;
                case "interactable_gameBox_A_DuckSeason":

                    //deluxe secret ending
                    DuckSeasonManager.instance.LoadLivingRoomScene();
                    didUnlock = true;
                    break;
                default:
                    break;
            }
        }

        // Checked separately from isGamePlus, so these names work whenever all endings are done,
        // with or without new game plus.
        if (DuckSeasonManager.instance.isAllEndingsComplete)
        {
            switch (col.gameObject.name)
            {
                case "catclock":
                    DuckSeasonManager.instance.LoadSecretStaredown();
                    didUnlock = true;
                    break;
                case "DogSuit_head_a_jnt":
                    DuckSeasonManager.instance.LoadSecretEasterEgg();
                    didUnlock = true;
                    break;
                case "interactable_flashlight":
                    DuckSeasonManager.instance.LoadSecretElevenPM();
                    didUnlock = true;
                    break;
                case "Exitsign":
                    // Quitting leaves didUnlock false, so the exit sign does not grant the
                    // achievement.
                    Application.Quit();
                    break;
                case "desk_computerDesk":
                    DuckSeasonManager.instance.LoadSecretConstruct();
                    didUnlock = true;
                    break;
                default:
                    break;
            }
        }
        #endregion
        // Granted on each collision that requested a scene load.
        if (didUnlock)
        {
            SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_YOUR_WIZARD);
        }

    }

}
