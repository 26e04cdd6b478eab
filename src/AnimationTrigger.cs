/*
 * On the first trigger entry, sets the Animator's Start and Stop bools and starts a LookAway
 * head-IK coroutine; later entries do nothing.
 */
using UnityEngine;

public class AnimationTrigger : MonoBehaviour
{
  public Animator ControlsDog = null;
  public HeadIKLerp HeadIKLerp = null;
  private bool HasBeenTrigger;
  private void OnTriggerEnter()
  {
    if (!this.HasBeenTrigger)
    {
      this.ControlsDog.SetBool("Start", true);
      this.ControlsDog.SetBool("Stop", false);
      this.StartCoroutine(this.HeadIKLerp.LerpAnimation(HeadIKLerp.LerpType.LookAway));
      this.HasBeenTrigger = true;
    }
  }
}
