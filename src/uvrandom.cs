/*
 * Each frame sets a random offset in both axes on the material texture named by TextureName.
 */
using UnityEngine;

public class uvrandom : MonoBehaviour
{
	private Renderer textureRenderer;
	public string TextureName = "_MainTex";

	private void Start()
	{
		textureRenderer = GetComponent<Renderer>();
	}

	private void Update()
	{
		textureRenderer.material.SetTextureOffset(TextureName, new Vector2(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f)));
	}
}
