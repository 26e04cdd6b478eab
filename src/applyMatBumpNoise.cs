/*
 * On Start, puts bumpNoise into the _BumpMap of the first Renderer found on this object or its
 * children, tiled by BumpTile (5 by 5 by default).
 */
using UnityEngine;

public class applyMatBumpNoise : MonoBehaviour {

    public Vector2 BumpTile = new Vector2(5,5); 
    public Texture bumpNoise;

	void Start ()
    {
        var renderer = GetComponentInChildren<Renderer>();
        renderer.material.SetTexture("_BumpMap", bumpNoise);
        renderer.material.SetTextureScale("_BumpMap", BumpTile);
        
    }
	

}
