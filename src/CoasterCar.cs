/*
 * Moves the player's coaster car side-on in the XY plane. Update reads input, with screen-half
 * touches on Android and Return/Space in the Windows editor. On track, UpdateOnTrack advances the
 * car by arc length across the track's nodes. Jumping, running off the end of the track or being
 * hit hands motion to the rigidbody, and FixedUpdate then integrates the jumping and falling
 * phases. A trigger contact with a CoasterTrack lets CheckTrackCollision snap the car back on.
 * currentAction is the shared state that decides which update path runs, and camera targets are
 * rebuilt from camOffset on each step.
 */
using UnityEngine;
using System;

// The player car's state.
public enum action { onTrack, jumping, falling, dying, auto }

[Serializable]
public class CoasterCar : MonoBehaviour {

	public CoasterTrack track;
	public int currentNode;
	/// <summary>
	/// Curve parameter on the current node; UpdateOnTrack and CheckTrackCollision derive it from
	/// bezierUnits through GetBezierTime.
	/// </summary>
	public float bezierTime;
	/// <summary>
	/// Distance travelled along the current node; UpdateOnTrack keeps it in the range from 0 up to
	/// that node's length by rolling into neighbouring nodes.
	/// </summary>
	public float bezierUnits;
	public float speed;
	float speedRange;
	/// <summary>
	/// Distance the car sits ahead of the curve point, measured along the normalized tangent.
	/// </summary>
	public float carOffset;
	public bool braking;
	/// <summary>
	/// Cleared on landing so the car eases toward the slope angle; once it has caught up, the angle
	/// is set straight from the tangent every frame.
	/// </summary>
	bool flatOnTrack;
	/// <summary>
	/// When set, Update skips player input and UpdateCamera returns at once; landing and
	/// CameraOffsetCorrection still move the camera.
	/// </summary>
	public bool autoControl;
	
	public action currentAction;
	public bool paused;
	/// <summary>
	/// Negative, so climbing (positive z angle) lowers speed and descending raises it.
	/// </summary>
	float trackGravity = -30;
	public float minTrackSpeed = 16;
	public float maxTrackSpeed = 22;
	float brakeForce = -40;
	public float trackFriction = -1;
	
	/// <summary>
	/// Written into Physics.gravity in Start, and also applied by hand in UpdateJumping and
	/// UpdateFalling.
	/// </summary>
	float gravity = -55f;
	
	/// <summary>
	/// Degrees per second used when easing the car toward the track angle after landing.
	/// </summary>
	float rotateSpeed = 540f;
	
	CameraControl cameraControl;
	Vector3 cameraSpeed = new Vector3(5f, 5f, 5f);
	float cameraTotalTime = 5f;
	public Vector3 cameraCatchup = new Vector3(0,0,0);
	float cameraZ = -20;
	public Vector3 camOffset = new Vector3(5f, 1.5f, -15);
	public float cameraTime;
	float lookDownOffsetY = -1.5f;
	float camLeadTargetY;
	
	public float deathWaitTime = 1.5f;
	float timeSinceDeath;
	
	Quaternion cameraFromRotation;
	Quaternion cameraToRotation;
	
	public StartLevel startLevel;
	
	public bool Generating = false;
	
	float initialJumpForce = 22f;
	float xJumpForce = 15;
	/// <summary>
	/// Seconds the jump input can be held and still keep the car in the jumping phase.
	/// </summary>
	float maxJumpKeyTime = 0.3f;
	float jumpKeyTime;
	float jumpIncrement;
	
	
	float rotateTime;
	
	public AudioClip cartLand;
	public AudioClip cartJump;
	public AudioClip cartHit;
	public AudioClip cartBraking;
	public AudioClip cartMove;
	
	public GameObject cartJumpAudio;
	public GameObject[] cartLandAudio;
	public GameObject[] jumpGaspBoyAudio;
	public GameObject[] jumpGaspGirlAudio;
	public GameObject cartBrakeAudio;
	public GameObject cartHitAudio;
	public GameObject cartHit2Audio;
	
	public Transform[] savePoints;
	
	public CoasterTrack loadPointTrack;
	public int loadPointNode;
	
