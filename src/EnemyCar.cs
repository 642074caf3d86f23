using UnityEngine;

/// <summary>
/// An enemy cart: on a track it moves by arc length (bezierUnits); off a track it is driven by
/// physics until it lands on a track trigger.
/// </summary>
public class EnemyCar : MonoBehaviour {

	public CoasterTrack track;
	
	public int currentNode;
	public float bezierTime;
	public float bezierUnits;
	
	/// <summary>
	/// A negative speed moves toward lower bezierUnits, so the cart starts driving backwards along
	/// the nodes.
	/// </summary>
	public float speed = -10;
	
	public float gravity = -50;
	private float jumpTime;
	private float maxJumpTime = .3f;
	public int distanceToDestroy = 75;
	public float carOffset;
	public float initialJumpForce = 60;
	
	public enum action : int {
		onTrack = 0,
		jumping = 1,
		falling = 2,
		dying = 3,
		landing = 4,
	}
	public action currentAction;
	
	public enum behaviour : int {
		fall = 0,
		jump = 1,
		reverse = 2,
	}
	
	public behaviour endTrackBehaviour;
	
	private float deathWaitTime = 3;
	
	public bool roller;
	
	public GameObject cartLandAudio;
	public GameObject cartJumpAudio;
	
	private GameObject playerCar;
	
	private float timeSinceDeath;
	
	public GameObject hitEffect;

	// Use this for initialization
	void Awake(){
	}
	
	void Start () {
		playerCar = GameObject.FindWithTag("Player");
		if (playerCar == null){
			Debug.LogWarning("Could not find the player from the enemycar. Check the tag is set properly");
		}
		
		collider.enabled = true; //could probably turn this off every so often
		// onTrack without a track falls back to falling; onTrack with a track uses a kinematic
		// trigger so it follows the spline instead of physics.
		switch (currentAction) {
			case action.onTrack:
				if (track == null){
					currentAction = action.falling;
					Debug.Log("This enemyCar is set to onTrack but has no track set");
				}else{
					rigidbody.isKinematic = true;
					collider.isTrigger = true;
				}
				break;
			case action.jumping:
				break;
			case action.falling:
				rigidbody.isKinematic = false;
				break;
			case action.dying:
				break;
			case action.landing:
				break;
		};
		audio.Play();
	}
	
	void OnTriggerEnter(Collider trigger){
		if (trigger.gameObject.GetComponent<CoasterCar>() != null){
			HitPlayer(trigger.gameObject.GetComponent<CoasterCar>());
 		}else if (trigger.gameObject.GetComponent<CoasterTrack>() != null){
			CheckTrackCollision(trigger.gameObject.GetComponent<CoasterTrack>());
		}else if (trigger.gameObject.GetComponent<EnemyCar>() != null){
			// Two enemy carts touching reverse direction.
			speed = -speed;
		}
	}
	
	void OnCollisionEnter(Collision collision){
		Collider trigger = collision.collider;
		if (trigger.gameObject.GetComponent<CoasterCar>() != null){
			HitPlayer(trigger.gameObject.GetComponent<CoasterCar>());
		}
	}
	
	// Update is called once per frame
	void Update () {
		//If the enemy is somehow outside of the level
		if (playerCar.transform.position.x - transform.position.x > distanceToDestroy){
			Destroy(gameObject);
		}
		
		switch (currentAction) {
			case action.onTrack:
				UpdateOnTrack();
				break;
			case action.jumping:
				UpdateJumping();
				break;
			case action.falling:
				UpdateFalling();
				break;
			case action.dying:
				UpdateDying();
				break;
			case action.landing:
				break;
		};
	}
	
