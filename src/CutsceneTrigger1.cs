using UnityEngine;

public class CutsceneTrigger1 : MonoBehaviour {
	
	public Camera oldCamera;
	public Camera newCamera;
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Switching twice is harmless; the old camera just stays off and the new one on.
	/// </summary>
	void OnTriggerEnter (Collider trigger) {
		if (trigger.gameObject.GetComponent<CoasterCar>() != null){
				oldCamera.gameObject.SetActive(false);
				newCamera.gameObject.SetActive(true);
			}
	}
	
	/// <summary>
	/// Same switch as the trigger, for callers that are not a collider event.
	/// </summary>
	void ChangeCamera (){
				oldCamera.gameObject.SetActive(false);
				newCamera.gameObject.SetActive(true);
	}
}
