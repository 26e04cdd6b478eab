/*
 * Contract for items with editor and runtime revert modes that snapshot their state as RevertInfo.
 */
namespace CinemaDirector.Helpers
{
	interface IRevertable
	{
		RevertMode EditorRevertMode{get;set;}
		RevertMode RuntimeRevertMode{get;set;}
		RevertInfo[] CacheState();
	}
}
