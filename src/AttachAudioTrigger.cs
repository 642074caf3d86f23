using UnityEngine;

public class AttachAudioTrigger : MonoBehaviour {
	
	public GameObject audioClipObject;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
		
	void OnTriggerEnter (Collider trigger){
		if (trigger.gameObject.GetComponent<CoasterCar>() != null){
			CoasterCar car = trigger.gameObject.GetComponent<CoasterCar>();
			// A new copy of the prefab is spawned on every entry, so a car passing twice carries
			// two sounds.
			GameObject obj = Instantiate(audioClipObject, transform.position, Quaternion.identity) as GameObject;
			// Parenting to the car makes the sound travel with it instead of staying at the
			// trigger.
			obj.transform.parent = car.transform;
		}
	}
}