	void UpdateOnTrack(){
		float dt = Time.deltaTime;
		
		float ds = speed * dt;
		bezierUnits += ds;
		
		//Check if we've left the track
		while (bezierUnits >= track.nodes[currentNode].length){
			bezierUnits -= track.nodes[currentNode].length;
			currentNode = track.NextNode(currentNode);
			if (track.NextNode(currentNode) == currentNode){
				EndOfTrack();
				return;
			}
		}
		// Going backwards borrows length from the previous node; a node whose PrevNode is itself
		// marks the start of the track.
		while (bezierUnits < 0){
			if (track.PrevNode(currentNode) == currentNode){
				EndOfTrack();
				return;
			}
			currentNode = track.PrevNode(currentNode);
			bezierUnits += track.nodes[currentNode].length;
		}
		
		bezierTime = track.GetBezierTime(currentNode, bezierUnits);
		Vector3 point = track.Interpolate(bezierTime, currentNode);
		// Get the tangent at this point, rotate it and normalise
		Vector3 tangentPoint = track.GetTangent(bezierTime, currentNode).normalized;
		// carOffset shifts the cart along the tangent, not the normal.
		transform.position = point + (tangentPoint * carOffset);
		
		if (!roller){
			transform.eulerAngles = new Vector3(0, 0, Mathf.Rad2Deg * Mathf.Atan2(tangentPoint.y, tangentPoint.x));		
		}
	}
	
 	void UpdateJumping(){
		if (jumpTime >= maxJumpTime){
			currentAction = action.falling;
			UpdateFalling();
			return;
		}
		
		// Vertical velocity is clamped so it never goes below gravity, which acts as terminal fall
		// speed.
		if (rigidbody.velocity.y + gravity * Time.deltaTime < gravity){
			rigidbody.velocity = new Vector3(rigidbody.velocity.x, gravity, 0);
		}else{
			rigidbody.velocity = new Vector3(rigidbody.velocity.x, rigidbody.velocity.y + gravity * Time.deltaTime, 0);
		}
	}
	
	void UpdateFalling(){
		if (rigidbody.velocity.y + gravity * Time.deltaTime < gravity){
			rigidbody.velocity = new Vector3(rigidbody.velocity.x, gravity, 0);
		}else{
			rigidbody.velocity = new Vector3(rigidbody.velocity.x, rigidbody.velocity.y + gravity * Time.deltaTime, 0);
		}
	}
	
	void UpdateDying(){
		timeSinceDeath += Time.deltaTime;
		
		if (timeSinceDeath > deathWaitTime){
			Destroy(gameObject);
		}
	}
	
	public void CheckTrackCollision(CoasterTrack newTrack){
		if (currentAction == action.onTrack){
			return;
		}
		
		if (cartLandAudio != null){
			GameObject emitter = Instantiate(cartLandAudio, transform.position, Quaternion.identity) as GameObject;
			Destroy(emitter.gameObject, emitter.audio.clip.length);
		}
		audio.Play();
		
		// If no node passes the proximity test, these defaults are used: node 0, sample 50.
		int beginIndex = 0;
		int pointIndex = 50;
		float totalDiff = 100;
		
		//Iterate over each of the nodes to find the one that is closest to us
		for (int i = 0; i < newTrack.GetNodeCount(); i++) {
			//Get the point in the middle of the bezier, use it to find how far we are away from the node.
			//Just to see if we are close enough that we can skip the other steps
			if (Vector3.Distance(transform.position, newTrack.Interpolate(newTrack.nodes[i].uTable[newTrack.NUM_CALC_SEGS/2], i)) < newTrack.nodes[i].length){
		    	//Each node has tValues sorted into a table, to make finding the correct one easier
				for (int j = 0; j < newTrack.nodes[i].uTable.Length; j++) {
					//Get the point
					float t = newTrack.nodes[i].uTable[j];
					float diff = Vector3.Distance(transform.position, newTrack.Interpolate(t, i));
					//Check if this is the tValue with the closest point, if so save it
					//This search is a bit inaccurate, but increasing it would ber a drastic cost to performance, and not have a large effect on the gameplay
					if (diff < totalDiff){
						beginIndex = i;
						pointIndex = j;
						totalDiff = diff;
					}
				}
			}
		}
		
		// Once we've found the node index and the point index, we can plan our next move
		
		//Get the point in the bezier
		bezierUnits = newTrack.nodes[beginIndex].length * ((float)pointIndex/newTrack.NUM_CALC_SEGS);
		bezierTime = newTrack.nodes[beginIndex].uTable[pointIndex];
		//Get the number of that node
		track = newTrack;
		currentNode = beginIndex;
	
		currentAction = action.onTrack;
		currentNode = beginIndex;
		
		//Change physics so that it doesn't fall through the bezier curve
		rigidbody.isKinematic = true;
		collider.isTrigger = true;
	}
	
