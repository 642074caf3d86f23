/*
 * Fades the view in from a half-strength overlay of the given texture over eight seconds, keeps
 * the screen from sleeping, and aims at the target.
 */
using UnityEngine;

public class CutsceneCamera : MonoBehaviour {
	
	public Texture2D camFadeTex;
	
	public GameObject target;
	
	// Use this for initialization
	void Start (){
		iTween.CameraFadeAdd(camFadeTex);
        iTween.CameraFadeFrom(
            iTween.Hash(
                "amount", 0.5f,
                "time", 8.0f,
                "easetype", "easeOutQuad",
				"oncomplete", "DeleteCameraFade",
				"oncompletetarget", gameObject
            )
        );
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	
	}
	
	// Update is called once per frame
	void Update () {
		// Aiming runs every frame, so a moving target stays centred.
		transform.LookAt(target.transform.position);
	}
}
