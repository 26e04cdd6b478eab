/*
 * Puts a cursor on the UI object that the inherited input code reports as hit, and bends a laser
 * to it. hitNewUIObject places the cursor and starts updateLaser once. That coroutine projects the
 * input item's position onto the object's rect each frame until currGo turns null, then hides the
 * cursor and straightens the laser. di holds the last instance to wake.
 */
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class DuckInput : BaseInput
{
    public static DuckInput di;
    public Canvas[] canvases;
    public Transform cursor;
    public DuckLaser duckLaser;
    bool laserUpdating;

   protected override void Awake()
    {
        base.Awake();
        if (di)
        {
            Debug.LogError("THERE SHOULD BE ONLY ONE");
        }
        di = this;
    }
    public override void hitNewUIObject()
    {

        if (currGo != null)
        {

           RectTransform rt = currGo.GetComponent<RectTransform>();
           // The cursor sits a tenth of a unit back along the object's forward axis.
           Vector3 cursorPos = currGo.transform.position - (currGo.transform.forward / 10.0f);
           cursor.position = cursorPos;
        }
        // The flag keeps a single updateLaser loop running.
        if (!laserUpdating)
        {
            StartCoroutine(updateLaser());
            
        }
    }

    IEnumerator updateLaser()
    {
        print("hitNewUIObject");
        laserUpdating = true;



        RectTransform rt = currGo.GetComponent<RectTransform>();


        while (currGo != null)
        {
            Vector3 worldPoint;
                   if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, inputItem.camUI.WorldToScreenPoint(inputItem.pos), inputItem.camUI, out worldPoint))
            {
                // inputItem must be a DuckLaser or this cast throws.
                DuckLaser duckLaser = (DuckLaser)inputItem;
                Vector3 local = duckLaser.transform.InverseTransformPoint(worldPoint);
                duckLaser.laser.SetPosition(1, local);
                cursor.rotation = rt.rotation;
                cursor.gameObject.SetActive(true);

            }
            yield return null;
        }

        cursor.gameObject.SetActive(false);
        Vector3 end = ((DuckLaser)inputItem).transform.forward * 10;
        ((DuckLaser)inputItem).laser.SetPosition(1, end);
        laserUpdating = false;

    }

    public override void leaveUIObject()
    {
    }
}
