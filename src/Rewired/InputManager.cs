/*
 * Supplies Rewired's input manager with fixed platform settings. Detection does not depend on the
 * running device: it always reports Windows, outside the editor and web player. The recompile
 * check does nothing.
 */
using Rewired;
using Rewired.Data;
using Rewired.Interfaces;
using Rewired.Internal;
using Rewired.Platforms;
using Rewired.Platforms.Custom;
using Rewired.Utils;
using Rewired.Utils.Interfaces;
using Rewired.Utils.Platforms.Windows;
using System.ComponentModel;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Rewired
{
	/// <summary>
	/// Hidden from IDE completion lists.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class InputManager : InputManager_Base
	{
		protected override void DetectPlatform()
		{
			this.editorPlatform = EditorPlatform.None;
			this.platform = Platform.Unknown;
			this.webplayerPlatform = WebplayerPlatform.None;
			this.isEditor = false;
			string deviceName = SystemInfo.deviceName ?? string.Empty;
			string deviceModel = SystemInfo.deviceModel ?? string.Empty;
			this.platform = Platform.Windows;
		}

		protected override void CheckRecompile()
		{
		}

		/// <summary>
		/// Returns a new ExternalTools instance on each call.
		/// </summary>
		protected override IExternalTools GetExternalTools()
		{
			return new ExternalTools();
		}

		/// <summary>
		/// Matches the pattern case-insensitively against either the device name or the device
		/// model.
		/// </summary>
		private bool CheckDeviceName(string searchPattern, string deviceName, string deviceModel)
		{
			return Regex.IsMatch(deviceName, searchPattern, RegexOptions.IgnoreCase) || Regex.IsMatch(deviceModel, searchPattern, RegexOptions.IgnoreCase);
		}
	}
}
