/*
 * Publishes the tint, scaled by brightness, as a global shader color once at Start, also in edit
 * mode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
public class ValveOverrideLightmap : MonoBehaviour
{
	public Color m_colorTint = Color.white;
	[Range(0.0f,16.0f)]
	public float m_brightness = 1.0f;

	void Start()
	{
		UpdateConstants();
	}

	private void UpdateConstants()
	{
		// White at brightness 2 gives linear (1,1,1,1) times 2, so (2,2,2,2), and alpha is scaled
		// too.
		Shader.SetGlobalColor( "g_vOverrideLightmapScale", m_brightness * m_colorTint.linear );
	}
}
