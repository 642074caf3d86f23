using UnityEngine;
using System.Collections.Generic;

public enum CoasterTrackType { }

/// <summary>
/// Builds the rail mesh, the enemy-car trigger strip, the sleepers and, on non-circuit tracks, a
/// separate collider strip, all from the Bezier nodes.
/// </summary>
public class CoasterTrack : Bezier {
	public CoasterTrackType type;
	public Material trackMaterial;
	public Transform Sleeper;
	
	
	public float distBetweenSleepers = 5;
	private float sleeperOffset = 1.35f;
	private float railWidth = 0.03f; //The width of the track on each side
	private float railHeight = 0.25f;
	private float trackEndsOffset = 1.5f; //The distance from the end of each node that the track has width up till. Imagine the track Spline starts/finishes at the end of the track, this offset moves it inwards.
	private float triggerOffset = 1f; //used by enemy cars to know whether they are on the track
	private float triggerWidth = 2f; //width of the above trigger
	
	private float colliderOffset = 2f;
	private float colliderWidth = 2f;
	
	// Use this for initialization
	void Awake () {
		gameObject.AddComponent<MeshFilter>();
		gameObject.AddComponent<MeshRenderer>();
		gameObject.AddComponent<MeshCollider>();
		CreateTrack();
	}
	
	//Create the track around the nodes
	public void CreateTrack(){
			// Smoothing and node lengths must be ready before any mesh is built, because every
			// builder samples Interpolate and GetBezierTime.
			Smoothen();
			
			// A segment count below 1 would divide by zero in the per-step t calculation, so it
			// falls back to 10.
			if (NUM_CALC_SEGS < 1){
				NUM_CALC_SEGS = 10;
			}
			numDrawSegments = NUM_CALC_SEGS;
			CalculateNodeLength();
			
			CreateMesh();
			CreateTriggerMesh();
			CreateSleepers();
			if (!circuit){
				CreateColliderMesh();
			}
	}
	
	private void CreateTriggerMesh(){
		Mesh mesh = new Mesh();
		
		List<Vector3> vertices = new List<Vector3>();
		List<int> triangles = new List<int>();
		
		
		for (int iNode = 0; iNode < GetNodeCount(); iNode++){
			float startT = 0;
			float endT = 1;
			// On an open track the first and last nodes are trimmed by trackEndsOffset so the
			// strip stops short of the spline ends; a circuit has no ends to trim.
			if (!circuit){
				if (iNode == 0){
					startT = GetBezierTime(iNode, trackEndsOffset);
				}
				if (iNode == GetNodeCount() - 1){
					endT = GetBezierTime(iNode, nodes[iNode].length - trackEndsOffset);
				}
			}
			
			FlatSquare(iNode, vertices, triangles, triggerOffset, triggerWidth, startT, endT);
		}
		
		Vector3[] vArray = new Vector3[vertices.Count];
		vertices.CopyTo(vArray);
		mesh.vertices = vArray;
		int[] tArray = new int[triangles.Count];
		triangles.CopyTo(tArray);
		mesh.triangles = tArray;
		
		
		
		MeshCollider mc = GetComponent<MeshCollider>();
		// A circuit's MeshCollider stays solid, while an open track's strip is a trigger that
		// enemy cars detect in OnTriggerEnter.
		if (!circuit){
			mc.isTrigger = true;
		}else{
			mc.isTrigger = false;
		}
		mc.sharedMesh = mesh;
	}
	
	private void CreateMesh(){
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		MeshRenderer rend = GetComponent<MeshRenderer>();
		
		//create a list for all the vertices needed
		List<Vector3> vertices = new List<Vector3>();
		List<int> triangles = new List<int>();
		
			
		for (int iNode = 0; iNode < GetNodeCount(); iNode++){
			//This start/end t stuff is used to cut off a section of the rails at the end of each node. 
			float startT = 0;
			float endT = 1;
			if (!circuit){
				if (iNode == 0){
					startT = GetBezierTime(iNode, trackEndsOffset);
				}
				if (iNode == GetNodeCount() - 1){
					endT = GetBezierTime(iNode, nodes[iNode].length - trackEndsOffset);
				}
			}
			
			// Two rails are built, one on each side of the centre line at z = +0.8 and z = -0.8.
			SquarePipeAlongBezier(iNode, vertices, triangles, 1, .8f, railHeight, railWidth, startT, endT);
			SquarePipeAlongBezier(iNode, vertices, triangles, 1, -.8f, railHeight, railWidth, startT, endT);
		}
		
		
		Vector3[] vArray = new Vector3[vertices.Count];
		vertices.CopyTo(vArray);
		mesh.vertices = vArray;
		
		// Vertices alternate between UV (0,1) and (1,0); the loop steps two at a time, which
		// relies on an even vertex count, and each ring of 4 gives one.
		Vector2[] uvs = new Vector2[mesh.vertices.Length];

		for (int i = 0; i < uvs.Length; i++) {
			uvs[i] = new Vector2(0,1);
			i++;
			uvs[i] = new Vector2(1,0);
		}
		mesh.uv = uvs;
		
		int[] tArray = new int[triangles.Count];
		triangles.CopyTo(tArray);
		mesh.triangles = tArray;
		rend.material = trackMaterial;
	}
	
