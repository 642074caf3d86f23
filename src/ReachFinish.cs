/*
 * Finish trigger: when a coaster car enters and no LevelInfo object exists, it updates the saved
 * progress and may leave a persistent LevelInfo saying whether a new level was reached. It then
 * puts the car under automatic braking and shows the level-clear GUI with a bobbing Continue
 * button. Continue hides both the GUI and the trigger, releases the brakes and moves the camera
 * on.
 */
using UnityEngine;

public class ReachFinish : MonoBehaviour {
	CoasterCar playerCar;
	
	GameObject levelClearGui;
	
	
	CameraControl cameraControl;
	
	Ray ray;
	RaycastHit hit;
	
	// Use this for initialization
	void Start () {
		
		// Find only returns active objects, so the GUI must start active; it stays hidden until
		// the finish.
		levelClearGui = GameObject.Find("LevelClearGui");
		
		if(levelClearGui != null)
		{
			levelClearGui.SetActive(false);
		}
		else
		{
			Debug.LogError("Cannot find levelClearGui!. Missing or inactive");
		}
		cameraControl = Camera.main.GetComponent<CameraControl>();
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider trigger){
		if(GameObject.Find("LevelInfo") == false)
		{
		if(trigger.gameObject.GetComponent<CoasterCar>() != null)
		{
			// Example: with 3 saved and level 4 loaded, 4 is saved and LevelInfo reports a new
			// level; replaying level 4 reports none.
			if(SaveLoad.GetHighestLevel() < Application.loadedLevel)
			{
				SaveLoad.SetHighestLevel(Application.loadedLevel);
				if(SaveLoad.numberOfLevels > Application.loadedLevel)
				{
					SaveLoad.SetHighestLevel(Application.loadedLevel);
					PassToLevelMenu levelData = (new GameObject("LevelInfo")).AddComponent<PassToLevelMenu>();

					levelData.newLevelReached = true;
					levelData.currentLevel = Application.loadedLevel;
				}
			}
			else
			{
				PassToLevelMenu levelData = (new GameObject("LevelInfo")).AddComponent<PassToLevelMenu>();
				
				levelData.newLevelReached = false;
				levelData.currentLevel = Application.loadedLevel;
			}
			playerCar = trigger.gameObject.GetComponent<CoasterCar>();
			playerCar.autoControl = true;
			
			if(playerCar.currentAction == action.onTrack)
			{
				if(playerCar.braking == false)
				{
					playerCar.braking = true;
					playerCar.audio.Pause();
					AudioSource.PlayClipAtPoint(playerCar.cartBraking, transform.position);
				}
			}
			else
			{
				playerCar.braking = true;
			}
			
			levelClearGui.SetActive(true);
			
			iTween.MoveAdd(levelClearGui.transform.FindChild("Continue").gameObject, iTween.Hash("amount", new Vector3(0,0,-0.2f), "time", 0.5f, "looptype", "pingPong", "easetype", "easeInOutSine"));
		}
		}
	}
	public void Continue()
	{
		levelClearGui.SetActive(false);
		transform.gameObject.SetActive(false);
		playerCar.UnBrake();
		playerCar.minTrackSpeed = 10;
		playerCar.maxTrackSpeed = 12;
		cameraControl.CameraCorrection(new Vector3(cameraControl.transform.position.x+5, cameraControl.transform.position.y, cameraControl.transform.position.z+10), Quaternion.Euler(0f,50f,0f), 3);
	}
}
