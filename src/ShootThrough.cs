using UnityEngine;

public class ShootThrough : MonoBehaviour
{
	public GameObject[] cardsRed;

	public GameObject[] cardsGreen;

	public GameObject cardblack;

	private Vector3 lastHit;

	public void Start()
	{
		Fire();
	}

	public void Fire()
	{
		// Red markers show forward hits within 100 units, one marker per hit.
		RaycastHit[] array = Physics.RaycastAll(base.transform.position, base.transform.forward, 100f);
		System.Array.Sort(array, (a, b) => a.distance.CompareTo(b.distance));
		for (int i = 0; i < array.Length; i++)
		{
			if (i > 0)
			{
				Debug.DrawLine(array[i - 1].point, array[i].point, Color.red);
			}
			cardsRed[i].transform.position = array[i].point;
			cardsRed[i].SetActive(true);
			lastHit = array[i].point;
		}
		// Subtracting a negative offset puts the reverse cast's start 2 units beyond the last hit.
		Vector3 position = lastHit - base.transform.forward * -2f;
		cardblack.transform.position = position;
		RaycastHit[] array2 = Physics.RaycastAll(position, -base.transform.forward, 100f);
		for (int j = 0; j < array2.Length; j++)
		{
			if (j > 0)
			{
				Debug.DrawLine(array2[j - 1].point, array2[j].point, Color.green);
			}
			cardsGreen[j].transform.position = array2[j].point;
			cardsGreen[j].SetActive(true);
		}
	}
}