	//This function is used to create a rail by copying a cetrain number of verts around the bezier at even t steps
	private void SquarePipeAlongBezier(int iNode, List<Vector3> vertices, List<int> triangles, 
									   float pointPerp, float offsetZ, float squareHeight, float squareWidth, float startT, float endT){
		for (int iIter = 0; iIter <= numDrawSegments; iIter++){
			//These next 2 lines are used to only create the rail segment of the desired length in the middle of nodes
			float totalT = endT - startT;
			// This maps iIter onto [startT, endT]; for example, with startT 0.1, endT 1 and 10
			// segments, step 5 gives t = 0.55.
			float t = startT + totalT * (iIter * (1f/numDrawSegments));
			
			Vector3 point = Interpolate(t, iNode);
			//Edit the point so that when it is added in the create mesh function it gets the true world position
			point -= transform.position;
			
			//Tangent point is useful for getting square the shape on the bianormal so that it is always correct for the angle of the track
			Vector3 tangentPoint = GetTangent(t, iNode).normalized;
			// Rotating the tangent 90 degrees in the XY plane gives the in-plane perpendicular
			// that the rail is offset along.
			Vector3 biNormal = new Vector3(tangentPoint.y, (-tangentPoint.x), tangentPoint.z);
			
			point += biNormal * pointPerp;	
			point = new Vector3(point.x, point.y, point.z + offsetZ);
			
			//Create the cube's vertices
			
			vertices.Add(new Vector3(point.x, point.y, point.z - (squareWidth)));
			vertices.Add(new Vector3(point.x, point.y, point.z + (squareWidth)));
			
			vertices.Add(new Vector3(point.x, point.y, point.z + (squareWidth)) + (biNormal * (squareHeight)));
			vertices.Add(new Vector3(point.x, point.y, point.z - (squareWidth)) + (biNormal * (squareHeight)));
			
			//CREATE TRIANGLES ALSO
			if (iIter > 0){
				//start at the top
				//point = BottomLeft
				int iV = vertices.Count - 8;
				
				//+0 : Bottom Left
				//+1 : Bottom Right
				//+2 : Top Left
				//+3 : Top Right
				
				//Left side
				triangles.Add(iV + 0);
				triangles.Add(iV + 1);
				triangles.Add(iV + 4);
				
				triangles.Add(iV + 1);
				triangles.Add(iV + 5);
				triangles.Add(iV + 4);
				
				//right side
				triangles.Add(iV + 2);
				triangles.Add(iV + 3);
				triangles.Add(iV + 6);
				
				triangles.Add(iV + 3);
				triangles.Add(iV + 7);
				triangles.Add(iV + 6);
				
				//bottom, left side
				triangles.Add(iV + 0);
				triangles.Add(iV + 4);
				triangles.Add(iV + 3);
				
				//bottom, right side
				triangles.Add(iV + 3);
				triangles.Add(iV + 4);
				triangles.Add(iV + 7);
				
				//top, right side
				triangles.Add(iV + 1);
				triangles.Add(iV + 2);
				triangles.Add(iV + 5);
				
				//top, left side
				triangles.Add(iV + 2);
				triangles.Add(iV + 6);
				triangles.Add(iV + 5);
			}
		}
	}
	
