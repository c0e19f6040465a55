/*
 * Draws a beam every frame as a two-point line between the LazerStart and LazerEnd transforms. It
 * turns both ends to face each other and scrolls a tiled texture along the line.
 */
using UnityEngine;

public class LazerController : MonoBehaviour
{
	public Transform LazerStart;
	public Transform LazerEnd;
	public LineRenderer LazerLine;
	public float beamEndOffset = 1f; //How far from the raycast hit point the end effect is positioned
	public float textureScrollSpeed = 8f; //How fast the texture scrolls along the beam			
	public float textureLengthScale = 3f; //Length of the beam texture


	void Start()
	{
		UpdateLine();
	}

	void Update()
	{
		UpdateLine();
	}

	void UpdateLine()
	{
		var start = LazerStart.transform.position;
		var end = LazerEnd.transform.position;
		LazerLine.positionCount = 2;
		LazerLine.SetPosition(0, start);
		LazerLine.SetPosition(1, end);

		LazerStart.transform.LookAt(LazerEnd.transform.position);
		LazerEnd.transform.LookAt(LazerStart.transform.position);

		float distance = Vector3.Distance(start, end);
		// Tiling follows the beam's length: a 6-unit beam with textureLengthScale 3 repeats the
		// texture twice. This edits the beam's own copy of the material, so other beams keep theirs.
		LazerLine.material.mainTextureScale = new Vector2(distance / textureLengthScale, 1);
		LazerLine.material.mainTextureOffset -= new Vector2(Time.deltaTime * textureScrollSpeed, 0);
	}
}
