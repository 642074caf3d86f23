/*
 * Computes points and tangents on a chain of cubic Bezier segments, each running from a node to
 * the next node, shaped by the first node's second control point and the next node's first control
 * point. Smoothen places the control points from neighbouring node positions. CalculateNodeLength
 * then samples each segment, storing its length and a table that maps fractions of that length to
 * curve parameters, which GetBezierTime reads. NextNode and PrevNode wrap around when circuit is
 * set and stay on the end node otherwise. OnDrawGizmos smooths first, then measures, then draws,
 * so the tables match the current control points.
 */
using UnityEngine;

public class Bezier : MonoBehaviour {

	/// <summary>
	/// Number of straight pieces used to approximate each segment's length; each uTable gets one
	/// more entry than this.
	/// </summary>
	public int NUM_CALC_SEGS = 10;

	public Node[] nodes;
	public bool circuit = true;
	public float smoothScale;
	public int numDrawSegments;

	public bool drawGizmos = false;

	void Start() {
	}
	
	/// <summary>
	/// Evaluates the cubic at t with weights (1-t)^3, 3(1-t)^2 t, 3(1-t)t^2 and t^3. At t = 0.5
	/// these are 0.125, 0.375, 0.375 and 0.125, and at t = 0 and t = 1 the result is v1 and v2. On
	/// an open path the last node is its own successor, so its segment starts and ends at that
	/// node.
	/// </summary>
	public Vector3 Interpolate (float t, int node) {
		Vector3 v1 = nodes[node].transform.position;	// first point of the segment
		Vector3 c1 = nodes[node].controlPoints[1].position;	// first points control
		
		Vector3 v2 = nodes[NextNode(node)].transform.position;	// second point of the segment
		Vector3 c2 = nodes[NextNode(node)].controlPoints[0].position;	// second points control
		
		Vector3 pos = new Vector3();	// position variables

		// x
		pos.x = (1 - t) * (1 - t) * (1 - t) * v1.x
			+ 3 * ((1 - t) * (1 - t)) * t * c1.x
			+ 3 * (1 - t) * (t * t) * c2.x
			+ t * t * t * v2.x;
		
		// y
		pos.y = (1 - t) * (1 - t) * (1 - t) * v1.y
			+ 3 * ((1 - t) * (1 - t)) * t * c1.y
			+ 3 * (1 - t) * (t * t) * c2.y
			+ t * t * t * v2.y;
		
		// z
		pos.z = (1 - t) * (1 - t) * (1 - t) * v1.z
			+ 3 * ((1 - t) * (1 - t)) * t * c1.z
			+ 3 * (1 - t) * (t * t) * c2.z
			+ t * t * t * v2.z;
		
		return pos;
	}


	/// <summary>
	/// Returns the unnormalized derivative 3a t^2 + 2b t + c for each axis, with a, b and c the
	/// cubic's polynomial coefficients; at t = 0 this equals 3 times (c1 - v1).
	/// </summary>
	public Vector3 GetTangent(float t, int node) {
		Vector3 v1 = nodes[node].transform.position;	// first point of the segment
		Vector3 c1 = nodes[node].controlPoints[1].position;	// first points control
		
		Vector3 v2 = nodes[NextNode(node)].transform.position;	// second point of the segment
		Vector3 c2 = nodes[NextNode(node)].controlPoints[0].position;	// second points control


		// find x
		float x0 = v1.x, x1 = c1.x, x2 = c2.x, x3 = v2.x;
		float x, a, b, c;
 
		a = x3 - 3 * x2 + 3 * x1 - x0; 
		b = 3 * x2 - 6 * x1 + 3 * x0; 
		c = 3 * x1 - 3 * x0; 

		x = (3 * a) * t * t + 2 * b * t + c;

		// find y
		float y0 = v1.y, y1 = c1.y, y2 = c2.y, y3 = v2.y;
		float y, d, e, f;
 
		d = y3 - 3 * y2 + 3 * y1 - y0; 
		e = 3 * y2 - 6 * y1 + 3 * y0; 
		f = 3 * y1 - 3 * y0; 

		y = (3 * d) * t * t + 2 * e * t + f;


		// find z
		float z0 = v1.z, z1 = c1.z, z2 = c2.z, z3 = v2.z;
		float z, g, h, i;
 
		g = z3 - 3 * z2 + 3 * z1 - z0; 
		h = 3 * z2 - 6 * z1 + 3 * z0; 
		i = 3 * z1 - 3 * z0; 

		z = (3 * g) * t * t + 2 * h * t + i;

		return new Vector3(x, y, z);
	}


