/*
 * Creates a SteamVR dashboard overlay with a thumbnail and waits until the dashboard is shown. It
 * then configures the overlay and pushes the logo texture to the thumbnail and overlayTexture to
 * the main overlay on every frame. OnGUI repeats the same uploads while the dashboard is visible,
 * so both the coroutine and the GUI pass send textures.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Valve.VR;

public class OpenVROverlayTest : MonoBehaviour
{
    public Texture overlayTexture;
    public Texture logoTexture;

    ulong mainHandle;
    ulong thumbHandle;


    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(CoSetupOverlayDashboard());
    }

    System.Collections.IEnumerator CoSetupOverlayDashboard()
    {
        var overlay = OpenVR.Overlay;
        // Fills mainHandle and thumbHandle by reference; the returned error is only logged, and
        // the setup continues whatever its value.
        var error = overlay.CreateDashboardOverlay("renraren.debug", "Debug", ref mainHandle, ref thumbHandle);
        Debug.Log(error);
        while (!overlay.IsDashboardVisible())
        {
            yield return null;
        }

        // OpenGL textures start at the bottom row, so the V bounds are swapped (vMin 1, vMax 0) to
        // flip the image vertically.
        if (SteamVR.instance.textureType == ETextureType.OpenGL)
        {
            VRTextureBounds_t bounds = new VRTextureBounds_t();
            bounds.uMin = 0;
            bounds.vMin = 1;
            bounds.uMax = 1;
            bounds.vMax = 0;
            overlay.SetOverlayTextureBounds(mainHandle, ref bounds);
        }

        // The overlay is three meters wide. Mouse input plus both scroll flags let it receive
        // pointer, discrete scroll and smooth scroll events.
        OpenVR.Overlay.SetOverlayWidthInMeters(mainHandle, 3);

        OpenVR.Overlay.SetOverlayInputMethod(mainHandle, VROverlayInputMethod.Mouse);

        OpenVR.Overlay.SetOverlayFlag(mainHandle, VROverlayFlags.SendVRDiscreteScrollEvents, true);
        OpenVR.Overlay.SetOverlayFlag(mainHandle, VROverlayFlags.SendVRSmoothScrollEvents, true);

        while (true)
        {
            // The thumbnail is re-sent every frame whether or not the main overlay is shown; the
            // main texture is sent only while IsOverlayVisible is true.
            var thumbTex = new Texture_t();
            thumbTex.handle = logoTexture.GetNativeTexturePtr();
            thumbTex.eType = SteamVR.instance.textureType;
            thumbTex.eColorSpace = EColorSpace.Auto;
            OpenVR.Overlay.SetOverlayTexture(thumbHandle, ref thumbTex);

            if (overlay.IsOverlayVisible(mainHandle))
            {
                var texture = new Texture_t();
                texture.handle = overlayTexture.GetNativeTexturePtr();
                texture.eType = SteamVR.instance.textureType;
                texture.eColorSpace = EColorSpace.Auto;
                OpenVR.Overlay.SetOverlayTexture(mainHandle, ref texture);
            }

            yield return null;
        }


    }

    void OnGUI()
    {
        // Returns before any upload while the dashboard is closed, and skips the main texture
        // while the overlay itself is hidden.
        if (!OpenVR.Overlay.IsDashboardVisible()) return;

        var thumbTex = new Texture_t();
        thumbTex.handle = logoTexture.GetNativeTexturePtr();
        thumbTex.eType = SteamVR.instance.textureType;
        thumbTex.eColorSpace = EColorSpace.Auto;
        OpenVR.Overlay.SetOverlayTexture(thumbHandle, ref thumbTex);

        if (!OpenVR.Overlay.IsOverlayVisible(mainHandle)) return;

        var texture = new Texture_t();
        texture.handle = overlayTexture.GetNativeTexturePtr();
        texture.eType = SteamVR.instance.textureType;
        texture.eColorSpace = EColorSpace.Auto;
        OpenVR.Overlay.SetOverlayTexture(mainHandle, ref texture);
    }
}
