/*
 * When the coaster car enters, the object tagged BlackScreenEnd is shown and slid up five units in
 * half a second.
 */
using UnityEngine;

public class EndLevel : MonoBehaviour {

	public Texture2D camFadeWhite;
	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerEnter(Collider trigger){
		if (trigger.gameObject.GetComponent<CoasterCar>() != null){
			GameObject blackScreen = GameObject.FindWithTag("BlackScreenEnd");
			blackScreen.renderer.enabled = true;
			// GoToLevelsMenu runs on this object when the move finishes, so the menu loads only
			// after the screen has slid.
			iTween.MoveAdd(blackScreen, iTween.Hash("amount", new Vector3(0,5,0), "time", .5f, "easetype", "linear", "oncomplete", "GoToLevelsMenu", "oncompletetarget", gameObject));
		}
	}
	
	public void GoToLevelsMenu(){
		Application.LoadLevel("LevelsMenu");
	}
}
