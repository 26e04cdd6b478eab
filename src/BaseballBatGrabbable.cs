/*
 * Lets a held bat hurt the dog in a dog-fight scene. A hit on a collider tagged dogDoll calls the
 * director's DamageDog three times and, once health is at or below zero, knocks the body back. It
 * then plays the hit sound and starts a half-second cooldown that blocks further hits.
 */
using UnityEngine;
using System.Collections;

public class BaseballBatGrabbable : HandGrabbable
{
    private DogFightDirector dfDirector;
    public AudioClip hitSound;
    public MeshCollider[] bladeColliders;
    private bool isCooldown;

    protected override void Awake()
    {
        base.Awake();
        // Looked up once at Awake; if the scene has no director, every collision is ignored.
        dfDirector = FindObjectOfType<DogFightDirector>();
    }

    public void ToggleColliders(bool enable)
    {
        for (int i = 0; i < bladeColliders.Length; i++)
        {
            bladeColliders[i].enabled = enable;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (dfDirector == null)
        {
            return;
        }

        if (collision.collider.CompareTag("dogDoll") && !isCooldown)
        {
            dfDirector.DamageDog();
            dfDirector.DamageDog();
            dfDirector.DamageDog();

            if (dfDirector.dogHealth <= 0)
            {
                Rigidbody col = collision.collider.GetComponent<Rigidbody>();
                if (collision.contacts.Length > 0 && col != null)
                {
                    // Impulse opposite the relative velocity, scaled by 15, at the first contact
                    // point; a relative velocity of (0,0,2) gives (0,0,-30).
                    col.AddForceAtPosition(collision.relativeVelocity * -15, collision.contacts[0].point, ForceMode.Impulse);
                }
            }

            myAudioSource.clip = this.hitSound;
            myAudioSource.volume = 1f;
            myAudioSource.minDistance = 5;
            myAudioSource.maxDistance = 10;
            myAudioSource.Play();
            StartCoroutine(CoCooldown());
        }
    }

    IEnumerator CoCooldown()
    {
        // The flag is set before the wait, so collisions in the next 0.5 s are ignored.
        isCooldown = true;
        yield return new WaitForSeconds(.5f);
        isCooldown = false;
    }

}
