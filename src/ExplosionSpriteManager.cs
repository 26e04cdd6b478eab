/*
 * Plays a sprite flipbook once on a UI Image, keeping it invisible between runs by setting its
 * color alpha to zero. Awake caches the Image and hides it, so Explode and Time work only after
 * Awake has run.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DaldeVan.GlobalGameResources;

/// <summary>
/// Animate and set sprite.
/// </summary>
public class ExplosionSpriteManager : MonoBehaviour
{
	public Sprite[] explosionSprites;

	Image image;
	
	Coroutine explosionCoroutine;
    public float frameWait = 0.048f; // Wait time between frames
	
	public ExplosionSpriteManager()
	{
        
	}

	void Awake()
	{
		image = GetComponent<Image>();
		Hide();
	}
	
	public void Explode()
	{
		StartCoroutine(CoExplosion());
	}
	
	IEnumerator CoExplosion()
	{
		Show();
		
		for(int i = 0; i < explosionSprites.Length; i ++)
		{
			image.sprite = explosionSprites[i];
			yield return new WaitForSeconds(frameWait);
		}
		// Leaves the first frame in place for the next Explode, which needs at least one sprite.
		image.sprite = explosionSprites[0];
		Hide();
	}

	public void Hide()
	{
		image.color = new Color(0,0,0,0);
	}

	public void Show()
	{
		image.color = new Color(1,1,1,1);
	}

    public float Time()
    {
        // Each frame waits once, so 10 sprites at 0.048 s run for 0.48 s.
        return frameWait * explosionSprites.Length;
    }
}
