/*
 * Handles anything entering this obstacle's trigger: a coaster car is knocked back with an
 * optional sound and effect, and an enemy car has its speed reversed.
 */
using UnityEngine;

public class StaticEnemy : MonoBehaviour {
	public GameObject hitEffect;
	public GameObject hitAudio;
	public bool hitEffectAtCart = false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider trigger) {
		if (trigger.gameObject.GetComponent<CoasterCar>() != null) {
            CoasterCar player = trigger.gameObject.GetComponent<CoasterCar>();

            float hitDirectionZ;
            // If the obstacle is left of or below the car, the Z value is -(speed²)-20, else
            // speed²+20; at speed 10 that gives -120 or 120.
            if (transform.position.x < player.transform.position.x || transform.position.y < player.transform.position.y) {
                hitDirectionZ = player.speed * -player.speed - 20;
            }
            else hitDirectionZ = player.speed * player.speed + 20;

            // With no hitAudio set here, the car is told to play its own hit sound.
            bool delegateAudio = true;
            if (hitAudio != null) {
                delegateAudio = false;
                GameObject sound = Instantiate(hitAudio, player.transform.position, Quaternion.identity) as GameObject;
                // The spawned sound object is destroyed once its clip length has elapsed.
                Destroy(sound, sound.audio.clip.length);
            }

            player.Hit(new Vector3(player.speed * 0.5f, 16, -2), new Vector3(0, 0, hitDirectionZ), delegateAudio);
                        
            if (hitEffect != null) {
                if (hitEffectAtCart)
                    Instantiate(hitEffect, player.transform.position, hitEffect.transform.rotation);
                else
                    Instantiate(hitEffect, Vector3.Lerp(transform.position, player.transform.position, 0.5f), hitEffect.transform.rotation);
            }
        }
		else if(trigger.gameObject.GetComponent<EnemyCar>() != null) {
			EnemyCar enemyCar = trigger.gameObject.GetComponent<EnemyCar>();
			enemyCar.speed = -enemyCar.speed;
		}
	}
}
