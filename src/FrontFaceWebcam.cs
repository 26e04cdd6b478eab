/*
 * Starts the default webcam at Start and shows its feed on rawimage's texture and material.
 */
using UnityEngine;
using UnityEngine.UI;

public class FrontFaceWebcam : MonoBehaviour
{

    public RawImage rawimage;
    // Use this for initialization
    void Start()
    {
        WebCamTexture wct = new WebCamTexture();
        rawimage.texture = wct;
        rawimage.material.mainTexture = wct;
        wct.Play();
    }
}
