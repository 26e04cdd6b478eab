/*
 * Handles one pellet of a shotgun blast. A hit on a live object tagged duck is reported to
 * shotgun.ShotADuck. Once the pellet has lived longer than timeReset seconds (1 by default), it
 * asks projManager to reset the whole shot.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {
	public Shotgun shotgun;

	public ProjectileManager projManager;

	public float lifeTime;
	public float lifeStart;

	public Rigidbody body;

	float timeTraveled;
	float timeReset = 1;


	void OnCollisionEnter(Collision other){
		if (other.gameObject.tag == "duck") {
			Quack duck = other.gameObject.GetComponent<Quack> ();
            if (!duck.dead)
            {
                shotgun.ShotADuck(duck, duck.gameObject.transform.position);
            }
			print(SpeedOfProj(projManager.timeFired, Time.time, projManager.projStartPos[0], transform.position) + "speed");
		}
	}

	/// <summary>
	/// Returns average speed as straight-line distance over elapsed time; for example, 10 units in
	/// 0.5 s gives 20.
	/// </summary>
	public float SpeedOfProj(float timeStart, float timeEnd, Vector3 startPosition, Vector3 endPosition){
		float distanceTravelled = Vector3.Distance (startPosition, endPosition);
		print (distanceTravelled + "distance travelled");
		timeTraveled = timeEnd - timeStart;
		print (timeTraveled + "time Taken to travel");
		float speedOfProj = distanceTravelled / timeTraveled;
		return speedOfProj;
	}



	// Update is called once per frame
	void Update () {
		lifeTime = Time.time - lifeStart;
		if (lifeTime > timeReset) {
			projManager.ResetShot ();
		}
    }
}