	private void SquarePipePerp(int iNode, List<Vector3> vertices, List<int> triangles, Vector3 offset, float width){
		for (int iIter = 0; iIter <= numDrawSegments; iIter++){
			float t = iIter * (1f/numDrawSegments);
			Vector3 point = Interpolate(t, iNode);
			//Edit the point so that when it is added in the create mesh function it gets the true world position
			point -= transform.position;
			
			//Tangent point is useful for getting square the shape on the bianormal so that it is always correct for the angle of the track
			Vector3 tangentPoint = GetTangent(t, iNode).normalized;
			Vector3 biNormal = new Vector3(tangentPoint.y, (-tangentPoint.x), tangentPoint.z);
			
			point += biNormal * 1;
			
			point += offset;
			
			//Create the cube's vertices
			
			vertices.Add(new Vector3(point.x, point.y + width, point.z - (width)));
			vertices.Add(new Vector3(point.x, point.y + width, point.z + (width)));
			
			vertices.Add(new Vector3(point.x, point.y - width, point.z + (width)));
			vertices.Add(new Vector3(point.x, point.y - width, point.z - (width)));
			
			//CREATE TRIANGLES ALSO
			if (iIter > 0){
				//start at the top
				//point = BottomLeft
				int iV = vertices.Count - 8;
				
				//+0 : Bottom Left
				//+1 : Bottom Right
				//+2 : Top Left
				//+3 : Top Right
				
				//Left side
				triangles.Add(iV + 0);
				triangles.Add(iV + 1);
				triangles.Add(iV + 4);
				
				triangles.Add(iV + 1);
				triangles.Add(iV + 5);
				triangles.Add(iV + 4);
				
				//right side
				triangles.Add(iV + 2);
				triangles.Add(iV + 3);
				triangles.Add(iV + 6);
				
				triangles.Add(iV + 3);
				triangles.Add(iV + 7);
				triangles.Add(iV + 6);
				
				//bottom, left side
				triangles.Add(iV + 0);
				triangles.Add(iV + 4);
				triangles.Add(iV + 3);
				
				//bottom, right side
				triangles.Add(iV + 3);
				triangles.Add(iV + 4);
				triangles.Add(iV + 7);
				
				//top, right side
				triangles.Add(iV + 1);
				triangles.Add(iV + 2);
				triangles.Add(iV + 5);
				
				//top, left side
				triangles.Add(iV + 2);
				triangles.Add(iV + 6);
				triangles.Add(iV + 5);
			}
		}
	}
	
	private void FlatSquare(int iNode, List<Vector3> vertices, List<int> triangles, float offset, float width, float startT, float endT){
		//This start/end t stuff is used to cut off a section of the rails at the end of each node. 
		float totalT = endT - startT;
		
		for (int iIter = 0; iIter <= numDrawSegments; iIter++){
			float t = startT + totalT * (iIter * (1f/numDrawSegments));
		
			Vector3 point = Interpolate(t, iNode);
			
			//Edit the point so that when it is added in the create mesh function it gets the true world position
			point -= transform.position;
			
			//Tangent point is useful for getting square the shape on the bianormal so that it is always correct for the angle of the track
			Vector3 tangentPoint = GetTangent(t, iNode).normalized;
			Vector3 biNormal = new Vector3(tangentPoint.y, (-tangentPoint.x), tangentPoint.z);
			
			point += biNormal * offset;
			
			vertices.Add(new Vector3(point.x, point.y, point.z - (width)));
			vertices.Add(new Vector3(point.x, point.y, point.z + (width)));
			
			if (iIter > 0){
				// Each step adds 2 vertices, so the last 4 make one quad from the previous pair
				// and the current pair.
				triangles.Add(vertices.Count - 4);
				triangles.Add(vertices.Count - 3);
				triangles.Add(vertices.Count - 2);
				
				triangles.Add(vertices.Count - 3);
				triangles.Add(vertices.Count - 2);
				triangles.Add(vertices.Count - 1);
			}
		}
	}
	
	private void CreateSleepers(){
		// A spacing of zero or less would never advance dist, so no sleepers are placed.
		if (distBetweenSleepers <= 0){
			return;
		}
		
		// The first sleeper sits 1 unit past the trimmed start.
		float dist = 1 + trackEndsOffset;
		
		for (int iNode = 0; iNode < GetNodeCount(); iNode++){
			Node node = nodes[iNode];
			float length = node.length;
			// On the last node the loop stops trackEndsOffset + 1 before the end, mirroring the
			// start inset.
			if (iNode == GetNodeCount() - 1){
				length = node.length - trackEndsOffset - 1f;
			}
			
			// dist is carried across nodes: after a node it is reduced by that node's length, so
			// spacing stays even over node joins.
			while (dist < length){
				//Needed to find the tangent
				float t = GetBezierTime(iNode, dist);
					
				//Used to place the sleeper in the track
				Vector3 inPoint = Interpolate(t, iNode);
				
				//Used to calculate the normal to the track. Is our rotation axis for the sleeper as it must always be 90 degrees to the rail orientation
				Vector3 tangent = GetTangent(t, iNode).normalized;
				Vector3 biNormal = new Vector3(tangent.y, (-tangent.x), tangent.z);
				
				//Used to rotate the sleeper to be be the correct rotation
				Quaternion sleeperRotation = Quaternion.Euler(0, 0, Mathf.Rad2Deg * Mathf.Atan2(tangent.y, tangent.x));
				
				Transform newSleeper = (Transform)Instantiate(Sleeper, inPoint + (biNormal * sleeperOffset), sleeperRotation);
				newSleeper.transform.parent = transform;
				dist += distBetweenSleepers;
			}
			dist -= nodes[iNode].length;
		}
	}
		
