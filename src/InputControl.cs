/*
 * Runs the in-game pause menu. Escape hides the iTween fade overlay, mutes audio, sets timeScale
 * to 0, shows the menu and marks the player paused. Left clicks are raycast, and the name of the
 * object hit picks the action. Resume undoes each pause step, and it also records when the game
 * was unpaused.
 */
using UnityEngine;

public class InputControl : MonoBehaviour {
	
	public GameObject pauseMenuGui;
	public CoasterCar player;
	Ray ray;
	RaycastHit hit;
	
	void Start ()
	{
		if (player == null) {
			// If player is not assigned, it is looked up by the "Player" tag when the game starts.
			player = GameObject.FindGameObjectWithTag("Player").GetComponent<CoasterCar>();
		}
	}
	
	void  Update ()
	{
		
		if (Input.GetKeyDown("escape"))
		{
			//bring up the menu	
			if (GameObject.Find("iTween Camera Fade") != null) { //turn off camera fade
				GameObject.Find("iTween Camera Fade").guiTexture.enabled = false;
			}
			AudioListener.volume = 0f;
			pauseMenuGui.SetActive(true);
			player.paused = true;
			Time.timeScale = 0f;
			// While paused the screen may sleep under the system setting; Resume sets it back to
			// never sleep.
			Screen.sleepTimeout = SleepTimeout.SystemSetting;			
		}

		if (Input.GetMouseButtonDown(0))
		{
			ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			// Update still runs when timeScale is 0, so menu clicks work while paused.
			if (Physics.Raycast (ray, out hit)) {
				switch ( hit.transform.name ){
	
					case "Resume":
						//resume game
						if (GameObject.Find("iTween Camera Fade") != null) { //turn on camera fade
							GameObject.Find("iTween Camera Fade").guiTexture.enabled = true;
						}
						pauseMenuGui.SetActive(false);
						Screen.sleepTimeout = SleepTimeout.NeverSleep;
						AudioListener.volume = SaveLoad.GetVolume();
						Time.timeScale = 1f;
						player.paused = false;
						player.lastUnpauseTime = Time.timeSinceLevelLoad;
						break;

					case "EndGame":
						//end game
						hit.transform.FindChild("ButtonText").renderer.enabled = false;
						// timeScale and the volume are global and would stay 0 in the loaded scene if
						// not restored first.
						AudioListener.volume = SaveLoad.GetVolume();
						Time.timeScale = 1f;
						Application.LoadLevel("MainMenu");
						break;

					case "Retry":
						//retry level
						hit.transform.FindChild("ButtonText").renderer.enabled = false;

						AudioListener.volume = SaveLoad.GetVolume();
						Time.timeScale = 1f;
						Application.LoadLevel(Application.loadedLevel);
						break;

					case "LevelClearGui":
						// The click is passed on to the ReachFinish object's Continue.
						GameObject.Find("ReachFinish").GetComponent<ReachFinish>().Continue();
						break;
				}
			}
		}
	}

}
