/*
 * Contract for objects with a settable CanOptimize switch and an Optimize call.
 */
namespace CinemaDirector
{
	interface IOptimizable
	{
		bool CanOptimize{get;set;}
		void Optimize();
	}
}
