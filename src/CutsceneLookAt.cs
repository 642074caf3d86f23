using UnityEngine;
// script that looks consistently at any game space object. To be attached to a camera or another game object
public class CutsceneLookAt : MonoBehaviour {

	public GameObject target;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void LateUpdate () {
		// Runs in LateUpdate so it aims at the target after the target has moved this frame.
		transform.LookAt(target.transform.position);
	}
}
