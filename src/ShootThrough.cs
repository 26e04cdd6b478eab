/*
 * Casts a ray forward up to 100 units on start and puts a red card at each hit. It then starts a
 * second ray 2 units beyond the farthest hit, casts it back toward this object and puts a green
 * card at each of those hits.
 */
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
		RaycastHit[] hits = Physics.RaycastAll(base.transform.position, base.transform.forward, 100f);
		// RaycastAll returns hits in no set order, so they are sorted by distance so the cards and
		// debug lines run from near to far.
		System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
		for (int i = 0; i < hits.Length; i++)
		{
			if (i > 0)
			{
				Debug.DrawLine(hits[i - 1].point, hits[i].point, Color.red);
			}
			// cardsRed needs at least as many elements as there are hits.
			cardsRed[i].transform.position = hits[i].point;
			cardsRed[i].SetActive(true);
			lastHit = hits[i].point;
		}
		// Subtracting forward times -2 puts the back ray's origin 2 units past the last hit. With
		// no hits, lastHit is the zero vector on first use.
		Vector3 position = lastHit - base.transform.forward * -2f;
		cardblack.transform.position = position;
		RaycastHit[] backHits = Physics.RaycastAll(position, -base.transform.forward, 100f);
		System.Array.Sort(backHits, (a, b) => a.distance.CompareTo(b.distance));
		for (int j = 0; j < backHits.Length; j++)
		{
			if (j > 0)
			{
				Debug.DrawLine(backHits[j - 1].point, backHits[j].point, Color.green);
			}
			cardsGreen[j].transform.position = backHits[j].point;
			cardsGreen[j].SetActive(true);
		}
	}
}
