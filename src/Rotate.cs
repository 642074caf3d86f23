/*
 * Spins the object about local z at speed degrees per second; a coaster car entering its trigger
 * is knocked back and an optional effect spawns.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {
	public float speed;
	public GameObject hitEffect;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(0, 0, speed*Time.deltaTime);
	}
	void OnTriggerEnter(Collider trigger){
		if(trigger.gameObject.GetComponent<CoasterCar>() != null){
			CoasterCar player = trigger.gameObject.GetComponent<CoasterCar>();
			float hitDirectionZ;
			// With car speed 4 to the right or above, z is -16 - 20 = -36; otherwise it is 16 + 20
			// = 36.
			if(transform.position.x < player.transform.position.x || transform.position.y < player.transform.position.y){
				hitDirectionZ = (player.speed*-player.speed)-20;
			}
			else{
				hitDirectionZ = (player.speed*player.speed)+20;
			}
			player.Hit(new Vector3(player.speed*0.5f, 16, -2), new Vector3(-500, 0, hitDirectionZ));
			
			if(hitEffect != null){
				Instantiate(hitEffect, player.transform.position,hitEffect.transform.rotation);
			}
		}
	}
}
