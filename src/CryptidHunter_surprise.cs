/*
 * When the duck season manager reports beyond duck season, this object stays active and the
 * SecretGlow layer is removed from each active Light's culling mask; otherwise the object is
 * deactivated.
 */
using UnityEngine;



public class CryptidHunter_surprise : MonoBehaviour {
    // Use this for initialization
    void Start () {

        if (DuckSeasonManager.instance.beyondDuckSeason)
        {
            gameObject.SetActive(true);

            foreach (Light L in FindObjectsOfType<Light>())
            {
                L.cullingMask &= ~(1 << LayerMask.NameToLayer("SecretGlow"));
            }
            
        }
        else
        {
            gameObject.SetActive(false);
        }
	}
}
