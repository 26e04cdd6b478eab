using UnityEngine;
namespace CinemaDirector
{
	/// <summary>
	/// Categories of timeline items. The trailing comments give what each kind can be attached to
	/// or hold.
	/// </summary>
	public enum CutsceneItemGenre
	{
		ActorItem,				//Can Be Attached to an Actor
		AudioClipItem,			//Has an AudioClip
		CameraShot,				//Can be attached to a camera, designed to render screen representation.
		CurveClipItem,			//Can have curve data.
		GlobalItem,				//Generic Item
		MecanimItem,			//Can be attached to an actor and stores Mecanim date.
		MultiActorCurveClipItem,//CurveClipItem that can affect many actors.
		TransformItem,			//Can have a starting position and ending position.
		ComponentItem			//Can be attached to a component.
	}
}
