using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPC_Control_Kid : MonoBehaviour
{

    Animator kidAnimator;


    // Start is called before the first frame update
    void Start()
    {
        kidAnimator = GetComponent<Animator>();


        StartCoroutine("Blink");


    }

    /// <summary>
    /// Reschedules itself after each blink, so blinks repeat for the life of the object at random
    /// 0.5 to 3.5 second gaps.
    /// </summary>
    IEnumerator Blink()
    {
        float blinkDelay = Random.Range(.5f, 3.5f);
        yield return new WaitForSeconds(blinkDelay);
        kidAnimator.SetTrigger("blink");

        // Starts a new coroutine rather than looping; each blink nests one further coroutine
        // start.
        StartCoroutine("Blink");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
