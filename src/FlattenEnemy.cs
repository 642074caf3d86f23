using UnityEngine;

public class FlattenEnemy : MonoBehaviour {
	
	//flatten an attached object out from its position in a swinging motion
	//on hit, fling coarster car back a little bit

	Vector3 startPos;
	Vector3 endPos;

	public Vector3 translate;
	public float timeBack = 2.0f;
	
	public GameObject hitEffect;
	public GameObject flattenAudio;

	void  Start ()
	{
		startPos = transform.position;

		endPos = transform.position + translate;		
		Back();
	}

	
	/// <summary>
	/// Back and Forward start each other through oncomplete, so the swing repeats for the object's
	/// whole life: a slow pull back, then a 0.25 s smack.
	/// </summary>
	void  Back (){
		//pull it back
		GameObject flattenSound = Instantiate(flattenAudio,transform.position,Quaternion.identity) as GameObject; // play audio
		Destroy(flattenSound.gameObject,flattenSound.audio.clip.length); //destroy sound after it has finished playing
		iTween.MoveTo(gameObject,iTween.Hash("position",endPos,"time",timeBack,"oncomplete","Forward","oncompletetarget",gameObject,"easeType","easeInOutQuad"));

	}

	void  Forward (){
		//smack it forward
		iTween.MoveTo(gameObject,iTween.Hash("position",startPos,"time",0.25f,"oncomplete","Back","oncompletetarget",gameObject,"easeType","easeInQuad"));
	}


	
	void OnTriggerEnter ( Collider trigger  ){
		if (trigger.gameObject.GetComponent <CoasterCar>() != null) {
			CoasterCar coasterCar = trigger.gameObject.GetComponent<CoasterCar>();

			float zSpeed;

			// The side the enemy is on sets the sign of the z push: at car speed 10 it is -100-20
			// = -120 or 100+20 = +120.
			if (transform.position.x < coasterCar.transform.position.x || transform.position.y < coasterCar.transform.position.y) {
				zSpeed = coasterCar.speed*-coasterCar.speed-20;
			} else {
				zSpeed = coasterCar.speed*coasterCar.speed+20;
			}
			
			coasterCar.Hit (new Vector3(coasterCar.speed*0.5f, 16, -2), new Vector3(-500, 0, zSpeed));

			if(hitEffect!=null)
				Instantiate (hitEffect, coasterCar.transform.position, hitEffect.transform.rotation);
			
				
		} else if (trigger.gameObject.GetComponent<EnemyCar>() != null) {
		}
	}
}