	public CharacterController girl;
	public CharacterController boy;
	
	public GameObject sparks;
	public ParticleSystem smoke;
	
	/// <summary>
	/// Touches that begin within 0.1 seconds after this time do not trigger a jump.
	/// </summary>
	public float lastUnpauseTime;
	
	void Awake () {
	}
	
	// Use this for initialization
	void Start ()  {
		Debug.Log("start");
		cameraControl = GameObject.FindWithTag("MainCamera").GetComponent<CameraControl>();

		// Generated levels skip the StartLevel lookup.
		if (!Generating)
		{
			startLevel = (StartLevel)GameObject.FindWithTag("StartLevel").GetComponent(typeof(StartLevel));

			if (startLevel == null)
			{
				Debug.LogError("StartLevel is not set! set this on the coastercar in the inspector");
			}
		}

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// Sets the global physics gravity for every rigidbody in the scene.
		Physics.gravity = new Vector3(0,gravity,0);
		audio.clip = cartMove;
		

		speedRange = maxTrackSpeed - minTrackSpeed;
	}
	
	public void SetStartPosition(CoasterTrack loadPointTrack, int loadPointNode = 0)
	{
		if ( loadPointTrack != null)
		{
			track = loadPointTrack;
			currentNode = loadPointNode;
			currentAction = action.onTrack;
			autoControl = true;
			// Keeps the current bezierTime, so the car is placed at whatever parameter was last
			// stored, applied to the new node.
			transform.position = track.Interpolate(bezierTime, currentNode);
		}
		else
		{
			Debug.LogError("Not all save point information has been entered for this player");
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (paused) return;
		
		switch (currentAction)
		{
			case action.onTrack:
			{
				if (!autoControl)
				{
					switch (Application.platform)
					{
						case RuntimePlatform.Android:
						{
							// The right half of the screen jumps when a touch begins; a touch on
							// the left half brakes while held and releases the brake when it ends.
							for (int i = 0; i < Input.touchCount; i++)
							{
								if (Input.GetTouch(i).position.x > Screen.width/2)
								{
									if (Input.GetTouch(i).phase == TouchPhase.Began)
									{
										//avoid jump on pause bug
										if (lastUnpauseTime + 0.1f < Time.timeSinceLevelLoad)
										{
											Jump(1);
										}
										// Leaving Update here skips UpdateOnTrack, which would
										// read the track after Jump has nulled it. It also returns
										// when the jump is suppressed, so the car does not move
										// this frame.
										return;
									}
								}
								else
								{
									if (Input.GetTouch(i).phase == TouchPhase.Ended)
									{
										UnBrake();
									}
									else if (Input.GetTouch(i).phase != TouchPhase.Canceled)
									{
										Brake();
									}
								}
							}
							break;
						}
						case RuntimePlatform.WindowsEditor:
						{
							//controls for testing in the editor
							if (Input.GetKeyDown(KeyCode.Return))
							{
								Jump(1);
								// Same early return as on Android, because Jump sets track to
								// null.
								return;
							}
							
							if (Input.GetKey (KeyCode.Space))
							{
								Brake();
							}
							else
							{
								UnBrake ();
							}
							break;
						}
					}
				}
				// UpdateOnTrack may call ExitTrack, which switches to falling and nulls the track
				// before UpdateCamera runs.
				UpdateOnTrack();
				UpdateCamera();
				break;
			}
			case action.jumping:
			{
				break;
			}
			case action.falling:
			{
				break;
			}
			case action.dying:
			{
				UpdateDying();
				break;
			}
			case action.auto:
			{
				// Auto mode moves along the track with no input and no camera work.
				UpdateOnTrack();
				break;
			}
		}
	}
	
	void UpdateCamera()
	{
		if (autoControl) return;
		
		switch (currentAction)
		{
			case action.onTrack:
			{
				cameraControl.CameraCorrection(GetTargetCamOnTrack());
				break;
			}
			case action.jumping:
			{
				cameraControl.CameraCorrection(GetTargetCamInAir());
				break;
			}
			case action.falling:
			{
				cameraControl.CameraCorrection(GetTargetCamInAir());
				break;
			}
			case action.dying:
			{
				break;
			}
		}
	}
	
	public Vector3 GetTargetCamOnTrack()
	{
		// The lead offset is reset, so the target is simply the car's x and y plus camOffset. The
		// z value is camOffset.z as an absolute value, not relative to the car.
		camLeadTargetY = 0;
		float y1 = transform.position.y + camOffset.y + camLeadTargetY;
		float x1 = transform.position.x + camOffset.x;
		float z1 = camOffset.z;
		
		return new Vector3(x1, y1, z1);
	}
	
	public Vector3 GetTargetCamInAir()
	{
		float x1 = transform.position.x + camOffset.x;
		float z1 = camOffset.z;
		float y1;
		// Dead zone: targetY holds unless the car's desired y drops below it or rises more than 6
		// above it. For example, desired 10 with targetY 8 stays at 8, while desired 20 gives 14.
		if (transform.position.y + camOffset.y + camLeadTargetY < cameraControl.targetY)
		{
			y1 = transform.position.y + camOffset.y + camLeadTargetY;
		}
		else if (transform.position.y + camOffset.y + camLeadTargetY - 6 > cameraControl.targetY)
		{
			y1 = (transform.position.y + camOffset.y + camLeadTargetY) - 6;
		}
		else
		{
			y1 = cameraControl.targetY;
		}
		return new Vector3(x1, y1, z1);
	}

	/// <summary>
	/// Airborne physics runs here rather than in Update. Time.deltaTime read inside FixedUpdate
	/// returns the fixed step.
	/// </summary>
	void FixedUpdate()
	{
		if (paused) return;
		
		switch (currentAction)
		{
			case action.onTrack:
			{
				break;
			}
			case action.jumping:
			{
				UpdateJumping ();
				UpdateCamera();
				break;
			}
			case action.falling:
			{
				UpdateFalling();
				UpdateCamera();
				break;
			}
			case action.dying:
			{
				break;
			}
		}
	}
	
	void UpdateOnTrack()
	{
		float time = Time.deltaTime;
		float movement = speed*time;
		bezierUnits += movement;
		// Rolls leftover distance into following nodes; for example, length 10, units 9 and
		// movement 3 leave 2 on the next node. The car leaves the track when it reaches a node
		// whose NextNode is itself.
		while (bezierUnits >= track.nodes[currentNode].length)
		{
			bezierUnits -= track.nodes[currentNode].length;
			currentNode = track.NextNode(currentNode);
			if (track.NextNode(currentNode) == currentNode)
			{
				ExitTrack();
				return;
			}
		}
		// Steps back through earlier nodes when the distance goes negative, and exits at the first
		// node.
		while (bezierUnits < 0)
		{
			if (track.PrevNode(currentNode) == currentNode)
			{
				ExitTrack();
				return;
			}
			currentNode = track.PrevNode(currentNode);
			bezierUnits += track.nodes[currentNode].length;
		}
		
		bezierTime = track.GetBezierTime(currentNode, bezierUnits);
		
		Vector3 interOne = track.Interpolate(bezierTime, currentNode);
		
		Vector3 tangent = track.GetTangent(bezierTime, currentNode).normalized;
		transform.position = interOne + (tangent*carOffset);

		
		// Slope of the tangent in degrees, in the range -180 to 180.
		float targetAngle = Mathf.Rad2Deg*(Mathf.Atan2(tangent.y, tangent.x));
		
		
		if (flatOnTrack)
		{
			
			transform.eulerAngles = new Vector3(0, 0, targetAngle);	
		}
		else
		{
		
			
			// Maps the angle into 0 to 360 to match eulerAngles.z. The difference is taken on
			// truncated whole degrees.
			if (targetAngle < 0) targetAngle = 360 + targetAngle;
			int angleDifference = (int)targetAngle - (int)transform.eulerAngles.z;
			if (angleDifference < 0)
			{
				angleDifference += 360;
			}

			// Takes the shorter way round. For a target of 350 and a current angle of 10, the
			// difference is 340, so the car turns down by rotateSpeed*time until the remaining 20
			// degrees fit in one step, then snaps.
			if (angleDifference > 180)
			{
				if ((360 - angleDifference) <= rotateSpeed * time)
				{
					flatOnTrack = true;
					transform.eulerAngles = new Vector3(0, 0, targetAngle);
				}
				else
				{
					transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z - (rotateSpeed * time));
				}
			}
			else
			{
				if (angleDifference <= rotateSpeed * time)
				{
					flatOnTrack = true;
					transform.eulerAngles = new Vector3(0, 0, targetAngle);
				}
				else
				{
					transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z + (rotateSpeed * time));
				}
			}
		}
		
