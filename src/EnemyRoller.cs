using UnityEngine;

public class EnemyRoller : MonoBehaviour {

	public EnemyCar enemyCar;	//the enemy car on the enemy that is rolling
	public float trackGravity;	//is the enemy affected by track gradient?
	
	float rotateSpeed = -30f;
	float minSpeed = -25;
	float maxSpeed = 25;

	// Use this for initialization
	void  Start () {
	
	}
	
	// Update is called once per frame
	void  Update () {
		
		float deltaTime = Time.deltaTime;
	
		// Spin follows the car's speed, so the roller turns the other way when the car moves
		// backwards.
		transform.Rotate(0, 0, deltaTime*enemyCar.speed*rotateSpeed);

		// The gradient only pushes while the car is on its track, and the speed is then
		// clamped to -25..25.
		if (trackGravity != 0 && enemyCar.currentAction == EnemyCar.action.onTrack) {
			float slope = enemyCar.track.GetTangent(enemyCar.bezierTime, enemyCar.currentNode).normalized.y;
			enemyCar.speed += slope*deltaTime*trackGravity;
			
			if (enemyCar.speed < minSpeed) {
				enemyCar.speed = minSpeed;
			} else if (enemyCar.speed > maxSpeed ) {
				enemyCar.speed = maxSpeed;
			}
		}
	}
}
