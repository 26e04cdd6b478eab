/*
 * Contract for tracks that expose a single actor Transform.
 */
using UnityEngine;
namespace CinemaDirector
{
	public interface IActorTrack
	{
		Transform Actor{get;}
	}
}
