/*
 * C# mirrors of OpenVR structs and enums: a context of native interface pointers, per-channel
 * distortion coordinates, and enums for tracking, devices, chaperone, overlays and applications.
 * Every number is written out explicitly, and several enums skip values, start above zero or end
 * with a count entry.
 */
using System;
namespace Valve.VRRenderingPackage
{
	/// <summary>
	/// Each field holds a raw IntPtr to one native OpenVR interface, nine in all.
	/// </summary>
	public struct COpenVRContext
	{
		public IntPtr m_pVRSystem;
		public IntPtr m_pVRChaperone;
		public IntPtr m_pVRChaperoneSetup;
		public IntPtr m_pVRCompositor;
		public IntPtr m_pVROverlay;
		public IntPtr m_pVRRenderModels;
		public IntPtr m_pVRExtendedDisplay;
		public IntPtr m_pVRSettings;
		public IntPtr m_pVRApplications;
	}

	/// <summary>
	/// Each colour channel's two-float coordinate is split into separate fields 0 and 1.
	/// </summary>
	public struct DistortionCoordinates_t
	{
		public float rfRed0;
		public float rfRed1;
		public float rfGreen0;
		public float rfGreen1;
		public float rfBlue0;
		public float rfBlue1;
	}

	public enum ECameraVideoStreamFormat
	{
		CVS_FORMAT_UNKNOWN = 0,
		CVS_FORMAT_RAW10 = 1,
		CVS_FORMAT_NV12 = 2,
		CVS_FORMAT_RGB24 = 3,
		/// <summary>
		/// This is a count and not a format: it equals the four real formats numbered 0 to 3.
		/// </summary>
		CVS_MAX_FORMATS = 4
	}

	/// <summary>
	/// This enum starts at 1, so its default value of 0 matches no member.
	/// </summary>
	public enum EChaperoneConfigFile
	{
		Live = 1,
		Temp = 2
	}

	public enum EChaperoneImportFlags
	{
		EChaperoneImport_BoundsOnly = 1
	}

	public enum ECollisionBoundsStyle
	{
		COLLISION_BOUNDS_STYLE_BEGINNER = 0,
		COLLISION_BOUNDS_STYLE_INTERMEDIATE = 1,
		COLLISION_BOUNDS_STYLE_SQUARES = 2,
		COLLISION_BOUNDS_STYLE_ADVANCED = 3,
		COLLISION_BOUNDS_STYLE_NONE = 4,
		/// <summary>
		/// This is a count of the five styles numbered 0 to 4 before it.
		/// </summary>
		COLLISION_BOUNDS_STYLE_COUNT = 5
	}

	public enum EColorSpace
	{
		Auto = 0,
		Gamma = 1,
		Linear = 2
	}

	public enum EDeviceActivityLevel
	{
		/// <summary>
		/// Unknown is -1, so the zero default is Idle, not Unknown.
		/// </summary>
		k_EDeviceActivityLevel_Unknown = -1,
		k_EDeviceActivityLevel_Idle = 0,
		k_EDeviceActivityLevel_UserInteraction = 1,
		k_EDeviceActivityLevel_UserInteraction_Timeout = 2,
		k_EDeviceActivityLevel_Standby = 3
	}

	public enum EGamepadTextInputLineMode
	{
		k_EGamepadTextInputLineModeSingleLine = 0,
		k_EGamepadTextInputLineModeMultipleLines = 1
	}

	public enum EGamepadTextInputMode
	{
		k_EGamepadTextInputModeNormal = 0,
		k_EGamepadTextInputModePassword = 1,
		k_EGamepadTextInputModeSubmit = 2
	}

	public enum EGraphicsAPIConvention
	{
		API_DirectX = 0,
		API_OpenGL = 1
	}

	public enum EOverlayDirection
	{
		Up = 0,
		Down = 1,
		Left = 2,
		Right = 3,
		/// <summary>
		/// This is a count of the four directions numbered 0 to 3.
		/// </summary>
		Count = 4
	}

	public enum ETrackedControllerRole
	{
		Invalid = 0,
		LeftHand = 1,
		RightHand = 2
	}

	public enum ETrackedDeviceClass
	{
		Invalid = 0,
		HMD = 1,
		Controller = 2,
		TrackingReference = 4,
		/// <summary>
		/// The values skip 3 and jump to 1000 for Other.
		/// </summary>
		Other = 1000
	}

	/// <summary>
	/// Values are grouped by hundreds: 1xx means calibrating and 2xx means running, e.g. 201/100 =
	/// 2. The zero default matches no member.
	/// </summary>
	public enum ETrackingResult
	{
		Uninitialized = 1,
		Calibrating_InProgress = 100,
		Calibrating_OutOfRange = 101,
		Running_OK = 200,
		Running_OutOfRange = 201
	}

	public enum ETrackingUniverseOrigin
	{
		TrackingUniverseSeated = 0,
		TrackingUniverseStanding = 1,
		TrackingUniverseRawAndUncalibrated = 2
	}

	/// <summary>
	/// Values are grouped by tens: 1x for the quit and waiting steps, 20 for a new app launched.
	/// </summary>
	public enum EVRApplicationTransitionState
	{
		VRApplicationTransition_None = 0,
		VRApplicationTransition_OldAppQuitSent = 10,
		VRApplicationTransition_WaitingForExternalLaunch = 11,
		VRApplicationTransition_NewAppLaunched = 20
	}

	public enum EVRApplicationType
	{
		VRApplication_Other = 0,
		VRApplication_Scene = 1,
		VRApplication_Overlay = 2,
		VRApplication_Background = 3,
		VRApplication_Utility = 4
	}

	/// <summary>
	/// Each value is a power of two, so properties combine with OR, e.g. IsVisible|IsPressed = 10.
	/// </summary>
	public enum EVRComponentProperty
	{
		IsStatic = 1,
		IsVisible = 2,
		IsTouched = 4,
		IsPressed = 8,
		IsScrolled = 16
	}

	public enum EVRControllerAxisType
	{
		k_eControllerAxis_None = 0,
		k_eControllerAxis_TrackPad = 1,
		k_eControllerAxis_Joystick = 2,
		k_eControllerAxis_Trigger = 3
	}

	public enum EVRControllerEventOutputType
	{
		ControllerEventOutput_OSEvents = 0,
		ControllerEventOutput_VREvents = 1
	}

	public enum EVREye
	{
		Eye_Left = 0,
		Eye_Right = 1
	}

	public enum EVRFirmwareError
	{
		/// <summary>
		/// None is 0 and the default value, and it is distinct from Success, which is 1.
		/// </summary>
		None = 0,
		Success = 1,
		Fail = 2
	}
}