		if (!braking)
		{
			float angle = transform.eulerAngles.z;
			if (angle > 180f) angle -= 360f;
			
			
			// Slope acceleration: at 30 degrees, sin gives 0.5, so speed changes by -15 per second
			// before friction, then is clamped between minTrackSpeed and maxTrackSpeed.
			speed += Mathf.Sin(angle * Mathf.Deg2Rad) * time * trackGravity;
			speed += time * trackFriction;
			
			if (speed < minTrackSpeed)
			{
				speed = minTrackSpeed;
			}
			else if (speed > maxTrackSpeed)
			{
				speed = maxTrackSpeed;
			}
			
			
		}
		else
		{
			
			// Braking only clamps at zero, so speed can drop below minTrackSpeed; the clamp brings
			// it back up after the brake is released.
			speed += time * brakeForce;
			
			if (speed < 0) speed = 0;
		}
		
		smoke.emissionRate = speed * 1.5f;
		// Pitch runs from 0.75 at rest to 1.1 at maxTrackSpeed.
		audio.pitch = (speed / maxTrackSpeed) * 0.35f + 0.75f;
		
		
	}
	
	void UpdateJumping()
	{	
		
		// Running out of hold time, or releasing the input, switches to falling and runs one
		// falling step at once.
		if (jumpKeyTime <= 0)
		{
			
			currentAction = action.falling;
			UpdateFalling();
			return;
		}
		else
		{
			switch (Application.platform)
			{
				case RuntimePlatform.Android:
				{
					if (Input.touchCount == 0)
					{
						currentAction = action.falling;
						UpdateFalling();
						return;
					}
					break;
				}
				case RuntimePlatform.WindowsEditor:
				{
					if (!Input.GetKey(KeyCode.Return))
					{
						currentAction = action.falling;
						UpdateFalling();
						return;
					}
					break;
				}
			}
		}
		
		
		float d_time = Time.deltaTime;
		
		// The last step is shortened to the remaining hold time.
		if (jumpKeyTime - d_time < 0)
		{
			d_time = jumpKeyTime;
		}
		jumpKeyTime -= Time.deltaTime;
		
		// Ratio falls from 1 to 0 over the hold window; squaring it fades the boost quickly.
		float ratio = jumpKeyTime/maxJumpKeyTime;
		
		rigidbody.velocity = new Vector3(rigidbody.velocity.x, rigidbody.velocity.y + jumpIncrement * d_time * (ratio *ratio), 0);

		// Gravity is applied by hand, and upward velocity is clamped at zero instead of turning
		// downward while the jump is still held.
		if ((rigidbody.velocity.y + gravity * d_time) < 0)
		{
			rigidbody.velocity = new Vector3(rigidbody.velocity.x, 0, 0);
		}
		else
		{
			rigidbody.velocity = new Vector3(rigidbody.velocity.x, rigidbody.velocity.y + gravity * d_time, 0);
		}
		RotateCar ();
		
	}
	
	void UpdateFalling()
	{
		float newVelocityX;
		// Horizontal velocity decays toward zero by 5 per second without crossing zero.
		float velChange = 5f*Time.deltaTime;
		if (rigidbody.velocity.x > 0)
		{
			if (rigidbody.velocity.x - velChange < 0)
			{
				newVelocityX = 0;
			}
			else
			{
				newVelocityX = rigidbody.velocity.x - velChange;
			}
		}
		else if (rigidbody.velocity.x < 0)
		{
			if (rigidbody.velocity.x + velChange > 0)
			{
				newVelocityX = 0;
			}
			else
			{
				newVelocityX = rigidbody.velocity.x + velChange;
			}
		}
		else
		{
			newVelocityX = 0;
		}
		
		
		// Falls at twice gravity, capped at gravity as a terminal speed. For example, vy -50 with
		// a step of 0.02 becomes -52.2.
		if ((rigidbody.velocity.y + gravity * Time.deltaTime) < gravity)
		{
			rigidbody.velocity = new Vector3(newVelocityX, gravity, 0);
		}
		else
		{
			rigidbody.velocity = new Vector3(newVelocityX, rigidbody.velocity.y + gravity*2f * Time.deltaTime, 0);
		}
		RotateCar ();
	}

	void UpdateDying()
	{
		timeSinceDeath += Time.deltaTime;
		if (timeSinceDeath > deathWaitTime)
		{
			Die();
		}
	}
	
	void OnTriggerEnter(Collider trigger)
	{
		// A trigger on the track object is how the car lands again.
		if (trigger.gameObject.GetComponent<CoasterTrack>() != null)
		{
			Debug.Log ("TRIGGER ENTER collided coastertracktag = " + trigger.tag + "  currentaction=" + currentAction);
			CheckTrackCollision(trigger.gameObject.GetComponent<CoasterTrack>());
		}
	}
	
	//make sure we attach our cars to the track and trigger it when we hit it
	//when we are exiting a track we will still hit it, but the trigger will not execute
	void OnCollisionEnter(Collision collision)
	{
		Debug.Log ("COLLIDER ENTER " + collision.transform.parent.GetComponent<CoasterTrack>() + "tag = " + collision.gameObject.tag + "action = " + currentAction);
		// Uses the parent of the collided object, so a track's child colliders count. Hitting one
		// while jumping cuts the jump short.
		if (collision.transform.parent.GetComponent<CoasterTrack>() != null)
		{
			if (currentAction == action.jumping)
			{
				GameObject smackingSound = (GameObject)Instantiate(cartHit2Audio, transform.position, Quaternion.identity);
				Destroy(smackingSound.gameObject, smackingSound.audio.clip.length);
				Debug.Log ("inside oncollisionenter in the of statment that only calls if action == jumping");	
				currentAction = action.falling;
			}
			else if (currentAction == action.falling)
			{
				Debug.Log ("oncollisionenter action == falling");
				GameObject smackingSound = (GameObject)Instantiate(cartHit2Audio, transform.position, Quaternion.identity);
				Destroy(smackingSound.gameObject, smackingSound.audio.clip.length);
			}
			
			// Collision detection is turned off after touching the track and turned back on in
			// OnCollisionExit.
			rigidbody.detectCollisions = false;

		}
	}
	
	void OnCollisionExit(Collision collision)
	{
		if (collision.transform.parent.GetComponent<CoasterTrack>() != null)
		{
			rigidbody.detectCollisions = true;
			
		}
	}
	
	public void CheckTrackCollision(CoasterTrack newTrack)
	{
		Debug.Log("Checktrackcollision  action" + currentAction);
		// Only airborne cars can land; other states return without changes.
		if (currentAction != action.jumping && currentAction != action.falling)
		{
			if (currentAction == action.dying)
			{
				Debug.LogError("check track collision when not in  jumping or falling");
			}
			return;
		}
		
		GameObject crashSound = (GameObject)Instantiate(cartLandAudio[UnityEngine.Random.Range(0, cartLandAudio.Length)], transform.position, Quaternion.identity);
		crashSound.audio.pitch = UnityEngine.Random.Range (0.9f, 1.1f);
		Destroy(crashSound.gameObject, crashSound.audio.clip.length);
		
		// Coarse pass: a node is searched only if its middle sample lies within the node's length.
		// The fine pass keeps the nearest sample under 100 units. If none qualifies, node 0 and
		// the middle sample are used.
		int middleTableAt = newTrack.NUM_CALC_SEGS/2;
		int nodenum = 0;
		float tableIndex = middleTableAt;
		float shortestDist = 100f;
		
		for (int i = 0; i < newTrack.GetNodeCount(); ++i)
		{
			if (Vector3.Distance(transform.position, newTrack.Interpolate(newTrack.nodes[i].uTable[middleTableAt], i)) < newTrack.nodes[i].length)
			{
				for (int j = 0; j < newTrack.nodes[i].uTable.Length; ++j)
				{
					float t = newTrack.nodes[i].uTable[j];
					float dist = Vector3.Distance(transform.position, newTrack.Interpolate(t, i));
					
					if (dist < shortestDist)
					{
						nodenum = i;
						tableIndex = j;
						shortestDist = dist;
					}
				}
			}
		}
		
		// Approximates arc length from the sample index; for example, index 5 of 20 segments on a
		// node of length 8 gives 2.
		bezierUnits = newTrack.nodes[nodenum].length * (tableIndex/newTrack.NUM_CALC_SEGS);
		
		bezierTime = newTrack.GetBezierTime(nodenum, bezierUnits);
		
		track = newTrack;
		currentNode = nodenum;
		
		transform.position = track.Interpolate(bezierTime, currentNode);
		GameObject junkSparks = (GameObject)(Instantiate(sparks, transform.position, Quaternion.identity));
		junkSparks.transform.parent = transform; 
		
		// Kinematic again, so UpdateOnTrack drives the position from here on.
		rigidbody.isKinematic = true;
		currentAction = action.onTrack;
		// Cleared so UpdateOnTrack eases the car from its air angle to the slope instead of
		// snapping.
		flatOnTrack = false;
		if (!autoControl)
		{
			braking = false;
			audio.Play ();
			cameraControl.CameraCorrection(GetTargetCamOnTrack(), cameraControl.defaultCameraRotation, 0.5f);
		}
		boy.Land();
		girl.Land();
	}
	
	public void ExitTrack()
	{
		Debug.Log ("ExitTrack");
		
		audio.Stop ();
		
		track = null;
		
		// Launch velocity is taken from the slope, the z Euler angle that the track sets.
		float angle = transform.eulerAngles.z;
		// Turns the z angle into the angle from vertical. For z = 30 this gives 60, so a speed of
		// 20 becomes 17.3 horizontally and 8.66 vertically. For z = 330 it also gives 60.
		if (angle > 180f)
		{
			angle -= 270;
		}
		else
		{
			angle -= 90;
			angle *= -1;
		}
		
		speed = speed * Mathf.Sin (angle * Mathf.Deg2Rad);
		
		angle = transform.eulerAngles.z;
		
		if (angle > 180) angle -= 360;
		
		float yVel = speed* Mathf.Sin (angle*Mathf.Deg2Rad);
		
		rigidbody.isKinematic = false;
		rigidbody.velocity = new Vector3(speed, yVel, 0);
		
		// The clamp only affects the stored speed; the launch velocity has already been set.
		if (speed < minTrackSpeed)
		{
			speed = minTrackSpeed;
		}
	
		currentAction = action.falling;
		
		rotateTime = 0;
		
		if (!autoControl)
		{
			cameraControl.CameraCorrection(GetTargetCamInAir(), cameraControl.defaultCameraRotation, 0.5f);
		}
		smoke.emissionRate = 0;
		
	}
	
	public void Jump(int xDirection)
	{
		Jump (xDirection, initialJumpForce);
	}
	
	public void Jump(int xDirection, float yJumpForce)
	{
		Debug.Log ("jump");
		rigidbody.isKinematic = false;
		
		jumpKeyTime = maxJumpKeyTime;
		
		// The tangent must be read while the track is still set, since it is nulled below; Jump is
		// only valid on track.
		Vector3 tangent = track.GetTangent(bezierTime, currentNode).normalized;
		// Lifts the car one unit along its up axis before physics takes over.
		transform.position = transform.position + (transform.up*1f);
		
		// For example, speed 20, tangent y 0.5 and force 22 give an upward velocity of 24.5.
		rigidbody.velocity = new Vector3(speed*xDirection, (tangent.y*speed*0.25f) + yJumpForce, 0);
	
		GameObject jump = (GameObject)Instantiate(cartJumpAudio, transform.position, Quaternion.identity);
		Destroy(jump.gameObject, jump.audio.clip.length);
		
		int gaspToPlay = UnityEngine.Random.Range(0, jumpGaspBoyAudio.Length);
		// Empty slots in the gasp array play nothing.
		if (jumpGaspBoyAudio[gaspToPlay] != null)
		{
			GameObject gasp = (GameObject)Instantiate(jumpGaspBoyAudio[gaspToPlay], transform.position, Quaternion.identity);
			gasp.audio.pitch = UnityEngine.Random.Range(1f, 1.1f);
			Destroy(gasp.gameObject, gasp.audio.clip.length);
		}
		
		
		
		audio.Stop ();
		
		currentAction = action.jumping;
		
		collider.enabled = true;
		
		track = null;
		
		boy.Jump();
		girl.Jump();
		
		rotateTime = 0;
		
		cameraControl.CameraCorrection(GetTargetCamInAir(), cameraControl.defaultCameraRotation, 0.5f);
		smoke.emissionRate = 0;
	}
	
	public void Hit(Vector3 newVelocity, Vector3 newTorque)
	{
		Hit(newVelocity, newTorque, true);
	}
	
	public void Hit(Vector3 newVelocity, Vector3 newTorque, bool playSound)
	{
		audio.Stop ();
		
		if (playSound)
		{
			GameObject carHit = (GameObject)Instantiate(cartHitAudio, transform.position, Quaternion.identity);
			Destroy(carHit.gameObject, carHit.audio.clip.length);
		}
		
		track = null;
		
		// With collision detection off and the collider a trigger, the tumbling car does not land
		// on tracks. UpdateDying then counts down to Die.
		rigidbody.detectCollisions = false;
		rigidbody.isKinematic = false;
		
		collider.isTrigger = true;
		
		currentAction = action.dying;
				
		// Clearing the constraints lets the car spin freely from the torque.
		rigidbody.constraints = RigidbodyConstraints.None;
		rigidbody.useGravity = true;
		transform.position = transform.position + -transform.forward*1.5f;
		
		rigidbody.velocity = newVelocity;
		rigidbody.AddTorque(newTorque);
		smoke.emissionRate = 0;
		
		
	}
	
	public void Die()
	{
		// Depends on a scene object tagged BlackScreenEnd that has a MoveUpdateDestroy component.
		GameObject blackScreen = GameObject.FindWithTag("BlackScreenEnd");
		blackScreen.renderer.enabled = true;
		blackScreen.GetComponent<MoveUpdateDestroy>().enabled = true;
	}
	
	public void Brake()
	{
		// On track, only the first press pauses the rolling sound and plays a brake sound, and
		// only while moving. Off track, it just sets the flag.
		if (currentAction == action.onTrack)
		{
			if (braking == false)
			{
				braking = true;
				
				audio.Pause ();
				
				if (speed > 0)
				{
					GameObject brakeAudio = (GameObject)Instantiate(cartBrakeAudio, transform.position, Quaternion.identity);
					Destroy (brakeAudio.gameObject, brakeAudio.audio.clip.length);	
				}
			}
		} 
		else 
		{
			braking = true;
		}
	}
	
	public void UnBrake()
	{
		// Resumes the rolling sound only if the car was braking on track.
		if (currentAction == action.onTrack && braking)
		{
			audio.Play ();
		}
		braking = false;
		
	}
	
	void RotateCar()
	{							
		rotateTime += Time.deltaTime;
		
		// rotateTime grows with each call and serves as the blend factor, so the car reaches a 25
		// degree tilt within one second. Jump and ExitTrack reset it.
		if (rotateTime < 1.0f)
		{	
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(new Vector3(0, 0, 25)), rotateTime);
		}
		else
		{
			transform.eulerAngles = new Vector3(0, 0, 25);
		}
	}
	
	public void CameraOffsetCorrection(Vector3 newOffset, float newTime)
	{
		camOffset = newOffset;
		
		Vector3 newTarget = new Vector3(0,0,0);
		switch (currentAction)
		{
			case action.onTrack:
			{
				newTarget = GetTargetCamOnTrack();
				break;
			}
			case action.jumping:
			{
				newTarget = GetTargetCamInAir();
				break;
			}
			case action.falling:
			{
				newTarget = GetTargetCamInAir();
				break;
			}
			case action.dying:
			{
				// While dying, the target stays at the origin.
				break;
			}
		}
		cameraControl.CameraCorrection(newTarget, cameraControl.defaultCameraRotation, newTime);
	}
}
