using UnityEngine;

namespace CinemaDirector {
	[TimelineTrack("Shot Track", TimelineTrackGenre.GlobalTrack, CutsceneItemGenre.CameraShot )]
	public class ShotTrack : TimelineTrack {

		public event ShotEndsEventHandler ShotEnds;
		public event ShotBeginsEventHandler ShotBegins;

		/// <summary>
		/// Every action is initialized before any is ended or triggered. Only the last action in
		/// item order with Firetime 0 is triggered; any earlier ones are left as initialized.
		/// </summary>
		public override void Initialize() {
			elapsedTime = 0.0f;
			
			CinemaGlobalAction zeroFireAction = null;
			
			TimelineItem[] actions = GetTimelineItems();
			for(int i = 0; i < actions.Length; ++i)
			{
				CinemaGlobalAction action = actions[i] as CinemaGlobalAction;
				action.Initialize();
			}

			// This second pass runs only after all Initialize calls, so no Initialize can undo a
			// shot that has already been triggered.
			for(int i = 0; i < actions.Length; ++i)
			{
				CinemaGlobalAction action = actions[i] as CinemaGlobalAction;
				if( action.Firetime == 0.0f)
				{
					zeroFireAction = action;
				}
				else
				{
					action.End();
				}
			}
			
			if(zeroFireAction != null)
			{
				zeroFireAction.Trigger();
				if(ShotBegins != null) {
					ShotBegins(this, new ShotEventArgs(zeroFireAction));
				}
			}
		}

		/// <summary>
		/// Compares old and new time against each shot's window [Firetime, Firetime+Duration) to
		/// catch both forward play and backward skips.
		/// </summary>
		public override void UpdateTrack(float time, float deltaTime) {
			float oldElapsedTime = elapsedTime;
			elapsedTime = time;

			//Loop through all GCameras
			TimelineItem[] actions = GetTimelineItems();
			for(int i = 0; i < actions.Length; ++i)
			{
				CinemaGlobalAction action = actions[i] as CinemaGlobalAction;
				float endTime = action.Firetime + action.Duration;

				//If this camera is in range and the old time was not, we are starting up
				if( oldElapsedTime <= action.Firetime
					&& elapsedTime >= action.Firetime && elapsedTime < endTime )
				{
					action.Trigger();
					if(ShotBegins != null) {
						ShotBegins(this, new ShotEventArgs(action));
					}
				}//if we are coming up on a skip section and we END in the camera, we need to activate
				else if( oldElapsedTime >= endTime
					&& elapsedTime < endTime && elapsedTime >= action.Firetime )
				{
					action.Trigger();
					if(ShotBegins != null) {
						ShotBegins(this, new ShotEventArgs(action));
					}
				} //if this camera is not in range and the last time was, we end
				else if( oldElapsedTime >= action.Firetime && oldElapsedTime < endTime
					&& elapsedTime >= endTime )
				{
					action.End();
					if(ShotEnds != null) {
						ShotEnds(this, new ShotEventArgs(action));
					}
				} //if we are coming up on a skip section, but are skipping OUT of the camera, we need to end
				else if( oldElapsedTime > action.Firetime && oldElapsedTime < endTime
					&& elapsedTime < action.Firetime )
				{
					action.End();
					if(ShotEnds != null) {
						ShotEnds(this, new ShotEventArgs(action));
					}
				}
			}
		}
		
		/// <summary>
		/// When shots overlap, the last matching item in order wins. The old shot is ended before
		/// the new one is triggered, and nothing is fired if both are the same shot.
		/// </summary>
		public override void SetTime(float time) {
			CinemaGlobalAction oldShot = null;
			CinemaGlobalAction newShot = null;

			TimelineItem[] actions = GetTimelineItems();
			for(int i = 0; i < actions.Length; ++i)
			{
				CinemaGlobalAction action = actions[i] as CinemaGlobalAction;
				float endTime = (action.Firetime + action.Duration);
				//First, set the OLD shot if we are in a shot
				if( elapsedTime >= action.Firetime
					&& elapsedTime < endTime )
				{
					oldShot = action;
				}
				//now, set the NEW shot if its in this range
				if( time >= action.Firetime
					&& time < endTime )
				{
					newShot = action;
				}
			}

			//if we are a new camera and not the old one...
			if( newShot != oldShot )
			{
				if( oldShot != null ) 
				{
					oldShot.End();
					if(ShotEnds != null) {
						ShotEnds(this, new ShotEventArgs(oldShot));
					}
				}
				if( newShot != null )
				{
					newShot.Trigger();
					if(ShotBegins != null) {
						ShotBegins(this, new ShotEventArgs(newShot));
					}
				}
			}
			
			// Set last because the loop needs the previous time to find the old shot.
			elapsedTime = time;
		}

	}
}
