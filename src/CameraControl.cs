using UnityEngine;

public class CameraControl : MonoBehaviour {

	public Quaternion defaultCameraRotation = Quaternion.Euler(5,0,0);

	float cameraTotalTime = 0;
	public float cameraTime = 0;
	Quaternion cameraFromRotation;
	Quaternion cameraToRotation;

	float targetX = 0;
	public float targetY = 0;
	float targetZ = 0;

	Vector3 cameraSpeed = new Vector3(5,5,5);
	Vector3 cameraCatchup = new Vector3(0,0,0);
	
	// Until a correction asks for another rotation, the camera holds the default one; set before
	// any Start, so that a correction asked for in one is kept.
	void Awake () {
		cameraToRotation = defaultCameraRotation;
	}
	
	void Start () {
	}
	
	void LateUpdate () {
		float currentX;
		float currentY;
		float currentZ;
		Quaternion currentRot;

		float deltaTime = Time.deltaTime;

		 // if we didn't finish transition, continue it
		if (cameraTime + deltaTime < cameraTotalTime) {
			cameraTime += deltaTime;

			float x = cameraTime / cameraTotalTime;

			// Eases from where the camera stood when the transition began, stored as the catch-up
			// offset from the target.
			currentX = Mathf.SmoothStep( targetX - cameraCatchup.x , targetX, x);
			currentY = Mathf.SmoothStep( targetY - cameraCatchup.y , targetY, x);
			currentZ = Mathf.SmoothStep( targetZ - cameraCatchup.z , targetZ, x);

			currentRot = Quaternion.Lerp(cameraFromRotation, cameraToRotation, Mathf.SmoothStep(0, 1, x));
		} else {// otherwise finish transition to the place we have to move

			currentX = targetX;

			currentY = targetY;
			currentZ = targetZ;

			currentRot = cameraToRotation;
		}

		// Applied in LateUpdate so the camera moves after other objects have updated.
		transform.position = new Vector3 (currentX,currentY,currentZ);
		transform.rotation = currentRot;
	}

	// sets camera correction, very simple
	public void CameraCorrection (Vector3 newPosition)
	{
		targetX = newPosition.x;
		targetY = newPosition.y;
		targetZ = newPosition.z;
	}
		
	public void CameraCorrection (float newX, float newY, float newZ)
	{
		targetX = newX;
		targetY = newY;
		targetZ = newZ;
	}
	
	
	// same as above, but smooth and with rotation
	public void CameraCorrection (Vector3 newPosition, Quaternion newRotation, float totalDuration) {
		// Sets the target first; the catch-up is the difference from the current camera position,
		// so the start point is kept as target minus catch-up.
		CameraCorrection (newPosition);
		cameraTotalTime = totalDuration;
		cameraTime = 0;
		
		// Uses the camera component's transform, not this object's.
		cameraCatchup = newPosition - camera.transform.position;
		
		Debug.LogWarning (this.camera.transform.position + "     newpos" + newPosition + "camereacatchup="+cameraCatchup);
		
		cameraFromRotation = camera.transform.rotation;
		cameraToRotation = newRotation;
	}
}
