/*
 * A grabbable pumpkin that exists only in game-plus mode. Start either activates it with physics,
 * floating without gravity when floaty is set, or makes it kinematic, disabled and inactive.
 * Collisions unlock an achievement when a thrown pumpkin hits an object tagged mom, record the
 * last object hit, and play a floor or wall hit sound whose volume grows with impact speed.
 */
using UnityEngine;
using Valve.VR;
using UnityEngine.Audio;

public class PumpkinGrabbable : HandGrabbable
{
    public bool floaty;
    private void Start()
    {
        if (DuckSeasonManager.instance.isGamePlus)
        {
            gameObject.SetActive(true);
            if (floaty) {
                myRigidbody.isKinematic = false;
                myRigidbody.useGravity = false;
            } else {
                myRigidbody.isKinematic = false;
                myRigidbody.useGravity = true;
            }
            
            state = states.ENABLE;
            // In the shown code the mesh collider is switched on only here, in game-plus mode.
            gameObject.GetComponent<MeshCollider>().enabled = true;
        } else {
            myRigidbody.isKinematic = true;
            myRigidbody.useGravity = false;
            state = states.DISABLE;
            gameObject.SetActive(false);
        }
    }

    private void OnCollisionEnter(Collision col)
    {
        // wasThrown is read before it is cleared below, so only the first contact after a throw
        // can unlock the achievement.
        if (col.gameObject.CompareTag("mom") && wasThrown)
        {
            SteamStatsAndAchievements.instance.UnlockAchievement(SteamStatsAndAchievements.Achievement.ACH_SAVED_MOM);
        }

        lastObjectCollision = col.gameObject.name;
        wasThrown = false;
        if (col.relativeVelocity.magnitude > 1f)
        {
            float t = col.relativeVelocity.magnitude;
            // Volume grows linearly with impact speed: 1 m/s gives 0.36, 5 m/s gives 1.0, and
            // faster hits go above 1.
            float v = t * 0.16f + 0.2f;
            switch (col.gameObject.tag)
            {
                // Untagged objects and any unlisted tag use the floor sounds, the same as carpet.
                default:
                    {
                        if (myAudioSource != null)
                        {
                            myAudioSource.minDistance = floorHitSoundMinDistance;
                            myAudioSource.maxDistance = floorHitSoundMaxDistance;
                        }
                        PlayRandomAudio(floorHitAudioClips, floorHitMixerGroup, v, false);
                        break;
                    }
                case "carpet":
                    {
                        if (myAudioSource != null)
                        {
                            myAudioSource.minDistance = floorHitSoundMinDistance;
                            myAudioSource.maxDistance = floorHitSoundMaxDistance;
                        }
                        PlayRandomAudio(floorHitAudioClips, floorHitMixerGroup, v, false);
						break;
                    }
                case "wall":
                    {
                        if (myAudioSource != null)
                        {
                            myAudioSource.minDistance = wallHitSoundMinDistance;
                            myAudioSource.maxDistance = wallHitSoundMaxDistance;
                        }
                        PlayRandomAudio(wallHitAudioClips, wallHitMixerGroup, v, false);
						break;
                    }
            }
        }
    }
}