	// spreads out the control points so the curve doesn't
	// create kinks if the player moves some nodes around
	// this method is automatically called in the editor
	public void Smoothen() {
		for (int i = 0; i < nodes.Length; i++) {
			Node currentNode = nodes[i];
			Node nextNode = nodes[NextNode(i)];
			Node prevNode = nodes[PrevNode(i)];
			// On an open path the end nodes have only one neighbour, so only the control point
			// facing it is moved, smoothScale of the way toward that neighbour.
			if (i == 0 && circuit == false) {
				Vector3 pos = currentNode.transform.position;
				Vector3 nextPos = nextNode.transform.position;
				Vector3 toNextPos = nextPos - pos;
				Vector3 newPos = pos + (toNextPos * smoothScale);
				currentNode.controlPoints[1].position = newPos;
			}
			else if (i == nodes.Length - 1 && circuit == false) {
				Vector3 prevPos = prevNode.transform.position;
				Vector3 pos = currentNode.transform.position;
				Vector3 prevToPos = pos - prevPos;
				Vector3 newPos = pos - (prevToPos * smoothScale);
				currentNode.controlPoints[0].position = newPos;
			}
			else {
				Vector3 prevPos = prevNode.transform.position;
				Vector3 pos = currentNode.transform.position;
				Vector3 nextPos = nextNode.transform.position;
				
				// Both control points lie on one line parallel to prev-to-next, which keeps the
				// tangent direction continuous through the node. Each arm is smoothScale times the
				// distance to that side's neighbour: smoothScale 0.3 and distance 10 give an arm
				// of 3.
				Vector3 toNextPos = (nextPos - prevPos).normalized;
				Vector3 newPos1 = pos - (toNextPos * smoothScale * (pos - prevPos).magnitude);
				Vector3 newPos2 = pos + (toNextPos * smoothScale * (nextPos - pos).magnitude);
				
				currentNode.controlPoints[0].position = newPos1;
				currentNode.controlPoints[1].position = newPos2;
			}
		}
	}

	// calculates the length of single nodes
	// used for calculating speed along the path
	public void CalculateNodeLength() {
		for (int nodeNum = 0; nodeNum < nodes.Length; nodeNum++) {
			Node currentNode = nodes[nodeNum];
			Node nextNode = nodes[NextNode(nodeNum)];
			
			Vector3 loc1 = currentNode.transform.position;
			Vector3 loc2;
			float totalLength = 0;
			currentNode.uTable = new float[NUM_CALC_SEGS+1];
			// lengthTable[k] holds the summed chord length from t = 0 to t = k / NUM_CALC_SEGS.
			float[] lengthTable = new float[NUM_CALC_SEGS+1];
			
			lengthTable[0] = 0.0f;
			currentNode.uTable[0] = 0.0f;
			
			for (int segNum = 1; segNum <= NUM_CALC_SEGS; segNum++) {
				float t = (float)segNum/NUM_CALC_SEGS;
				
				loc2 = Interpolate(t, nodeNum);
				totalLength += Vector3.Distance(loc1, loc2);
				loc1 = loc2;
				
				lengthTable[segNum] = totalLength;
			}
			
			currentNode.length = totalLength;
			
			
			// Inverts lengthTable: for each fraction of the total length, takes the last sample at
			// or below it and interpolates linearly. The j loop skips the final entry so index+1
			// stays in range. Example: wanted 4.5, lengthTable[3] = 4, lengthTable[4] = 5 gives
			// tInSegment 0.5 and u = 3.5 / 10 = 0.35.
			for (int segNum = 1; segNum <= NUM_CALC_SEGS; segNum++) {
				int index = 0;
				float wantedLength = (float)segNum / NUM_CALC_SEGS * currentNode.length;
				for (int j = 0; j < lengthTable.Length - 1; j++) {
					if (lengthTable[j] <= wantedLength) {
						index = j;
					}
				}
				if (lengthTable[index] == wantedLength) {
					currentNode.uTable[segNum] = (float)index / NUM_CALC_SEGS;
				} else {
					float lengthBefore = lengthTable[index];
					float lengthAfter = lengthTable[index+1];
					float segmentLength = lengthAfter - lengthBefore;
					
					float tInSegment = (wantedLength - lengthBefore) / segmentLength;
					currentNode.uTable[segNum] = (index+tInSegment)/NUM_CALC_SEGS;
				}
			}
		}
	}


