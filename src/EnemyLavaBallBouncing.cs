using UnityEngine;

public class EnemyLavaBallBouncing : MonoBehaviour {

	public EnemyCar enemyCar;
	public float gravity;
	public float jumpSpeed;
	
	private float speed;
	private float rotateSpeed = 40;
	
	// Use this for initialization
	void  Start ()
	{
		Jump();
	}
	
	// Update is called once per frame
	void  Update ()
	{
		float deltaTime = Time.deltaTime;
		
		// With a negative gravity, speed runs down from jumpSpeed through zero and the ball falls
		// back toward the track.
		speed = speed + gravity * deltaTime;
		float newYPos = transform.position.y + speed * deltaTime;
		
		transform.position = new Vector3(transform.position.x, newYPos, transform.position.z);
		transform.Rotate(0, 0, -Time.deltaTime * rotateSpeed);
	}
	
	void Jump ()
	{
		speed = jumpSpeed;
	}
	
	void OnTriggerEnter (Collider trigger) {
		// Any track piece resets speed to jumpSpeed, so every bounce reaches the same height
		// whatever the fall speed.
		if (trigger.gameObject.GetComponent<CoasterTrack>() != null) {			//hit the track node - bounce up
			Jump();
		} else if (trigger.gameObject.GetComponent<LavaTrigger>() != null) {	//hit the lava - do nothing
			Debug.Log("lavatrigger");
		}
		Debug.Log(trigger.name);
	}
}
