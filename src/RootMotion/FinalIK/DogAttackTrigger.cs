/*
 * Drives the dog attack's pick-up. Start finds the HandIKController and records MatchMove's
 * position. Attacking snaps RestrictPoint to the camera eye, marks the hands as grabbed and starts
 * PickUp, which eases RestrictPoint toward TargetPoint. Drop disables MatchMove and returns its
 * object to the recorded position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class DogAttackTrigger : MonoBehaviour
    {
        public global::RestrictHeadMovement MatchMove;
        public Transform RestrictPoint, cameraEye;
        public float fadeTime;
        public Transform TargetPoint;
        Vector3 OrgPos;
        public HandIKController IKcontroller;
        // Start is called before the first frame update
        void Start()
        {
            // Overwrites whatever controller was assigned in the inspector with the first one
            // found in the scene.
            IKcontroller = FindObjectOfType<HandIKController>();
            OrgPos = MatchMove.transform.position;
        }
        public void Attacking()
        {
            RestrictPoint.transform.position = cameraEye.transform.position;
            IKcontroller.Grabbed = true;
            StartCoroutine(PickUp());
        }
        IEnumerator PickUp ()
        {
            float elapsedTime = 0;
            Vector3 currentHeight = RestrictPoint.position;
            // Runs until stopped; after fadeTime the factor stays at 1, so RestrictPoint keeps
            // being set to TargetPoint each frame and follows it if it moves.
            while(true)
            {
                yield return new WaitForEndOfFrame();
                elapsedTime += Time.deltaTime;
                float lerpaderp = Mathf.Clamp01(elapsedTime/fadeTime);
                RestrictPoint.position = Vector3.Lerp(currentHeight, TargetPoint.position, lerpaderp);
            }    
        }
        public void Drop ()
        {
            GameObject Dog = MatchMove.gameObject;
            MatchMove.enabled = false;
            Dog.transform.position = OrgPos;
            print(Dog.transform.position);
        }
    }
}