	void ExitTrack(){
		audio.Pause();
		track = null;
		
		// The slope, the z rotation that the track sets, is turned into an angle whose sine splits
		// speed into the horizontal launch component; a roller's z is its spin, so it leaves flat.
		float angle = roller ? 0 : transform.eulerAngles.z;
		if (angle > 180){
			angle -= 270;
		}else{
			angle -= 90;
			angle *= -1;	
		}
		speed = speed * Mathf.Sin(angle * Mathf.Deg2Rad);
		
		// The angle is re-derived into the signed range -180 to 180 to give the vertical
		// component.
		angle = roller ? 0 : transform.eulerAngles.z;
		if (angle > 180){
			angle -= 360;
		}
		
		float yForce = speed * Mathf.Sin(angle * Mathf.Deg2Rad);
		
		//Change the physics to start falling
		rigidbody.isKinematic = false;
		rigidbody.velocity = new Vector3(speed, yForce, 0);
		
		currentAction = action.falling;
	}
	
	public void Jump(){
		// Jumping only applies while on a track.
		if (track == null){
			return;
		}
		if (cartJumpAudio != null){
			GameObject emitter = Instantiate(cartJumpAudio, transform.position, Quaternion.identity) as GameObject;
			Destroy(emitter.gameObject, emitter.audio.clip.length);
		}
		audio.Pause();
		track = null;
		
		rigidbody.isKinematic = false;
		
		//Move upwards slightly to ensure that the rigidbody can escape the track
		transform.position = transform.position + transform.up * 0.5f;
		rigidbody.velocity = new Vector3(speed, initialJumpForce, 0);
		
		jumpTime = 0;
		currentAction = action.falling;
	}
	
	private void EndOfTrack(){
		switch (endTrackBehaviour) {
			case behaviour.fall:
				ExitTrack();
				break;
			case behaviour.jump:
				Jump();
				break;
			case behaviour.reverse:
				// The reverse behaviour flips the speed and leaves bezierUnits at its current
				// value.
				speed = -speed;
				break;
		}
	}
	
	private void HitPlayer(CoasterCar coasterCar){
		float xSpeed;
		float zRotation;
		
		// When the enemy is left of or below the player, the player is knocked in its own
		// direction of travel and spun negatively; otherwise both are reversed. The spin grows
		// with the square of the player's speed plus 80.
		if (transform.position.x < coasterCar.transform.position.x ||
			transform.position.y < coasterCar.transform.position.y){
			zRotation = -coasterCar.speed * coasterCar.speed - 80;
			xSpeed = coasterCar.speed * 0.5f;
			Debug.Log("above or to right");
		}else{
			zRotation = coasterCar.speed * coasterCar.speed + 80;
			xSpeed = -coasterCar.speed * 0.5f;
		}
		
		Debug.Log("xSpeed" + xSpeed + "zRotation" + zRotation);
		coasterCar.Hit(new Vector3(xSpeed, 16, -2), new Vector3(0, 3, zRotation));
		
		if (hitEffect != null){
			Instantiate(hitEffect, Vector3.Lerp(transform.position, coasterCar.transform.position, .5f) , hitEffect.transform.rotation);
		}
	}
}
