using UnityEngine;

	/// <summary>
	/// Plays a chomp, blow or sip sound depending on the tag of the object passed to MouthSounds.
	/// A bite (eatable) that meets the mouth is sounded, eaten and counted off by its EatController.
	/// </summary>
	public class MouthTrigger : MonoBehaviour
	{

		public AudioClip ChompClip;
		public AudioClip BlowClip;
		public AudioClip SipClip;

	
		AudioSource mouthAudio;
		SphereCollider MouthTriggerer;
		ParticleSystem MouthCrumbs;


	void Start()
	{
		mouthAudio = GetComponent<AudioSource>();
		MouthTriggerer = GetComponent<SphereCollider>();	
		MouthCrumbs = GetComponent<ParticleSystem>();	
    }

	
	void OnTriggerEnter(Collider other)
	{
		eatable bite = other.GetComponent<eatable>();
		if (bite != null)
		{
			MouthSounds(other.gameObject);
			bite.JustEatIt();
			bite.parentController.CheckList();
		}
	}

	public void DrinkSounds ()
	{
		print("sipclip audio");
		mouthAudio.clip = SipClip;
		mouthAudio.Play ();
	}

	public void MouthSounds( GameObject other)
	{
		if (other.gameObject.tag == "EatMe")
		{
			mouthAudio.clip = ChompClip;
			mouthAudio.Play();
			// Crumbs come from the mouth's own ParticleSystem, 20 per bite.
			MouthCrumbs.Emit(20);
		}
		else if(other.gameObject.tag == "BlowMe")
		{
			mouthAudio.clip = BlowClip;
			mouthAudio.Play();	
			// Objects tagged BlowMe need their own ParticleSystem, which emits 5 particles.
			other.gameObject.GetComponent<ParticleSystem>().Emit(5);
		}
		else if (other.gameObject.tag == "DrinkMe")
		{
				print("sipclip audio");
				mouthAudio.clip = SipClip;
			mouthAudio.Play ();
		}

	}
}
