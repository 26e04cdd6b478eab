// Stand-in for SteamVR (Valve.VR): the OpenVR types, the system and the overlay interface, only what src/ calls.
using System;
using System.Collections.Generic;

namespace Valve.VR
{
    public enum EVRButtonId
    {
        k_EButton_ApplicationMenu = 1,
        k_EButton_Grip = 2,
        k_EButton_Axis0 = 32,
        k_EButton_Axis1 = 33,
        // The touchpad is the first axis and the trigger the second, so each pair names one button.
        k_EButton_SteamVR_Touchpad = k_EButton_Axis0,
        k_EButton_SteamVR_Trigger = k_EButton_Axis1
    }

    public enum ETrackedDeviceClass
    {
        Invalid = 0,
        HMD = 1,
        Controller = 2,
        GenericTracker = 3
    }

    public enum ETrackedControllerRole
    {
        Invalid = 0,
        LeftHand = 1,
        RightHand = 2
    }

    public enum EVREventType
    {
        /// <summary>
        /// This event is numbered 1 in this stub, while OpenVR numbers it 108, so code that
        /// compares raw event numbers sees other values.
        /// </summary>
        VREvent_TrackedDeviceRoleChanged = 1
    }

    public struct VREvent_t
    {
        public uint eventType;
        public uint trackedDeviceIndex;
    }

    public enum ETrackingUniverseOrigin
    {
        TrackingUniverseSeated = 0,
        TrackingUniverseStanding = 1
    }

    public enum ETextureType
    {
        DirectX = 0,
        OpenGL = 1
    }

    public enum EColorSpace
    {
        Auto = 0
    }

    public struct Texture_t
    {
        public IntPtr handle;
        public ETextureType eType;
        public EColorSpace eColorSpace;
    }

    public struct VRTextureBounds_t
    {
        public float uMin;
        public float vMin;
        public float uMax;
        public float vMax;
    }

    // Row-major 3x4 pose matrix: rotation in the first three columns, translation in the last.
    public struct HmdMatrix34_t
    {
        public float m0, m1, m2, m3;
        public float m4, m5, m6, m7;
        public float m8, m9, m10, m11;
    }

    public enum EVROverlayError
    {
        /// <summary>
        /// OpenVR numbers its overlay errors from 10 on (UnknownOverlay 10, InvalidHandle 11,
        /// KeyInUse 17); only None matches here.
        /// </summary>
        None = 0,
        UnknownOverlay = 1,
        InvalidHandle = 2,
        KeyInUse = 3
    }

    public enum VROverlayInputMethod
    {
        None = 0,
        Mouse = 1
    }

    public enum VROverlayFlags
    {
        SendVRDiscreteScrollEvents = 1,
        SendVRSmoothScrollEvents = 2
    }

    public static class OpenVR
    {
        public const uint k_unTrackedDeviceIndexInvalid = 0xFFFFFFFF;
        public const uint k_unMaxTrackedDeviceCount = 16;

        // The stand-in runtime is always there; it may simply have no devices connected.
        private static readonly CVRSystem system = new CVRSystem();
        private static readonly CVROverlay overlay = new CVROverlay();

        static OpenVR()
        {
            UnityEngine.EngineHost.ResetHooks += overlay.Reset;
        }

        public static CVRSystem System
        {
            get { return system; }
        }

        public static CVROverlay Overlay
        {
            get { return overlay; }
        }
    }

    // Answers from the device state the host sets through SteamVR_Controller.
    public class CVRSystem
    {
        public ETrackedDeviceClass GetTrackedDeviceClass(uint unDeviceIndex)
        {
            SteamVR_Controller.Device device = SteamVR_Controller.Input((int)unDeviceIndex);
            return device != null ? device.deviceClass : ETrackedDeviceClass.Invalid;
        }

        // Fills the array with the connected devices of the class in index order and returns how many
        // there are (which may be more than the array holds).
        public uint GetSortedTrackedDeviceIndicesOfClass(ETrackedDeviceClass eTrackedDeviceClass, uint[] unTrackedDeviceIndexArray, uint unRelativeToTrackedDeviceIndex)
        {
            uint count = 0;
            // unRelativeToTrackedDeviceIndex is ignored in this stub, while OpenVR sorts the
            // devices right to left as seen from that device.
            for (uint i = 0; i < OpenVR.k_unMaxTrackedDeviceCount; i++)
            {
                SteamVR_Controller.Device device = SteamVR_Controller.Input((int)i);
                if (device.connected && device.deviceClass == eTrackedDeviceClass)
                {
                    if (unTrackedDeviceIndexArray != null && count < unTrackedDeviceIndexArray.Length)
                    {
                        unTrackedDeviceIndexArray[count] = i;
                    }
                    count++;
                }
            }
            return count;
        }
    }

