/*
 * On focus, fades the renderer's material _EmissionColor to EmissionAmount over FadeTime seconds,
 * and on losing focus fades it to black. When Scaling is set with a toScale object, the same
 * progress also scales it from its current scale toward startScale times ScaleFactor, or back to
 * startScale. Each focus change stops the running fade and starts from the current values.
 */
using UnityEngine;
using System.Collections;


//this script will fade from _EmissionColor of a material given to a certain emission value

[RequireComponent(typeof(Material))]
public class lookatglow : Actor {
	public float FadeTime = 3f;
	public Color EmissionAmount = Color.gray;
    public float ScaleFactor = 1f;

    public bool Scaling;
    public GameObject toScale;
    Vector3 startScale;
    enum Fade { In, Out }

    public void Start()
    {
        // startScale records the unscaled size once, so fade-outs restore it regardless of
        // interruptions.
        if(Scaling && toScale != null)
            startScale = toScale.transform.localScale;
    }

	public override void OnInFocus() {
		base.OnInFocus();
		StopAllCoroutines ();
		Material mat = gameObject.GetComponent<Renderer> ().material;
		StartCoroutine (countdown (FadeTime, Fade.In, mat));

	}

	public override void OnOutFocus(){
		base.OnOutFocus ();
		StopAllCoroutines ();
		Material mat = gameObject.GetComponent<Renderer> ().material;
		StartCoroutine (countdown (FadeTime, Fade.Out, mat));
	}


	IEnumerator countdown(float timer, Fade fadeType, Material mat){
		Color start = fadeType == Fade.In ? mat.GetColor ("_EmissionColor") : mat.GetColor ("_EmissionColor");
		Color end =   fadeType == Fade.In ? EmissionAmount : Color.black;

		//for scaling 
		Vector3 curScale = Vector3.one;
		Vector3 endScale = Vector3.one;
		float i = 0.0f;
		// With FadeTime 3, step is about 0.333, so progress reaches 1 after roughly three seconds
		// of frames.
		float step = 1.0f / timer;
		if (Scaling && toScale != null)
        {
            curScale = fadeType == Fade.In ? toScale.transform.localScale : toScale.transform.localScale;
            endScale = fadeType == Fade.In ? startScale * ScaleFactor : startScale;
        }

        while (i <= 1.0F) {
			i += step * Time.deltaTime;
			mat.SetColor ("_EmissionColor", Color.Lerp(start, end, i));

			if (Scaling && toScale != null) 
				toScale.transform.localScale = Vector3.Slerp (curScale, endScale, i);

			yield return new WaitForSeconds (step * Time.deltaTime);
		}
	}
}
