/*
 * Turns an object into a physics item that a hand can throw. Awake stamps the "projectile" tag and
 * layer 10 on it, records the rigidbody's default spin limit and sets its AudioSource to fully 3D
 * with no autoplay. release hands the controller's linear and angular velocity to the body, and
 * highlight switches the emission colour of its materials. Hard hits, or any contact with the
 * "Toys" layer, play a random hit clip whose loudness follows impact speed.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof (AudioSource))]
public class Interactable : MonoBehaviour
{
    /// <summary>
    /// Hand reacts only to the "projectile" and "Handle" tags, so the tag set in Awake is what
    /// makes this item highlightable.
    /// </summary>
    public const int ToyLayer = 10;
    public const string Tag = "projectile";

    public static readonly Color blueHighlight = new Color(0.5647059f, 0.8941193f, 0.8823548f);
    public static readonly Color redHighlight = new Color(116f/255f, 28f/255f, 33f/255f);

    Rigidbody body;
    float defaultMaxAngularVelocity;
    protected Renderer[] renderers;
    public AudioClip[] hit;
    public AudioClip thrown;
    public AudioClip grabbed;
    public AudioSource source;
    public Color color = Color.black;

    void Awake()
    {
        gameObject.tag = Tag;
        gameObject.layer = ToyLayer;
        body = GetComponent<Rigidbody>();
        // Stored so that release never lowers the spin cap below the body's original limit.
        defaultMaxAngularVelocity = body.maxAngularVelocity;
        body.isKinematic = false;
        renderers = GetComponents<Renderer>();

        source = GetComponent<AudioSource> ();
        source.spatialBlend = 1f;
        source.playOnAwake = false;
    }

    public void release(int deviceIndex)
    {
        // A -1 index means there is no tracked controller, so the item simply drops with no
        // momentum.
        if (deviceIndex == -1)
        {
            body.velocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
        }
        else
        {
            SteamVR_Controller.Device device = SteamVR_Controller.Input(deviceIndex);
            body.velocity = device.velocity;
            body.angularVelocity = device.angularVelocity;
        }

        // Caps spin at the release speed, but never below the body's original limit, so a slow or
        // zero release (-1 index) still lets physics rotate it.
        body.maxAngularVelocity = Mathf.Max(defaultMaxAngularVelocity, body.angularVelocity.magnitude);
    }


    public void highlight(bool toHighlight)
    {
        Color color = toHighlight ? blueHighlight : Color.black;
        // Walks only the renderers on this GameObject, not on its children, setting the colour on
        // every material of each one.
        for (int i = 0, len1 = renderers.Length; i < len1; ++i)
        {
            for (int j = 0, len2 = renderers[i].materials.Length; j < len2; ++j)
            {
                renderers[i].materials[j].SetColor("_EmissionColor", color);
            }
        }
    }

	void OnCollisionEnter(Collision collision) {
		// Plays either on an impact faster than 2 m/s or on any contact with an object on the
		// "Toys" layer.
		if(collision.relativeVelocity.magnitude > 2 || LayerMask.LayerToName (collision.gameObject.layer) == "Toys"){
			if (hit.Length > 0) {
				// Volume equals the impact speed and Unity clamps it to 0–1, so a 0.5 m/s touch
				// plays at half volume and anything from 1 m/s up plays at full volume.
				source.volume = collision.relativeVelocity.magnitude;
				int random = UnityEngine.Random.Range (0, hit.Length);
				source.clip = hit [random];
				source.Play ();	
			}
		}
	}

}
