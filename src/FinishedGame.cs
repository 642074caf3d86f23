using UnityEngine;

public class FinishedGame : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		// Fades this object in over 4 s; FadeCamera then fades the screen out over 6 s before End
		// returns to the main menu.
		iTween.FadeFrom(gameObject,iTween.Hash("alpha", 0f, "time", 4.0f, "oncomplete", "FadeCamera", "oncompletetarget", gameObject));

		iTween.CameraFadeAdd();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void FadeCamera() 
	{
		iTween.CameraFadeTo(iTween.Hash("amount",1f, "time",6.0f, "oncomplete","End","oncompletetarget",gameObject));
	}

	void End()
	{
		Application.LoadLevel("MainMenu");
	}
}
