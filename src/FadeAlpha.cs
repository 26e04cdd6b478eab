/*
 * Fades this renderer's own material toward full transparency and deactivates the object once
 * alpha reaches zero.
 */
using UnityEngine;

public class FadeAlpha : MonoBehaviour
{

    private Material glassImprint;
    public Transform localStartTran;
    public Transform parentObject;

    // Use this for initialization
    void Start()
    {
        glassImprint = GetComponent<MeshRenderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        Color tempCol = glassImprint.color;
        float alpha = tempCol.a;
        // At 0.01 alpha per second, fading from 1 takes 100 seconds.
        alpha = Mathf.MoveTowards(alpha, 0, 0.01f * Time.deltaTime);
        tempCol.a = alpha;
        glassImprint.color = tempCol;


        if(tempCol.a <= 0.0f)
        {
            gameObject.SetActive(false);
        }
    }
}
