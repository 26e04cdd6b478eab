/*
 * Debug overlay that draws each actor's focus state and audio blend in world space with
 * immediate-mode GL, using the HMD transform as the viewer. DrawActorStatus walks Director.actors
 * and, for each actor, calls DebugActorFocus and DebugAudioActor, then draws a field-of-view ring.
 * Those routines build their shapes from DrawCircle, DrawSquare and DrawRect. Every shape is
 * oriented with a rotation facing back toward the HMD, so it lies flat to the viewer. The draw
 * calls issue GL commands directly, so they only produce output while a render callback is
 * running.
 */
using System.Collections.Generic;
using UnityEngine;

public class DirectorDebugger : MonoBehaviour {
	/// <summary>
	/// Material whose first pass is set before each GL batch; every drawing helper dereferences it.
	/// </summary>
	public Material lineMat;
	/// <summary>
	/// Viewer transform: its position and forward define the gaze ray, and its up and forward
	/// orient every shape.
	/// </summary>
	public Transform hmd;

    public bool showDebugView = false;

    public static bool isEnabled;

	/// <summary>
	/// Opaque colours for markers; the light variants below are semi-transparent, used for lines,
	/// rings and bar fills.
	/// </summary>
	Color white = new Color(0.85f, 0.85f, 0.85f, 1f);
	Color black = new Color(0.05f, 0.05f, 0.05f, 1f);
	Color red = new Color(0.85f, 0f, 0f, 1f);
	Color green = new Color(0f, 0.85f, 0f, 1f);
	Color blue = new Color(0f, 0f, 0.85f, 1f);

	Color lightWhite = new Color(0.7f, 0.7f, 0.7f, 0.3f);
	Color lightBlack = new Color(0.1f, 0.1f, 0.1f, 0.8f);
	Color lightRed = new Color(0.7f, 0.1f, 0.1f, 0.3f);
	Color lightGreen = new Color(0.1f, 0.7f, 0.1f, 0.3f);
	Color lightBlue = new Color(0.1f, 0.1f, 0.7f, 0.3f);

	void OnPostRender() {
	}

	/// <summary>
	/// Emits one vertex per segment on a unit circle scaled by scale, rotated by rot and moved to
	/// pos. GL.LINES pairs consecutive vertices, so 32 segments give 16 separate chords around the
	/// ring.
	/// </summary>
	void DrawCircle (Vector3 pos, Quaternion rot, int segments, float  scale, Color color) {
		GL.Begin(GL.LINES);
		lineMat.SetPass(0);
		GL.Color(color);

		for (int i = 0; i < segments; i++) {
			float rad = Mathf.PI * 2f * i / segments;
			float x = Mathf.Cos(rad);
			float y = Mathf.Sin(rad);

			// Circle lies in the local XY plane, so rot decides its facing; with
			// LookRotation(-hmd.forward) it faces the viewer.
			Vector3 p = rot * (scale * new Vector3(x, y, 0f)) + pos;
			GL.Vertex3(p.x, p.y, p.z);
		}
		GL.End();
	}
	/// <summary>
	/// width and height are half-extents: corners sit at plus or minus width and height from pos,
	/// so width 0.03 and height 0.11 give a 0.06 by 0.22 rectangle.
	/// </summary>
	void DrawRect (Vector3 pos, Quaternion rot, float width, float height, Color color) {
		Vector3 tl = rot * (-Vector3.up * height + -Vector3.left * width) + pos;
		Vector3 tr = rot * (-Vector3.up * height + Vector3.left * width) + pos;
		Vector3 bl = rot * (Vector3.up * height + -Vector3.left * width) + pos;
		Vector3 br = rot * (Vector3.up * height + Vector3.left * width) + pos;

		GL.PushMatrix();

		GL.Begin(GL.QUADS);
		lineMat.SetPass(0);
		GL.Color(color);

		GL.Vertex3(tl.x, tl.y, tl.z);
		GL.Vertex3(tr.x, tr.y, tr.z);
		GL.Vertex3(bl.x, bl.y, bl.z);
		GL.Vertex3(bl.x, bl.y, bl.z);
		GL.Vertex3(tr.x, tr.y, tr.z);
		GL.Vertex3(br.x, br.y, br.z);
		GL.End();

		GL.PopMatrix();
	}

