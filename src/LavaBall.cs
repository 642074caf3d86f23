using UnityEngine;

public class LavaBall : MonoBehaviour {

	//jumps up and down like a ball
	public GameObject lavaSplash;
	public float gravity;
	public float startSpeed;
	public float timeBetweenJumps;

	private float speed;
	private Vector3 startPosition;
	private bool jumping;
	public float timeSinceLastJump;
	

	// Use this for initialization
	void  Start ()
	{
		// Cycle: rise from startPosition, splash and hide on falling back below it, wait
		// timeBetweenJumps, jump again.
		renderer.enabled = false;	//hide the lava ball
		startPosition = transform.position;
		Jump ();
	}
	
	// Update is called once per frame
	void  Update ()
	{
		float deltaTime = Time.deltaTime;
		
		if (jumping == true) {
			
			speed = speed + gravity * deltaTime;
			float newYPos = transform.position.y + speed * deltaTime;

			// The ball never drops below its start height; on the frame it would, it splashes
			// instead.
			if (newYPos >= startPosition.y) {	//still above the starting height
				transform.position = new Vector3(transform.position.x, newYPos, transform.position.z);
			} else {
				Splash();	//back at the bounds
			}
		} else { //not jumping - wait till it has to jump again
			timeSinceLastJump += deltaTime;
			if (timeSinceLastJump >= timeBetweenJumps) {
				Jump();
			}
		}
	}
	
	void Splash ()
	{
		Instantiate(lavaSplash, startPosition, Quaternion.identity);
		renderer.enabled = false;
		// Collider off while hidden, so the waiting ball cannot hit anything.
		collider.enabled = false;
		speed = 0;
		jumping = false;
		timeSinceLastJump = 0;
	}
	
	void Jump ()
	{	
		Instantiate(lavaSplash, startPosition, Quaternion.identity);
		renderer.enabled = true;
		collider.enabled = true;
		// Reset to the start height, since the last frame stopped slightly above it.
		transform.position = new Vector3(transform.position.x, startPosition.y, transform.position.z);
		speed = startSpeed;
		jumping = true;
	}
}
