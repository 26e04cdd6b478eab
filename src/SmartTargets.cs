/*
 * Slides the object along its local right axis at speed units per second. It reverses when its
 * world x passes -10 or 10, and it also reverses at random intervals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SmartTargets : MonoBehaviour
{
    public bool left;
    public int speed;
    public Vector3 pos;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(RandSwitch());
    }

    IEnumerator RandSwitch()
    {
        // Waits a whole number of seconds from 0 to 9, flips direction, then restarts itself, so
        // the flips repeat for the object's lifetime.
        int rand = Random.Range(0, 10);
        yield return new WaitForSeconds(rand);
        if (left)
        {
            left = false;
        }
        else
        {
            left = true;
        }
        StartCoroutine(RandSwitch());
    }

    // Update is called once per frame
    void Update()
    {
        pos = transform.position;
        if (left)
        {
            if (pos.x < -10)
            { left = false; }
            transform.Translate(-Vector3.right * Time.deltaTime * speed);
        }
        // The two blocks are not exclusive, so on a frame where the bound check flips left to
        // false, this block runs too.
        if (!left)
        {
            if (pos.x > 10)
            { left = true; }
            transform.Translate(Vector3.right * Time.deltaTime * speed);
        }
    }
}
