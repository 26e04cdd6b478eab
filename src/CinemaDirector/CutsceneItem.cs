using UnityEngine;
namespace CinemaDirector {
	/// <summary>
	/// Generic Item that has a time and can act upon the Director.
	/// </summary>
	[AddComponentMenu( "" )]
	[ExecuteInEditMode]
	public class CutsceneItem : MonoBehaviour {
		/// <summary>
		/// Data Hook
		/// </summary>
#pragma warning disable
		[SerializeField]
		private string _data;
#pragma warning restore
		/// <summary>
		/// Length of Item Occurance
		/// </summary>
		[SerializeField]
		private float _length;
		/// <summary>
		/// Time for Item to fire.
		/// </summary>
		[SerializeField]
		private float _time;

		/// <summary>
		/// Length of the Item
		/// </summary>
		public float Length {
			// In the editor, a MultiActorCurveClipItem's Length is read through that type rather
			// than from _length. Outside the editor, _length is always returned.
			get {
				if (Application.isEditor) {
					MultiActorCurveClipItem temp = this as MultiActorCurveClipItem;
					if (temp != null)
						return temp.Length;
					return _length;
				}else {
					return _length;
				}
			}
			// Only _length is written, so in the editor the getter may not read this value back
			// for a MultiActorCurveClipItem.
			set {
				_length = value;
			}
		}
		/// <summary>
		/// Occurance time of the Item.
		/// </summary>
		public float Time {
			get {
				return _time;
			}
			set {
				_time = value;
			}
		}
		/// <summary>
		/// Data Hook for the Item not designated in a Subclass.
		/// </summary>
		public string Data {
			get {
				return _data;
			}
		}
		
		/// <summary>
		/// Called when the director is about to be resumed from a paused state.
		/// </summary>
		public virtual void Resume() {
		}

		/// <summary>
		/// Called when the director is about to pause.
		/// </summary>
		public virtual void Pause(RevertMode revertMode) {
		}

		/// <summary>
		/// Called when the director is starting the Cut-Scene.
		/// </summary>
		public virtual void Play() {
		}

		/// <summary>
		/// Called when the director is stopping the Cut-Scene.
		/// </summary>
		public virtual void Stop(RevertMode revertMode) {
		}
		/// <summary>
		/// Called to force the item to run at some time.
		/// </summary>
		public virtual void UpdateTime(float time, float deltaTime) {
		}
	}
}
