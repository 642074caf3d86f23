/*
 * Per-node curve data: two control transforms, arc-length table and length.
 */
using UnityEngine;

public class Node : MonoBehaviour {

	public Transform[] controlPoints = new Transform[2];
	public float[] uTable;
	public float length;
}
