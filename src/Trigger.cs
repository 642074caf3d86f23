/*
 * When a coaster car enters, every child of this object is activated along with all its
 * descendants.
 */
using UnityEngine;

public class Trigger : MonoBehaviour {
	
	// Use this for initialization
	void Awake () {
	
	}
	
	void OnTriggerEnter(Collider trigger) {
		if (trigger.gameObject.GetComponent<CoasterCar>() != null) {
			for (int i=0; i < transform.GetChildCount(); i++) {
				if (transform.GetChild(i) != null)
					transform.GetChild(i).gameObject.SetActiveRecursively(true);
			}
		}
	}
}
