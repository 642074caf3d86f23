using UnityEngine;
using System.Collections.Generic;

public class MapTrack : Bezier {
	
	public Material trackMaterial;
	public Transform Sleeper;


	public float distBetweenSleepers = 5.0f;
	private float trackEndsOffset = 0;
	private float sleeperOffset = 0.075f;
	private float railWidth = 0.03f;
	private float railHeight = 0.15f;

	
		
	// Use this for initialization
	void Start () {
		// Order matters: smoothing changes the curve, lengths depend on it, and mesh and sleepers
		// need both.
		Smoothen();
		CalculateNodeLength();
		CreateMesh();
		CreateSleepers();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void CreateMesh () {
		// Each node object gets its own mesh for its segment, so nodes can be shown or hidden one
		// by one.
		for (int iNode = 0; iNode < GetNodeCount(); iNode++) {
			GameObject nodeObject = nodes[iNode].gameObject;
			nodeObject.AddComponent<MeshFilter>();
			nodeObject.AddComponent<MeshRenderer>();
			
			Mesh trackMesh = nodeObject.GetComponent<MeshFilter>().mesh;
			
			MeshRenderer render = nodeObject.GetComponent<MeshRenderer>();
			
			List<Vector3> vertices = new List<Vector3>();
			List<int> triangles = new List<int>();
			
			float startSquareOffset = 0.0f;
			float endSquareOffset = 1.0f;
			
			SquarePipeAlongBezier(iNode, vertices, triangles, 0.0f, 0.0f, railHeight, railWidth, startSquareOffset, endSquareOffset);
							
			// Copy vertices and triangles into a new Mesh.
			Vector3[] verticesAsArray = new Vector3[vertices.Count];
			vertices.CopyTo(verticesAsArray);
			trackMesh.vertices = verticesAsArray;
			
			// UVs alternate (0,1) and (1,0) in pairs; i++ inside the loop steps two at a time.
			Vector2[] uvs = new Vector2[trackMesh.vertices.Length];
			for (int i = 0; i < uvs.Length; i++) {
				uvs[i++] = new Vector2(0.0f, 1.0f);
				uvs[i] = new Vector2(1.0f, 0.0f);
			}
			trackMesh.uv = uvs;
			
			int[] trianglesAsArray = new int[triangles.Count];
			triangles.CopyTo(trianglesAsArray);
			trackMesh.triangles = trianglesAsArray;
			
			render.material = trackMaterial;

		}
	}
	
	void SquarePipeAlongBezier(int iNode, List<Vector3> vertices, List<int> triangles, float pointPerp,
	float offsetZ, float squareHeight, float squareWidth, float startT, float endT) 
	{
				
		for (int j = 0; j <= numDrawSegments; j++) {

			float timeRange = (endT - startT);
			// With numDrawSegments 10 and range 0..1, t runs 0, 0.1 … 1, giving 11 cross-sections.
			float t = startT +  timeRange * (j * (1.0f/(numDrawSegments)));

			// this interpolated point is the center of the cross-section
			Vector3 interpPoint = Interpolate(t, iNode);
			// Vertices are made local to the node because the mesh sits on the node's object.
			interpPoint -= nodes[iNode].transform.position;
			
			Vector3 tangent = GetTangent(t, iNode).normalized;
			// the vector going from the center of cross to rail point
			Vector3 pipePerp = new Vector3(tangent.y, -tangent.x, tangent.z);
			
			interpPoint += pipePerp * pointPerp;
			interpPoint = new Vector3(interpPoint.x, interpPoint.y, interpPoint.z+offsetZ);
			
			// Add the vertices for a rectangle in cross-section
			vertices.Add(new Vector3(interpPoint.x, interpPoint.y, interpPoint.z-squareWidth));
			vertices.Add(new Vector3(interpPoint.x, interpPoint.y, interpPoint.z+squareWidth));
			vertices.Add(new Vector3(interpPoint.x, interpPoint.y, interpPoint.z+squareWidth) + pipePerp * squareHeight);
			vertices.Add(new Vector3(interpPoint.x, interpPoint.y, interpPoint.z-squareWidth) + pipePerp * squareHeight);
			
			// After the first sample along the bezier, add triangles that will connect a bend of pipe,
			// by referencing the vertices that were just added
			if (j > 0) {
				// Cross-sections have four vertices, so the previous one starts 8 back: 0..3 old,
				// 4..7 new.
				int last = vertices.Count - 8;
				triangles.Add(last + 0);
				triangles.Add(last + 1);
				triangles.Add(last + 4);
				triangles.Add(last + 1);
				triangles.Add(last + 5);
				triangles.Add(last + 4);
				
				
				triangles.Add(last + 2);
				triangles.Add(last + 3);
				triangles.Add(last + 6);
				triangles.Add(last + 3);
				triangles.Add(last + 7);
				triangles.Add(last + 6);
				
			
				// Side faces join corners 0–3 and 1–2, closing the box with the two faces above.
				triangles.Add(last + 0);
				triangles.Add(last + 4);
				triangles.Add(last + 3);
				triangles.Add(last + 3);
				triangles.Add(last + 4);
				triangles.Add(last + 7);
				
			
				triangles.Add(last + 1);
				triangles.Add(last + 2);
				triangles.Add(last + 5);
				triangles.Add(last + 2);
				triangles.Add(last + 6);
				triangles.Add(last + 5);

			}
		}
	}
	
	void CreateSleepers() {
		if (distBetweenSleepers <= 0) { return; }
		// The first sleeper sits 1 unit into the track.
		float distPoint = 1.0f + trackEndsOffset;
		
		for (int i = 0; i < GetNodeCount(); i++) {
				
			Node currentNode = nodes[i];
			float nodeLength = currentNode.length;
			
			// The last node stops 1 unit early so no sleeper sits at the very end.
			if (i == GetNodeCount()-1){
				nodeLength = currentNode.length - trackEndsOffset-1f;
			}
			while (distPoint < nodeLength) {
				
				// i is node index
				// distPoint is the distance along this node, so we know how far along the curve we are
				
				float t = GetBezierTime(i, distPoint);

				
				Vector3 pos = Interpolate(t, i);
				Vector3 tangent = GetTangent(t, i).normalized;
				// rotate the tangent 90 degrees
				Vector3 normal = new Vector3(tangent.y, -tangent.x, tangent.z);
				
				Quaternion rot = Quaternion.Euler(0, 0, Mathf.Rad2Deg*Mathf.Atan2(tangent.y, tangent.x));
				// Sleepers are nudged along the normal by sleeperOffset so they sit under the
				// rail.
				Transform sleeper = (Transform) Instantiate(Sleeper, pos + normal * sleeperOffset * 1, rot);
				
				sleeper.parent = transform;
				
				distPoint = distPoint + distBetweenSleepers;
			}		
			
			// Carries the overshoot into the next node so spacing stays even across joins.
			distPoint = distPoint - nodes[i].length;
		}

	}
}
