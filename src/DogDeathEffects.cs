/*
 * Plays the dog's death sequence. Start caches the SpringJoint and hides both effect objects.
 * Death shows the active effects and starts a coroutine that anchors the spring to the dog's spine
 * rigidbody. Over fadeTime it ramps outline width, tint and reflectance toward their end values,
 * then hides the dog, shows the pop effects and stops the kill music. Death must not run before
 * Start, which fills DogAnchor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DogDeathEffects : MonoBehaviour
{
    public float fadeTime;
    public GameObject PopEffects, ActiveEffects;
    [Space]
    public Renderer DogRenderer;
    public Color EndColor;
    public float EndFalloff;
    [Space]
    public Renderer OutlineEffect;
    public float EndWidth;

    // Start is called before the first frame update
    void Start()
    {
        DogAnchor = GetComponent<SpringJoint>();
        ActiveEffects.SetActive(false);
        PopEffects.SetActive(false);

    }
    public void Death()
    {
        ActiveEffects.SetActive(true);
        PopEffects.SetActive(false);
        StartCoroutine(deathanimation());
    }
    IEnumerator deathanimation()
    {
        // Moving this object onto the spine joint before connecting avoids the spring snapping
        // across the distance between them.
        transform.position = DogSpineJoint.transform.position;
        DogAnchor.connectedBody = DogSpineJoint.transform.GetComponent<Rigidbody>();
        float elapsedTime = 0;

        // Renderer.material returns a per-renderer instance, so the fade changes only this dog's
        // materials.
        Material outliner = OutlineEffect.material;
        Material doggyboi = DogRenderer.material;
        while(elapsedTime <= fadeTime)
        {
            // Time is added before the ratio, so the last pass can slightly exceed 1, e.g.
            // fadeTime 1, elapsed 0.99 plus 0.02 gives 1.01. The width and reflectance overshoot a
            // little, while Color.Lerp clamps its factor.
            elapsedTime += Time.deltaTime;
            float Completeness = elapsedTime/fadeTime; 
            outliner.SetFloat("g_flOutlineWidth", Completeness*EndWidth);
            doggyboi.SetColor("_Color",Color.Lerp(Color.white,EndColor,Completeness));
            doggyboi.SetFloat("g_flReflectanceMax", Completeness*EndFalloff);
            yield return null;
        }
        yield return new WaitForEndOfFrame();

        ActiveEffects.SetActive(false);
        DogRenderer.enabled = false;
        DogObject.SetActive(false);
        PopEffects.SetActive(true);
        KillMusic.Stop();
        yield return null;
    }
    public Joint DogSpineJoint;
    public GameObject DogObject;
    SpringJoint DogAnchor;
    [Space]
    public AudioSource KillMusic;
}
