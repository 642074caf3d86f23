using UnityEngine;

public class EnableObjectTrigger : MonoBehaviour {

	public GameObject targetObject;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerEnter(Collider trigger){
		if (trigger.gameObject.GetComponent<CoasterCar>() != null){
			targetObject.SetActive(true);
			// The trigger fires once, then removes itself so a second entry cannot act again.
			Destroy(gameObject);
		}
	}
}