	private void CreateColliderMesh(){
		GameObject go = new GameObject("ColliderBelowTrack");
		go.transform.parent = transform;
		go.transform.localPosition = new Vector3(0,0,0);
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshCollider>();
		MeshCollider mc = go.GetComponent<MeshCollider>();
		Mesh mesh = new Mesh();
		
		List<Vector3> vertices = new List<Vector3>();
		List<int> triangles = new List<int>();
		
		
		for (int iNode = 0; iNode < GetNodeCount(); iNode++){
			float startT = 0;
			float endT = 1;
			// The end caps join the trigger-offset line to the collider-offset line, closing the
			// gap between the two strips at each track end.
			if (iNode == 0){
				startT = GetBezierTime(iNode, trackEndsOffset);
				
				Vector3 point = Interpolate(startT, iNode);
				point -= transform.position;
			
				//Tangent point is useful for getting square the shape on the bianormal so that it is always correct for the angle of the track
				Vector3 tangentPoint = GetTangent(startT, iNode).normalized;
				Vector3 biNormal = new Vector3(tangentPoint.y, (-tangentPoint.x), tangentPoint.z);
			
				Vector3 point2 = point + (biNormal*triggerOffset);
			
				vertices.Add(new Vector3(point2.x, point2.y, point2.z - colliderWidth));
				vertices.Add(new Vector3(point2.x, point2.y, point2.z + colliderWidth));
				
				point2 = point + (biNormal*colliderOffset);
				vertices.Add(new Vector3(point2.x, point2.y, point2.z - colliderWidth));
				vertices.Add(new Vector3(point2.x, point2.y, point2.z + colliderWidth));
				
				triangles.Add(vertices.Count - 4);
				triangles.Add(vertices.Count - 3);
				triangles.Add(vertices.Count - 2);
				
				triangles.Add(vertices.Count - 3);
				triangles.Add(vertices.Count - 2);
				triangles.Add(vertices.Count - 1);
			}
			if (iNode == GetNodeCount() - 1){
				endT = GetBezierTime(iNode, nodes[iNode].length - trackEndsOffset);
				
				Vector3 point = Interpolate(endT, iNode);
				point -= transform.position;
			
				//Tangent point is useful for getting square the shape on the bianormal so that it is always correct for the angle of the track
				Vector3 tangentPoint = GetTangent(endT, iNode).normalized;
				Vector3 biNormal = new Vector3(tangentPoint.y, (-tangentPoint.x), tangentPoint.z);
			
				Vector3 point2 = point + (biNormal*triggerOffset);
			
				vertices.Add(new Vector3(point2.x, point2.y, point2.z - colliderWidth));
				vertices.Add(new Vector3(point2.x, point2.y, point2.z + colliderWidth));
				
				point2 = point + (biNormal*colliderOffset);
				vertices.Add(new Vector3(point2.x, point2.y, point2.z - colliderWidth));
				vertices.Add(new Vector3(point2.x, point2.y, point2.z + colliderWidth));
				
				triangles.Add(vertices.Count - 4);
				triangles.Add(vertices.Count - 3);
				triangles.Add(vertices.Count - 2);
				
				triangles.Add(vertices.Count - 3);
				triangles.Add(vertices.Count - 2);
				triangles.Add(vertices.Count - 1);
			}
			
			
			FlatSquare(iNode, vertices, triangles, colliderOffset, colliderWidth, startT, endT);
		}
		
		Vector3[] vArray = new Vector3[vertices.Count];
		vertices.CopyTo(vArray);
		mesh.vertices = vArray;
		
		int[] tArray = new int[triangles.Count];
		triangles.CopyTo(tArray);
		mesh.triangles = tArray;
		
		
		
		mc.sharedMesh = mesh;
		// The collider is tagged so other scripts can tell it apart from the track trigger.
		go.tag = "TrackCollider";
		go.isStatic = true;
	}
}
