/*
 * Logs the name of each collider entering the trigger, followed by the time.
 */
using UnityEngine;

public class DuckTimer : MonoBehaviour
{
	private void OnTriggerEnter(Collider other)
	{
		// The name and time are joined with no separator, for example "Duck12.5".
		print(other.name + Time.time);
	}
}
