/*
 * Lava trigger. When a coaster car enters, it calls the car's Hit with two fixed vectors and
 * false, then spawns lavaSplash at the car.
 */
using UnityEngine;

public class LavaTrigger : MonoBehaviour {
	
	
	// Use this for initialization
	void  Start () {
	
	}
	
	// Update is called once per frame
	void  Update () {
	
	}
	
	public GameObject lavaSplash;
	void OnTriggerEnter ( Collider trigger  ) {
		if (trigger.gameObject.GetComponent <CoasterCar>() != null) {
			CoasterCar coasterCar = trigger.gameObject.GetComponent<CoasterCar>();

			coasterCar.Hit (new Vector3(0, -5, 0), new Vector3(5, 3, 8), false);
			
			Instantiate(lavaSplash,coasterCar.transform.position, Quaternion.identity);
		}
	}
}
