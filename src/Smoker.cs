/*
 * Draws a smoke trail with a LineRenderer. resetSmoke seeds points at the object. Update then adds
 * one point per updateSpeed interval up to numberOfPoints and shifts points and their random drift
 * down the line. It moves each point along its drift and tints the material by colorOverLife as
 * life runs out, disabling itself at zero.
 */
using UnityEngine;

[RequireComponent( typeof (LineRenderer))]
public class smoker : MonoBehaviour
{
	bool allPointsAdded = false;
	public int numberOfPoints = 10;
	float orgLife;
	int currentNumberOfPoints = 2;
	float lineSegment;
	float timeSinceUpdate;
	Effect effect;
	public float updateSpeed  = 0.25f;
	public float spread  = 0.2f;
	public float life  = 3f;
	Color orgcolor;
	public float riseSpeed;
	Renderer lineMaterial;
	LineRenderer line;
	Vector3[] positions;
	Vector3[] directions;
	public Gradient colorOverLife  ;
	
	void Start () 
	{
		// Stays off until resetSmoke turns it on.
		enabled = false;
		effect = GetComponent<Effect>();
		line = GetComponent<LineRenderer>();
		lineMaterial = GetComponent<Renderer> ();
		orgcolor = lineMaterial.material.GetColor("_TintColor");
		// The texture share of one segment, used for scrolling; with 10 points each segment is
		// 0.1.
		lineSegment = 1.0f / numberOfPoints;
		positions = new Vector3[numberOfPoints];
		directions = new Vector3[numberOfPoints];
		line.SetVertexCount (currentNumberOfPoints);
		orgLife = life;
		resetSmoke ();
	}

	public  void resetSmoke () 
	{
		if(directions==null)
			return;
		life = orgLife;
		timeSinceUpdate = 0f;
		for (int i = 0; i < currentNumberOfPoints; i++) 
		{
			directions [i] = SmokeVec ();
			positions [i] = transform.position;
			line.SetPosition (i, positions [i]);
		}
		enabled = true;
	}

	private void Update() {
		
		timeSinceUpdate += Time.deltaTime;
		life -= Time.deltaTime;
		if( life < 0)
			KillMyself();
		// The gradient input is 1 - life/orgLife, so with orgLife 3, full life gives 0 and life
		// 0.75 gives 0.75.
		lineMaterial.material.SetColor("_TintColor", orgcolor * colorOverLife.Evaluate(-(life / orgLife) + 1.0f));
		if(timeSinceUpdate > updateSpeed)
		{
			timeSinceUpdate -= updateSpeed;
			if(!allPointsAdded)
			{
				currentNumberOfPoints ++;
				line.SetVertexCount(currentNumberOfPoints);
				directions[0] = SmokeVec();
				positions[0] = transform.position;
				line.SetPosition (0, positions [0]);
			}
			if(!allPointsAdded && currentNumberOfPoints == numberOfPoints)
			{
				allPointsAdded = true;
			}
			
			// Copies from the tail toward the head, so each slot takes its predecessor before that
			// one is overwritten.
			for (int i = currentNumberOfPoints-1; i > 0; i--) 
			{
			   positions[i] = positions[i-1];
			   directions[i] = directions[i-1];
			}
			Vector3 curPos = SmokeVec();
			directions[0] = curPos;
		}
		for (int i = 1; i < currentNumberOfPoints; i++) 
		{
		   positions[i] += directions[i] * Time.deltaTime;
		   line.SetPosition (i, positions [i]);
		}
		// The head point stays pinned to the emitter; only the other points drift.
		positions[0] = transform.position;
		line.SetPosition (0, transform.position);
		// Scrolls the texture within the current interval; halfway through an interval with 10
		// points, the offset is 0.05.
		if(allPointsAdded)
			lineMaterial.material.SetTextureOffset("_MainTex",new Vector2(lineSegment * (timeSinceUpdate/updateSpeed),0));
	}

	public Vector3 SmokeVec()
	{
		Vector3 vec;
		vec.x = Random.Range (-1.0f, 1.0f);
		// A nonnegative y keeps the spread from pointing downward. The vector is normalized to
		// length spread before riseSpeed is added.
		vec.y = Random.Range (0.0f, 1.0f);
		vec.z = Random.Range (-1.0f, 1.0f);
		vec.Normalize ();
		vec *= spread;
		vec.y += riseSpeed;
		return vec;
	}

	void KillMyself()
	{
		enabled = false;
	}
}
