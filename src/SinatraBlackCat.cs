/*
 * Plays the cat clip through the SinatraControl found on this object or one of its parents.
 */
using UnityEngine;

public class SinatraBlackCat : MonoBehaviour
{
	public void Start()
	{
		this.sControl = base.GetComponentInParent<SinatraControl>();
	}

	public void MakeCatSound()
	{
		this.sControl.PlayAudioOneShot(this.sControl.catClip);
	}

	private SinatraControl sControl;
}