    // Overlays are kept by handle; only what is read back (key, visibility) is stored.
    public class CVROverlay
    {
        private class Overlay
        {
            public string key;
            public string name;
            public bool isDashboard;
            public bool visible;
        }

        private readonly Dictionary<ulong, Overlay> overlays = new Dictionary<ulong, Overlay>();
        private ulong nextHandle = 1;
        private bool dashboardVisible;

        // Host: opens or closes the SteamVR dashboard.
        public void SetDashboardVisible(bool visible)
        {
            dashboardVisible = visible;
        }

        // Forgets every overlay when the host resets the world.
        internal void Reset()
        {
            overlays.Clear();
            nextHandle = 1;
            dashboardVisible = false;
        }

        public EVROverlayError FindOverlay(string pchOverlayKey, ref ulong pOverlayHandle)
        {
            foreach (KeyValuePair<ulong, Overlay> pair in overlays)
            {
                if (pair.Value.key == pchOverlayKey)
                {
                    pOverlayHandle = pair.Key;
                    return EVROverlayError.None;
                }
            }
            return EVROverlayError.UnknownOverlay;
        }

        public EVROverlayError CreateOverlay(string pchOverlayKey, string pchOverlayFriendlyName, ref ulong pOverlayHandle)
        {
            ulong existing = 0;
            if (FindOverlay(pchOverlayKey, ref existing) == EVROverlayError.None)
            {
                return EVROverlayError.KeyInUse;
            }
            pOverlayHandle = Add(pchOverlayKey, pchOverlayFriendlyName, false);
            return EVROverlayError.None;
        }

        public EVROverlayError CreateDashboardOverlay(string pchOverlayKey, string pchOverlayFriendlyName, ref ulong pMainHandle, ref ulong pThumbnailHandle)
        {
            ulong existing = 0;
            if (FindOverlay(pchOverlayKey, ref existing) == EVROverlayError.None)
            {
                return EVROverlayError.KeyInUse;
            }
            pMainHandle = Add(pchOverlayKey, pchOverlayFriendlyName, true);
            pThumbnailHandle = Add(pchOverlayKey + ".thumbnail", pchOverlayFriendlyName, true);
            return EVROverlayError.None;
        }

        public EVROverlayError ShowOverlay(ulong ulOverlayHandle)
        {
            Overlay overlay;
            if (!overlays.TryGetValue(ulOverlayHandle, out overlay))
            {
                return EVROverlayError.InvalidHandle;
            }
            overlay.visible = true;
            return EVROverlayError.None;
        }

        // A dashboard overlay shows while the dashboard is open; any other one once ShowOverlay was called.
        public bool IsOverlayVisible(ulong ulOverlayHandle)
        {
            Overlay overlay;
            if (!overlays.TryGetValue(ulOverlayHandle, out overlay))
            {
                return false;
            }
            return overlay.isDashboard ? dashboardVisible : overlay.visible;
        }

        public bool IsDashboardVisible()
        {
            return dashboardVisible;
        }

        // The rest only set how an overlay looks; nothing is drawn, so they just check the handle.
        public EVROverlayError SetOverlayAlpha(ulong ulOverlayHandle, float fAlpha)
        {
            return Check(ulOverlayHandle);
        }

        public EVROverlayError SetOverlayWidthInMeters(ulong ulOverlayHandle, float fWidthInMeters)
        {
            return Check(ulOverlayHandle);
        }

        public EVROverlayError SetOverlayTextureBounds(ulong ulOverlayHandle, ref VRTextureBounds_t pOverlayTextureBounds)
        {
            return Check(ulOverlayHandle);
        }

        public EVROverlayError SetOverlayTransformAbsolute(ulong ulOverlayHandle, ETrackingUniverseOrigin eTrackingOrigin, ref HmdMatrix34_t pmatTrackingOriginToOverlayTransform)
        {
            return Check(ulOverlayHandle);
        }

        public EVROverlayError SetOverlayTexture(ulong ulOverlayHandle, ref Texture_t pTexture)
        {
            return Check(ulOverlayHandle);
        }

        public EVROverlayError SetOverlayInputMethod(ulong ulOverlayHandle, VROverlayInputMethod eInputMethod)
        {
            return Check(ulOverlayHandle);
        }

        public EVROverlayError SetOverlayFlag(ulong ulOverlayHandle, VROverlayFlags eOverlayFlag, bool bEnabled)
        {
            return Check(ulOverlayHandle);
        }

        private ulong Add(string key, string name, bool isDashboard)
        {
            ulong handle = nextHandle++;
            overlays[handle] = new Overlay { key = key, name = name, isDashboard = isDashboard };
            return handle;
        }

        private EVROverlayError Check(ulong handle)
        {
            return overlays.ContainsKey(handle) ? EVROverlayError.None : EVROverlayError.InvalidHandle;
        }
    }
}
