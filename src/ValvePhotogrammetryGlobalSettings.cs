/*
 * Pushes shadowColor, converted to linear space, to a global shader vector every frame, also in
 * edit mode, using a property ID cached in Awake.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ValvePhotogrammetryGlobalSettings : MonoBehaviour
{
	public Color shadowColor;
	int shadowColorID;

	private void Awake()
	{
		shadowColorID = Shader.PropertyToID( "g_vPhotogrammetryShadowColor" );
	}

	void Update()
	{
		Shader.SetGlobalVector( shadowColorID, shadowColor.linear );
	}
}