	void DrawPercentBar () {
	}

	/// <summary>
	/// Unlike DrawRect, scale is the full side length, since corners sit at plus or minus 0.5 times
	/// scale; 0.02 gives a 2 cm square.
	/// </summary>
	void DrawSquare (Vector3 pos, Quaternion rot, float scale, Color color) {
		Vector3 tl = rot * (scale * new Vector3(-0.5f, -0.5f, 0f)) + pos;
		Vector3 tr = rot * (scale * new Vector3(0.5f, -0.5f, 0f)) + pos;
		Vector3 bl = rot * (scale * new Vector3(-0.5f, 0.5f, 0f)) + pos;
		Vector3 br = rot * (scale * new Vector3(0.5f, 0.5f, 0f)) + pos;

		GL.PushMatrix();

		GL.Begin(GL.QUADS);
		lineMat.SetPass(0);
		GL.Color(color);

		GL.Vertex3(tl.x, tl.y, tl.z);
		GL.Vertex3(tr.x, tr.y, tr.z);
		GL.Vertex3(bl.x, bl.y, bl.z);
		GL.Vertex3(bl.x, bl.y, bl.z);
		GL.Vertex3(tr.x, tr.y, tr.z);
		GL.Vertex3(br.x, br.y, br.z);
		GL.End();

		GL.PopMatrix();
	}

	/// <summary>
	/// Visualises the focus test for one actor: the point on the gaze ray nearest the actor, a ring
	/// of the director's focal radius there and a ring of the actor's focus radius at the actor.
	/// Actors not in frame are skipped.
	/// </summary>
	void DebugActorFocus (Actor actor) {
		if (actor.IsInFrame == false) {
			return;
		}

		// Eyes
		Vector3 actorPos = actor.transform.position;
		Vector3 eyeToActor = (actor.transform.position - hmd.position);
		// Projecting onto hmd.forward gives the along-gaze part of the offset; adding hmd.position
		// yields proj, the point on the gaze ray closest to the actor.
		Vector3 actorProjectedOntoForward = Vector3.Project(eyeToActor, hmd.forward);

		Vector3 proj = actorProjectedOntoForward + hmd.position;

		// Point on the focal ring facing the actor; the next pair gives the point on the actor's
		// ring facing proj. They mark the near edges of the two rings.
		Vector3 focalPointPos = (actorPos - proj).normalized * Director.instance.focusRadiusFromFocalPoint;
		focalPointPos = proj + focalPointPos;

		Vector3 focalActorPos = (proj - actorPos).normalized * actor.focusRadius;
		focalActorPos = actorPos + focalActorPos;


		float actorDist = Vector3.Distance(actorPos, proj);
		// Rings touch when the centre distance is within the sum of radii, e.g. focal radius 0.2
		// and actor radius 0.3 overlap up to a distance of 0.5. Overlap draws one green centre
		// line; otherwise the gap is shown as red, black and blue segments.
		if (actorDist <= Director.instance.focusRadiusFromFocalPoint + actor.focusRadius) {
			// Intersection
			// Forward
			GL.Begin(GL.LINES);
			lineMat.SetPass(0);
			GL.Color(lightGreen);
			GL.Vertex3(proj.x, proj.y, proj.z);
			GL.Vertex3(actorPos.x, actorPos.y, actorPos.z);
			GL.End();
		} else {
			// Forward
			GL.Begin(GL.LINES);
			lineMat.SetPass(0);
			GL.Color(lightRed);
			GL.Vertex3(actorPos.x, actorPos.y, actorPos.z);
			GL.Vertex3(focalActorPos.x, focalActorPos.y, focalActorPos.z);
			GL.End();

			// Intersect
			GL.Begin(GL.LINES);
			lineMat.SetPass(0);
			GL.Color(black);
			GL.Vertex3(focalActorPos.x, focalActorPos.y, focalActorPos.z);
			GL.Vertex3(focalPointPos.x, focalPointPos.y, focalPointPos.z);
			GL.End();

			// Focal to Eye
			GL.Begin(GL.LINES);
			lineMat.SetPass(0);
			GL.Color(lightBlue);
			GL.Vertex3(proj.x, proj.y, proj.z);
			GL.Vertex3(focalPointPos.x, focalPointPos.y, focalPointPos.z);
			GL.End();
		}

		// IsInFocus only picks colours here: green for both markers and rings, else red at the
		// actor and blue at the focal point.
		if (actor.IsInFocus) {
			// Camera Forward
			DrawSquare(actorPos, Quaternion.LookRotation(-hmd.transform.forward, hmd.transform.up), 0.02f, green);
			DrawSquare(proj, Quaternion.LookRotation(-hmd.transform.forward, hmd.transform.up), 0.005f, green);
        	DrawCircle(proj, Quaternion.LookRotation(-hmd.transform.forward, hmd.transform.up), 32, Director.instance.focusRadiusFromFocalPoint, lightGreen);
        	DrawCircle(actorPos, Quaternion.LookRotation(-hmd.transform.forward, hmd.transform.up), 32, actor.focusRadius, lightGreen);
		} else {
			// Camera Forward
			DrawSquare(actorPos, Quaternion.LookRotation(-hmd.transform.forward, hmd.transform.up), 0.02f, red);
			DrawSquare(proj, Quaternion.LookRotation(-hmd.transform.forward, hmd.transform.up), 0.005f, blue);
        	DrawCircle(proj, Quaternion.LookRotation(-hmd.transform.forward, hmd.transform.up), 32, Director.instance.focusRadiusFromFocalPoint, lightBlue);
        	DrawCircle(actorPos, Quaternion.LookRotation(-hmd.transform.forward, hmd.transform.up), 32, actor.focusRadius, lightRed);
		}

	}

