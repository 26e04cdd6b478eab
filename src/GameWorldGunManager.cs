/*
 * Keeps the in-game controller hands matched to the player's handedness and switches between
 * SteamVR controller models for UI and the shotgun-mode objects. SetHands compares the wanted side
 * with ControllerAssign and calls SwitchHands.ToggleHands only when they differ. It then stores
 * the choice on DuckSeasonManager and the kid model's hand rig.
 */
using UnityEngine;

public class GameWorldGunManager : MonoBehaviour
{
	public GameObject[] shotgunModeObjects;
	public SteamVR_RenderModel lHandModel;
	public SteamVR_RenderModel rHandModel;
	public SteamVR_TrackedObject controllerLeft, controllerRight;
	public GameObject leftPlayerHand, rightPlayerHand;
    private ControllerAssign controllerAssign;
    private SwitchHands switchHands;
    public Shotgun shotgun;
    public HandManager KidModelHandManager;
    public bool isRightHanded = true;

    void Awake()
    {
        controllerAssign = FindObjectOfType<ControllerAssign>();
        switchHands = FindObjectOfType<SwitchHands>();
    }

    void Start()
    {
        SetHands(DuckSeasonManager.instance.isRightHanded);
    }

    public void SwitchHands()
    {
        SetHands(!isRightHanded);
    }

    /// <summary>
    /// The parameter shadows the field, so the field is written through this. Wanting left-handed
    /// while ControllerAssign is right-handed runs only the first branch. Wanting the side already
    /// in place runs neither branch, so repeated calls do not toggle back.
    /// </summary>
    public void SetHands(bool isRightHanded)
    {             
        this.isRightHanded = isRightHanded;
        if (!isRightHanded && controllerAssign.rightHanded == true)
        {           
            switchHands.ToggleHands();
            DuckSeasonManager.instance.isRightHanded = isRightHanded;
            if (KidModelHandManager != null)
            {
                KidModelHandManager.SwitchRig(isRightHanded);
            }
        }
        if (isRightHanded && controllerAssign.rightHanded == false)
        {
            switchHands.ToggleHands();
            DuckSeasonManager.instance.isRightHanded = isRightHanded;
            if (KidModelHandManager != null)
            {
                KidModelHandManager.SwitchRig(isRightHanded);
            }
        }
        
    }

	/// <summary>
	/// Shotgun-mode objects are hidden only when shotgun.autoReload is false.
	/// </summary>
	public void SwitchToUIHands()
	{
        if (shotgun.autoReload == false)
        {
            DisableObjects(shotgunModeObjects);
        }
        lHandModel.gameObject.SetActive(true);
        rHandModel.gameObject.SetActive(true);
        lHandModel.enabled = true;
        rHandModel.enabled = true;
    }

    public void SwitchToShotgun()
	{
		lHandModel.enabled = false;
		rHandModel.enabled = false;
        lHandModel.gameObject.SetActive(false);
        rHandModel.gameObject.SetActive(false);
        if (shotgun.autoReload == false)
        {
            EnableObjects(shotgunModeObjects);
        }
        // Re-applies the stored handedness when leaving the UI hands.
        SetHands(isRightHanded);
    }

	void DisableObjects(GameObject[] objects)
	{
		for (int i = 0; i < objects.Length; i++)
			objects[i].SetActive(false);
	}

	void EnableObjects(GameObject[] objects)
	{
		for (int i = 0; i < objects.Length; i++)
			objects[i].SetActive(true);
	} 
}
