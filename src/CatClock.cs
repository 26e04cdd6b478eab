/*
 * Animates a cat clock on top of the inherited audio behaviour. The hour hand follows the real
 * clock or the stored game hour, and the minute hand always follows the real clock. The tail and
 * eyes either swing on a one-second sine cycle or track lookTarget; while they track, the audio is
 * paused.
 */
using UnityEngine;
using System;

public class CatClock : DogFightAudioActor
{
    [Header("Cat Clock")]
    public Transform tailSwing;
    public Transform leftEye;
    public Transform rightEye;
    public Transform minuteHand;
    public Transform hourHand;

    public Transform lookTarget;

    [HideInInspector]
    public bool eyesAim;
    [HideInInspector]
    public bool useRealTime;
    bool isPaused;


    float hour;
    float timeCounter;
    const float HOURSTODEGREES = 360f / 12f;
    const float MINUTESTODEGREES = 360f / 60f;

    [Space(15)]
    public Vector3 tailfrom = new Vector3(0, 0, 0);
    public Vector3 tailto = new Vector3(0, 0, 0);
    public Vector3 eyefrom = new Vector3(75,90,90);
    public Vector3 eyeto = new Vector3(110, 90, 90);

    protected override void Start()
    {
        base.Start();
        hour = (int)DuckSeasonManager.instance.gameHour;
    }

    protected override void Update()
    {
        base.Update();

        TimeSpan now = System.DateTime.Now.TimeOfDay;

        if (useRealTime)
        {
            hourHand.localRotation = Quaternion.Euler(90, (float)now.TotalHours * -HOURSTODEGREES, 0);
        }
        else
        {
            // At 30 degrees per hour, an hour value of 3 gives -90 degrees about y. The hour is
            // read once in Start, so later hour changes never move this hand.
            hourHand.localRotation = Quaternion.Euler(90, hour * -HOURSTODEGREES, 0);
        }

        // TotalMinutes counts from midnight, so 14:30 gives 870 minutes and -5220 degrees, which
        // is the same as -180, the half-hour position.
        minuteHand.localRotation = Quaternion.Euler(90, (float)now.TotalMinutes * -MINUTESTODEGREES, 0);
        
        if (!eyesAim)
        {
            timeCounter += Time.deltaTime;
            float lerp = (Mathf.Sin(timeCounter * Mathf.PI * 2) + 1) / 2;
            tailSwing.localEulerAngles = Vector3.Lerp(tailfrom, tailto, lerp);
            leftEye.localEulerAngles = Vector3.Lerp(eyefrom, eyeto, lerp);
            rightEye.localEulerAngles = Vector3.Lerp(eyefrom, eyeto, lerp);

            // isPaused limits PlayAudio and PauseAudio to the frames where eyesAim changes, rather
            // than calling them every frame.
            if (isPaused)
            {
                isPaused = false;
                PlayAudio();
            }
        }
        else
        {
            leftEye.LookAt(lookTarget);
            rightEye.LookAt(lookTarget);

            if (!isPaused)
            {
                isPaused = true;
                PauseAudio();
            }
        }
    }
}
