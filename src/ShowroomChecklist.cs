/*
 * Tracks five showroom goals and shows progress on a UI list. CheckItem records goals in the
 * static completed list and marks them on the current instance. A new instance replays that list
 * in Awake, so marks survive when the instance is replaced. Once all five static check flags are
 * set, Update shows the clock with a countdown and swaps the hidden canvas for the hidden object.
 * Pizzas 1 to 8 count toward the examine goal, and pizza 9 starts a separate ending.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShowroomChecklist : MonoBehaviour
{
	public enum ListItem
	{
		WATCHTRAILER,
		WATCHGAMEPLAY,
		EXAMINEOBJECTS,
		PETDOG,
		DUCKS
	}

	/// <summary>
	/// These counters are static, so they keep their values when the instance is replaced, while
	/// the per-pizza flags below belong to each instance.
	/// </summary>
	public static int ducksHit = 0;
	public static int checkedPizzas = 0;

	public static ShowroomChecklist instance;
	public Text watchGameplay;
	public Text watchTrailer;
	public Text examineObjects;
	public Text petDog;
	public Text duckHitText;
	public GameObject checkMark_presentation;
	public GameObject checkMark_commercial;
	public GameObject checkMark_pizzasFound;
	public GameObject checkMark_danceDog;
	public GameObject checkMark_ducksHit;
	public GameObject megaClock;
	public Text countDownTimerText;
	public GameObject hiddenCanvas;
	public GameObject hiddenObject;
	public GameObject playerToScale;
	public GameObject youWonCanvas;
	bool pizza1;
	bool pizza2;
	bool pizza3;
	bool pizza4;
	bool pizza5;
	bool pizza6;
	bool pizza7;
	bool pizza8;
	bool pizza9;
	/// <summary>
	/// OnCheckedItem sets one flag per list item, and like completed they are static.
	/// </summary>
	static bool check1 = false;
	static bool check2 = false;
	static bool check3 = false;
	static bool check4 = false;
	static bool check5 = false;


	public static List<ListItem> completed = new List<ListItem>();
	public System.DateTime endTime = new System.DateTime(2018, 6, 20, 6, 6, 6);

	void Awake ()
	{
		instance = this;
		for (int i = 0; i < completed.Count; i++)
			OnCheckedItem(completed[i]);
	}
    void Update()
    {
		duckHitText.text = ducksHit + "/5 Ducks hit";
		// Clearing check1 stops this block from repeating every frame; it runs again only if the
		// gameplay item is marked again.
		if (check1 && check2 && check3 && check4 && check5)
        {
			megaClock.SetActive(true);
			check1 = false;
			hiddenCanvas.SetActive(false);
			hiddenObject.SetActive(true);
        }
		if (megaClock.activeSelf)
		{
			// Shows the time left until endTime as days, hours, minutes and seconds, each padded
			// to two digits: 1 day, 2 hours, 3 minutes and 4 seconds show as 01:02:03:04.
			System.TimeSpan timerSpan = endTime.Subtract(System.DateTime.Now);
            if (countDownTimerText != null)
			countDownTimerText.text = string.Format("{0:00}:{1:00}:{2:00}:{3:00}", timerSpan.Days, timerSpan.Hours, timerSpan.Minutes, timerSpan.Seconds);
			
		}
    }
    /// <summary>
    /// Updates only the visuals and flags; duplicate items are filtered out earlier in CheckItem.
    /// </summary>
    public void OnCheckedItem (ListItem item)
	{
        switch (item)
        {                
            case ListItem.WATCHGAMEPLAY:           
                watchGameplay.color = Color.green;
                checkMark_presentation.SetActive(true);
				check1 = true;
                break;          
            case ListItem.WATCHTRAILER:
                watchTrailer.color = Color.green;
                checkMark_commercial.SetActive(true);
				check2 = true;
                break;    
            case ListItem.EXAMINEOBJECTS:
                examineObjects.color = Color.green;
                checkMark_pizzasFound.SetActive(true);
				check3 = true;
                break;
        
            case ListItem.PETDOG:
                petDog.color = Color.green;
                checkMark_danceDog.SetActive(true);
				check4 = true;
                break;            
            case ListItem.DUCKS:
                duckHitText.color = Color.green;
                checkMark_ducksHit.SetActive(true);
				check5 = true;
                break;
        }
    }

    /// <summary>
    /// Moves the list between two fixed local positions to show or hide it.
    /// </summary>
    public void VisuallyActive(bool isVisual)
    {
        if (isVisual == true)
        {
            this.gameObject.transform.localPosition = new Vector3(0, -35f, -70.3f);
        }
        else
        {
            this.gameObject.transform.localPosition = new Vector3(260, -150, 280);
        }
    }

	/// <summary>
	/// Records each item once. If no instance exists yet, the mark is applied later when Awake
	/// replays completed.
	/// </summary>
	public static void CheckItem (ListItem item)
	{
		bool alreadyCompleted = completed.Contains (item);
		if (!alreadyCompleted)
		{
			completed.Add (item);
			if (instance != null)
				instance.OnCheckedItem (item);
		}
	}

	/// <summary>
	/// The fifth hit completes the ducks goal; later hits still count, but CheckItem ignores the
	/// repeated goal.
	/// </summary>
	public static void DuckHit ()
	{
		ducksHit++;
		if (ducksHit >= 5)
			CheckItem (ListItem.DUCKS);
	}

	/// <summary>
	/// Each pizza number counts once per instance. Numbers 1 to 8 raise checkedPizzas, 9 runs
	/// HiddenEnding instead, and any other number only refreshes the text. The examine goal is
	/// checked when exactly 8 are found.
	/// </summary>
	public void PizzaConfirm(int number)
    {
        switch (number) {
            case 1:               
                if(pizza1 == false)
                {
                    checkedPizzas ++;
                    pizza1 = true;
                }
                break;
			case 2:
                if (pizza2 == false)
                {
                    checkedPizzas++;
                    pizza2 = true;
                }
                break;
			case 3:
                if (pizza3 == false)
                {
                    checkedPizzas++;
                    pizza3 = true;
                }
                break;
			case 4:
                if (pizza4 == false)
                {
                    checkedPizzas++;
                    pizza4 = true;
                }
				break;
			case 5:
                if (pizza5 == false)
                {
                    checkedPizzas++;
                    pizza5 = true;
                }
                break;
            case 6:
                if (pizza6 == false)
                {
                    checkedPizzas++;
                    pizza6 = true;
                }
                break;
            case 7:
                if (pizza7 == false)
                {
                    checkedPizzas++;
                    pizza7 = true;
                }
                break;
            case 8:
                if (pizza8 == false)
                {
                    checkedPizzas++;
                    pizza8 = true;
                }
                break;
            case 9:
                if (pizza9 == false)
                {
                    HiddenEnding();
                    pizza9 = true;
                }
                break;
        }
        examineObjects.text = checkedPizzas + "/8 Pizzas found";
        if (checkedPizzas == 8)
        {
            CheckItem(ListItem.EXAMINEOBJECTS);
        }
    }
    public void CheckDance ()
	{
		CheckItem (ListItem.PETDOG);
	}
	public void CheckGamePlay ()
	{
		CheckItem (ListItem.WATCHGAMEPLAY);
	}
	public void CheckTrailer ()
	{
		CheckItem (ListItem.WATCHTRAILER);
	}

	/// <summary>
	/// Scales the player object by 5 on every axis and shows the win canvas.
	/// </summary>
	void HiddenEnding()
    {
		playerToScale.transform.localScale = new Vector3(5f, 5f, 5f);
		youWonCanvas.SetActive(true);
    }
}
