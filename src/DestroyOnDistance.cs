using UnityEngine;

public class DestroyOnDistance : MonoBehaviour {

	public GameObject player;
	public int destroyDistance = 300;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Only an x-distance is used: objects far enough behind the player, which moves toward +x,
		// are removed.
		if (player.transform.position.x > transform.position.x + destroyDistance){
			Destroy(gameObject);
		}
	}
}
