/*
 * Holds inactive ducks as children in DucksL. AddDuck disables a duck's Quack, hides it and stores
 * it; RemoveDuck hands back the first stored duck with Quack enabled but the object still
 * inactive.
 */
using System.Collections.Generic;
using UnityEngine;

public class DuckPool : MonoBehaviour
{
    public List <GameObject> DucksL;

    public GameObject currDuck;


    public void AddDuck(GameObject duck)
    {
        // A duck already stored is ignored.
        if (DucksL.Contains(duck))
        {
            return;
        }
        Quack duckMove_Tmp = duck.GetComponent<Quack>();
        duckMove_Tmp.enabled = false;
        duck.SetActive(false);
        duck.transform.parent = gameObject.transform;
        duck.transform.position = Vector3.zero;
        DucksL.Add(duck);
    }

    public GameObject RemoveDuck()
    {
        // An empty list throws here.
        currDuck = DucksL[0];
        Quack duckMove_Tmp = currDuck.GetComponent<Quack>();
        duckMove_Tmp.enabled = true;
        DucksL.Remove(currDuck);
        return currDuck;
    }

}
