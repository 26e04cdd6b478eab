using UnityEngine;

public class Phone911 : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Without a manager the phone stays visible.
        if (DuckSeasonManager.instance == null)
        {
            return;
        }

        // The phone is shown only in the isGamePlus mode.
        if (!DuckSeasonManager.instance.isGamePlus)
        {
            gameObject.SetActive(false);
        }
    }

}
