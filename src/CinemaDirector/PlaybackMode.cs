/*
 * Where playback is allowed: disabled, runtime, edit mode, or both.
 */
namespace CinemaDirector
{
	public enum PlaybackMode
	{
		Disabled,
		Runtime,
		EditMode,
		RuntimeAndEdit
	}
}
