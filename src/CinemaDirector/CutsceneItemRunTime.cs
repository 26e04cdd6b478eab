/*
 * Pairs a CutsceneItem with its coroutine enumerator, fire time and cached RevertInfo. The
 * constructor sets all of these except revertInfo, which stays null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CinemaDirector.Helpers;
namespace CinemaDirector
{
	public class CutsceneItemRunTime
	{
		public IEnumerator routine;
		public float fireTime;
		public CutsceneItem item;
		public RevertInfo[] revertInfo;
		
		public CutsceneItemRunTime(CutsceneItem i, IEnumerator r, float t) {
			item = i;
			routine = r;
			fireTime = t;
		}
	}
}
