/*
 * Choice passed to CutsceneItem Pause and Stop: Revert or Finalize.
 */
namespace CinemaDirector
{
	public enum RevertMode
	{
		Revert,
		Finalize
	}
}
