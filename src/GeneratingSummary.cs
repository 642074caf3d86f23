using UnityEngine;

public class GeneratingSummary : MonoBehaviour {

	GameObject gameOver;

	void Start ()
	{
		// Needs the GameOver object carried over from the level scene.
		gameOver = GameObject.Find("GameOver");
		gameOver.transform.parent = transform;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
