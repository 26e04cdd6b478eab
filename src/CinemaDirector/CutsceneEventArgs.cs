/*
 * Delegate signature for cutscene events, carrying a sender and CutsceneEventArgs.
 */
using UnityEngine;
namespace CinemaDirector
{
	public delegate void CutsceneHandler(object sender, CutsceneEventArgs e);
}
