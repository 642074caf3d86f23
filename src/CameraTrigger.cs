/*
 * When a collider carrying a CoasterCar component enters this trigger, hands that car the
 * configured camera offset and move time.
 */
using UnityEngine;

public class CameraTrigger : MonoBehaviour {

	public float totalMoveTime = 0;

	// triggered when position is supposed to be changed
	public Vector3 newCameraOffset = new Vector3(7.0f, 0.0f, -20.0f);
	
	void Start ()
	{
	
	}
	

	void Update ()
	{
	
	}

	
	void OnTriggerEnter (Collider trigger)
	{
		if(trigger.gameObject.GetComponent<CoasterCar>()!=null)
		{
			trigger.gameObject.GetComponent<CoasterCar>().CameraOffsetCorrection(newCameraOffset, totalMoveTime);
		}
	}
}
