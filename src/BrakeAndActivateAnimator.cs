using UnityEngine;

public class BrakeAndActivateAnimator : MonoBehaviour {
		
	public CoasterCar player;
	public Animator1 animator;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Only colliders carrying a CoasterCar count; the braked car is the assigned player, not the
	/// one that entered.
	/// </summary>
	void OnTriggerEnter (Collider trigger) {
		if (trigger.gameObject.GetComponent<CoasterCar>() != null){
			player.Brake();
			animator.enabled = true;
		}
	}
}