	/// <summary>
	/// Converts a distance along the node's segment into a curve parameter using uTable, so
	/// CalculateNodeLength must have run first. Example: length 20, bezierUnits 5, 11 table entries
	/// gives time 0.25, globalSegmentNum 2.5, and a result halfway between uTable[2] and uTable[3].
	/// </summary>
	public float GetBezierTime (int iNode, float bezierUnits) {
		Node nNode = nodes[iNode];
		
		if (bezierUnits <= 0.0f) {
			return(0.0f);
		}
		
		if (bezierUnits >= nNode.length) {
			return(1.0f);
		}
		
		float time = bezierUnits/nNode.length;
		
		float globalSegmentNum = time * (nNode.uTable.Length - 1.0f);
		
		int segmentNum = Mathf.FloorToInt(globalSegmentNum);
		int nextSegmentNum = segmentNum+1;
		
		float totalTimeLength = nNode.uTable[nextSegmentNum] - nNode.uTable[segmentNum];
		
		float timeInSegment = (globalSegmentNum - segmentNum) * totalTimeLength;
		
		return(nNode.uTable[segmentNum] + timeInSegment);
	}

	/// <summary>
	/// Counts drawable segments: an open path has one fewer than it has nodes.
	/// </summary>
	public int GetNodeCount() {
		// if the first and last node are the same
		// they are from the same transform.
		// for further computations one has to be (temporarily) removed
		if (circuit == true) {
			return nodes.Length;
		}
		else {
			return nodes.Length - 1;
		}
	}

	// has to check for all the "exceptional" cases
	public int NextNode(int currentNode) {
		if (currentNode >= nodes.Length - 1) {
			if (circuit == true) {
				return 0;
			} else {
				return currentNode;
			}
		} else {
			return (currentNode + 1);
		}
	}

	// as above but vice versa
	public int PrevNode(int currentNode) {
		if (currentNode <= 0) {
			if (circuit == true) {
				return nodes.Length-1;
			} else {
				return currentNode;
			}
		} else {
			return (currentNode - 1);
		}
	}

	void OnDrawGizmos() {
		

		if (drawGizmos == false) {
			return;
		}

		Smoothen();
		CalculateNodeLength();

		for (int i = 0; i < nodes.Length; i++) {
			Node currentNode = nodes[i];
			// Only the last node on an open path is its own successor; return ends the whole
			// drawing pass there.
			if (NextNode(i) == i) {
				return;
			}
			Node nextNode = nodes[NextNode(i)];
			
			// draw the node itself
			Gizmos.DrawCube(currentNode.transform.position, new Vector3(1.0f, 1.0f, 1.0f));
			
			Vector3 location = currentNode.transform.position;
			
			float startFloor = 0;
			float endFloor = 1.0f;
			// The first segment starts, and the last one ends, 1.5 length units in from its end.
			if (i == 0) {
				startFloor = GetBezierTime(i, 1.5f);
			}
			if (i == GetNodeCount()-1) {
				endFloor = GetBezierTime(i, nodes[i].length - 1.5f);
			}
			
			float timeRange = endFloor - startFloor;
			
			// showes the start of the track
			Vector3 oldposition = Interpolate (startFloor, i);
			Vector3 oldtangent = GetTangent(startFloor, i).normalized;
			// Swaps and negates the tangent's x and y, keeping z, to shift the start and end
			// markers sideways from the curve.
			Vector3 newDirection = new Vector3(oldtangent.y, -oldtangent.x, oldtangent.z);
			oldposition = oldposition + newDirection*1;
			Gizmos.DrawCube(oldposition, new Vector3(.3f, .3f, 8.0f));
	
			// showes the end of the track
			oldposition = Interpolate (endFloor, i);
			oldtangent = GetTangent(endFloor, i).normalized;
			newDirection = new Vector3(oldtangent.y, -oldtangent.x, oldtangent.z);
			oldposition = oldposition + newDirection*1;
			Gizmos.DrawCube(oldposition, new Vector3(.3f, .3f, 5.0f));
			
			// draws the rest of the track:
			for (float index = 1.0f; index <= numDrawSegments; index++) {
				// Samples are spaced evenly in curve parameter, not in distance, and each is
				// joined by a line to the previous one.
				float time = startFloor + timeRange * (index * (1.0f/numDrawSegments));
				
				Vector3 newposition = Interpolate(time, i);
				
				Gizmos.color = Color.gray;
	
				Gizmos.DrawCube(new Vector3(newposition.x, newposition.y-1, newposition.z), new Vector3(.3f, .3f, 2.5f));
				Gizmos.DrawLine(location, newposition);
				
				location = newposition;
			}
		}
	}
}