	/// <summary>
	/// Only AudioActor instances get a bar; the cast yields null for other actors and nothing is
	/// drawn.
	/// </summary>
	void DebugAudioActor (Actor actor) {
		AudioActor audioActor = actor as AudioActor;
		if (audioActor != null) {
			Quaternion lookRot = Quaternion.LookRotation(-hmd.transform.forward, hmd.transform.up);
			Vector3 actorPos = audioActor.transform.position;

			// mp and fp split a 0.1 half-height between blend and remainder, e.g. blendPercentage
			// 0.25 gives mp 0.025 and fp 0.075.
			float mp = 0.1f * audioActor.blendPercentage;
			float fp = 0.1f - mp;

			// Offsets place the green fill from -0.1 to 2mp-0.1 and the red fill from 2mp-0.1 to
			// 0.1, so they meet without overlap; with mp 0.025 the seam is at -0.05.
			Vector3 greenOffset = -Vector3.down * mp + Vector3.down * 0.1f;
			Vector3 redOffset = Vector3.down * fp - Vector3.down * 0.1f;
			// Background bar sits 0.1 to the side of the actor; the forward offsets of 0.01 and
			// 0.02 push layers toward the viewer, since local forward points back at the HMD.
			DrawRect(actorPos + lookRot * (Vector3.right * 0.1f + Vector3.forward * 0.01f), lookRot,
				0.03f,
				0.11f, lightBlack);

			DrawRect(actorPos + lookRot * (Vector3.right * 0.1f + Vector3.forward * 0.01f + redOffset), lookRot,
				0.02f,
				fp, lightRed);

			DrawRect(actorPos + lookRot * (Vector3.right * 0.1f + Vector3.forward * 0.02f + greenOffset), lookRot,
				0.02f,
				mp, lightGreen);
		}

	}

	/// <summary>
	/// Per-frame entry point; with an empty actor list nothing at all is drawn, including the
	/// field-of-view ring.
	/// </summary>
	void DrawActorStatus () {
		List<Actor> actors = Director.actors;
		int count = actors.Count;
		for (int i = 0; i < count; i++) {
			Actor actor = actors[i];

			DebugActorFocus(actor);

			DebugAudioActor(actor);

			// - Field of View -
			float fovRadians = Mathf.Deg2Rad * Director.instance.fov;
			// Ring one unit ahead of the HMD with radius tan of the fov in radians, e.g. fov 30
			// gives about 0.577. It is redrawn once per actor inside the loop.
			float fovHalfLength = Mathf.Tan(fovRadians);


			// Camera Forward
			DrawCircle(hmd.forward + hmd.position, Quaternion.LookRotation(-hmd.transform.forward, hmd.transform.up), 32, fovHalfLength, new Color(0f, 0f, 0.85f, 0.75f));
		}


	}

}
