/*
 * Lets a menu step through the screen resolutions this display reports and apply the chosen one.
 * Start fills the labels from the manager's saved resolution, or from the live screen size when
 * none is saved. It then builds a sorted, de-duplicated list of resolutions larger than 1024x768.
 * ToggleResolution only moves a cyclic index over that list and updates the labels.
 * ApplyGraphicsSettings then sets the chosen resolution, if one was picked, and hands the size to
 * the manager. Both need Start to have built the arrays first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

///<summary>
//		Screen Resolution UI
//</summary>
//		
public class ScreenResolution_UI : MonoBehaviour
{
	#region Declarations

	// UI
	public Text resText;
	public Text resDSText;
	public Text refreshText;
	public Text refreshDSText;

	// Validateds resolutions
	#region Static Validated List of Resolutions

	// Descriptors
	[SerializeField]
	static string[] resPresentation;
	/// <summary>
	/// Being static, this array is shared by every instance and rebuilt by each Start.
	/// </summary>
	[SerializeField]
	static Resolution[] availResolutions;

	#endregion

	public string[] resStrings;

	// Pointers
	public int currRes;
	bool resolutionChanged;
	bool isFullScreen;
	public int[] refreshRes;
	public DS_Resolution[] sortedDS_Resolutions;
	#endregion

	// Use this for initialization
	void Start () { // Initial
		// A saved value of Vector2.zero means no resolution was stored.
		if ( DuckSeasonManager.instance.resolution == Vector2.zero ) { // If no resolution is set, apply our own
			resText.text = Screen.width+"x"+Screen.height;
			resDSText.text = resText.text;
			} else {
				resText.text = DuckSeasonManager.instance.resolution.x+"x"+DuckSeasonManager.instance.resolution.y;
			resDSText.text = resText.text;
		}
		if ( refreshText ) {
			refreshText.text = "60 hz";
			refreshDSText.text = "60 hz";	
		} 

		// Screen Configuration
		IEnumerable<Resolution> temp = Screen.resolutions.Where ( r => r.width > 1024 && r.height > 768 );

		// Keyed by the resolution's string, so entries with an identical string collapse to the
		// last one seen.
		Dictionary <string, Resolution> unique = new Dictionary <string, Resolution> ();

		foreach ( Resolution r in temp ) {
			unique [ r.ToString() ] = r;
		}

		List<string> sortedList = unique.Keys.ToList();

		// Width first, then height, e.g. 1280x1024, 1920x1080, 1920x1200.
		sortedList.Sort ( (string a, string b ) => {
			int cmp;
			
			// first sort by width
			cmp = unique[a].width.CompareTo ( unique[b].width );
			if ( cmp != 0 )  { return cmp; }

			// then sort by height
			cmp = unique[a].height.CompareTo ( unique[b].height );
			return cmp;
		} );

		// Initial assignment in the array of the resolutions
		availResolutions = new Resolution [ sortedList.Count ];
		// resStrings and refreshRes stay parallel to availResolutions, so one index selects all
		// three.
		resStrings = new string [ sortedList.Count ];
		refreshRes = new int [ sortedList.Count ];

		for ( int i = 0 ; i < sortedList.Count ; i ++ ) {
			availResolutions [ i ] = unique[ sortedList[i] ];
			resStrings [ i ] = availResolutions[i].width + "X" + availResolutions[i].height;
			refreshRes [ i ] = availResolutions [ i ].refreshRate;
		}


	}

	public void ToggleResolution ( bool up ) { // Resolution Preset UI Up and Down
		// An empty list leaves currRes and the labels unchanged and marks nothing as changed.
		if ( availResolutions.Length == 0 ) { return; }
		resolutionChanged = true;
		if ( up ) {
			currRes++;
		} else {
			currRes--;
		}
		// Wraps around: going up from the last index gives 0, and going down from 0 gives the last
		// index.
		if ( currRes >= availResolutions.Length ) {
			currRes = 0;
		}
		if ( currRes < 0 ) { 
			currRes = availResolutions.Length - 1;
		} 
		resText.text = resStrings[currRes];
		resDSText.text = resStrings[currRes];
		if ( refreshText ) {
			refreshText.text = availResolutions [ currRes ].refreshRate.ToString() + "HZ";
			refreshDSText.text = refreshText.text;
		}
		// The full-screen state is read here and later passed to Screen.SetResolution.
		if ( Screen.fullScreen ) {
			isFullScreen = true;
		} else {
			isFullScreen = false;
		}
	}

	public void ApplyGraphicsSettings ( ){ // When Done hit Apply
		Vector2 size = new Vector2 ( Screen.width, Screen.height );
		// The flag is cleared so a second Apply without a new toggle does not set the resolution
		// again.
		if ( resolutionChanged ) {
			resolutionChanged = false;
			Screen.SetResolution ( availResolutions[currRes].width, availResolutions[currRes].height, isFullScreen );
			size = new Vector2 ( availResolutions[currRes].width, availResolutions[currRes].height );
		}
		// Saves the chosen resolution when one was picked, otherwise Screen.width and
		// Screen.height.
		DuckSeasonManager.instance.SaveAndApplyGraphicsSettings ( size );
	}
}
