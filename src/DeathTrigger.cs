/*
 * Puts a coaster car or enemy car that enters this trigger into its dying action; only the coaster
 * car gets a half-second death wait time.
 */
using UnityEngine;

public class DeathTrigger : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerEnter(Collider trigger){
		// The coaster car is checked first, so an object with both components is handled only as a
		// coaster car.
		if (trigger.gameObject.GetComponent<CoasterCar>() != null){
			CoasterCar car = trigger.gameObject.GetComponent<CoasterCar>();
			car.currentAction = action.dying;
			car.deathWaitTime = .5f;
		}else if (trigger.gameObject.GetComponent<EnemyCar>() != null){
			EnemyCar car = trigger.gameObject.GetComponent<EnemyCar>();
			car.currentAction = EnemyCar.action.dying;
		}
	}
}
