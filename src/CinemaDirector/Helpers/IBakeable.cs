/*
 * Contract for types that expose a parameterless Bake operation.
 */
namespace CinemaDirector.Helpers
{
	interface IBakeable
	{
		void Bake();
	}
}
