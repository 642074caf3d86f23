/*
 * Ends the final level when the coaster car enters: it fades the camera to white over eight
 * seconds, switches the car to auto control, moves the camera, and plays fireworks after one
 * second if an emitter is set.
 */
using UnityEngine;

public class EndLastLevel : MonoBehaviour {

	public Texture2D camFadeWhite;
	public Transform camPosition;
	public GameObject fireworksAudio;
	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerEnter(Collider trigger){
		if (trigger.gameObject.GetComponent<CoasterCar>() != null){
			iTween.CameraFadeAdd(camFadeWhite);
			// Complete runs on this object when the fade ends, saving progress and loading the
			// finished-game scene.
			iTween.CameraFadeTo(iTween.Hash("amount", 1f, "time", 8f, "easetype", "easeInCubic", "oncomplete", "Complete", "oncompletetarget", gameObject));
		
			CoasterCar player = trigger.gameObject.GetComponent<CoasterCar>();
			player.autoControl = true;
		
			Camera.main.GetComponent<CameraControl>().CameraCorrection(camPosition.position, Quaternion.Euler(0,90,0), 8);
			if (fireworksAudio != null){
				Invoke("PlayFireworks", 1f);
			}
		}
	}
	
	void PlayFireworks(){
		GameObject emitter = Instantiate(fireworksAudio) as GameObject;
		// The emitter survives the scene load and is destroyed once its clip length has passed.
		DontDestroyOnLoad(emitter);
		Destroy(emitter, emitter.audio.clip.length);
	}
	
	public void Complete(){
		SaveLoad.SetHighestLevel(Application.loadedLevel);
		Application.LoadLevel("FinishedGame");
	}
}
