/*
 * Drives a 3D title menu by moving this object between anchor transforms and sliding groups of
 * buttons in and out with iTween. Clicks are raycast from the main camera and handled according to
 * currentState and the name of the object that was hit. Each menu change follows the same timed
 * sequence: hide the current group, switch currentState, move after buttonMoveTime, then show the
 * new group once the move ends. HideButtons also schedules ChangeStateComplete, which switches off
 * the other anchors. Sound and quality choices are read from and written to SaveLoad, and starting
 * or continuing a game fades the screen before a scene loads.
 */
using UnityEngine;

public class NewMenu : MonoBehaviour {
	private Ray ray;
	private RaycastHit hit;
	
	/// <summary>
	/// newGame marks that a scene load is under way; Update has no case for it, so clicks are
	/// ignored from then on.
	/// </summary>
	public enum menuState {nothing, mainMenu, adventureMenu, options, logo, newGame}
	
	/// <summary>
	/// Each button's parent must hold OffScreen and OnScreen children, and each button needs a
	/// ButtonText child; the show and hide tweens move buttons between those two markers.
	/// </summary>
	public Transform[] mainMenuButtons;
	public Transform[] adventureMenuButtons;
	public Transform[] logoButtons;
	public Transform[] optionsButtons;
	
	/// <summary>
	/// Start prompt: ReadyToStart enables it with a bobbing label, and HideButtons disables it when
	/// the logo group hides.
	/// </summary>
	public Transform start;
	
	/// <summary>
	/// Selects the click handling, the move target and which group HideButtons and ShowButtons
	/// move, so it must change between hiding one group and showing the next.
	/// </summary>
	public menuState currentState;
	
	public Font clicked;
	
	public AudioClip slideButtons;
	public AudioClip tapButton;
	public AudioClip tapButton2;
	
	public GameObject audioEnterLevel;
	public AudioClip crashLogo;
	
	/// <summary>
	/// iTween ease type names, passed as strings inside the hash tables.
	/// </summary>
	private string buttonEaseShow = "easeOutBack";
	private string buttonEaseHide = "easeInBack";
	private string cameraEase = "easeInOutSine";
	private string cameraRotateEase = "easeInOutSine";
	
	/// <summary>
	/// Times in seconds; transitions schedule steps as sums of these, e.g. new buttons appear 0.15
	/// + 1 = 1.15 s after a menu change.
	/// </summary>
	private float buttonMoveTime = 0.15f;
	private float cameraMoveTime = 1;
	private float logoEnterTime = 0.3f;
	
	private string logoEase = "easeOutQuad";
	
	
	/// <summary>
	/// Anchors: MoveCamera tweens to their position and rotation, and ShowButtons activates the
	/// four menu anchors to reveal their content.
	/// </summary>
	public Transform mainMenuPos;
	public Transform logoPos;
	public Transform adventurePos;
	public Transform newGamePos;
	public Transform continuePos;
	public Transform optionsPos;
	
	/// <summary>
	/// Swapped into the fade overlay before the scene-exit fades.
	/// </summary>
	public Texture2D camFadeTex;
	
	// Use this for initialization
	void Start () {
		// SaveLoad stores sound as 1 or 0, which maps directly to full or zero listener volume.
		AudioListener.volume = SaveLoad.GetVolume();
		if(SaveLoad.GetQuality() == 0)
		{
			QualitySettings.currentLevel = QualityLevel.Fast;
		}
		else
		{
			QualitySettings.currentLevel = QualityLevel.Fantastic;
		}
		// The overlay is added once here and reused by the later fades; this fade goes from fully
		// covered to clear over 0.3 s.
		iTween.CameraFadeAdd();
		iTween.CameraFadeFrom(iTween.Hash("amount", 1f, "time",0.3f, "easetype","linear"));
		foreach(Transform t in mainMenuButtons)
		{
			t.position = t.parent.FindChild("OffScreen").position;
		}
		foreach(Transform t in adventureMenuButtons)
		{
			t.position = t.parent.FindChild("OffScreen").position;
		}
		
		// Logo and options buttons record their scene position as their OnScreen marker before
		// being parked, while main and adventure buttons keep their existing markers.
		foreach(Transform t in logoButtons)
		{
			t.parent.FindChild("OnScreen").position = t.position;
			t.position = t.parent.FindChild("OffScreen").position;
		}
		foreach(Transform t in optionsButtons)
		{
			t.parent.FindChild("OnScreen").position = t.position;
			t.position = t.parent.FindChild("OffScreen").position;
		}
		
		// Opens on the logo screen with every button group off screen.
		GoToLogo();
		
		
		
	}
	
	// Update is called once per frame
	void Update () {
		
		
		// Only a fresh left-button press counts, and the ray must hit a collider; the hit object's
		// name picks the action.
		if (Input.GetMouseButtonDown(0)) {
		ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast (ray, out hit)) {
				switch(currentState)
				{
				case menuState.mainMenu:
					if(hit.transform.name == "Adventure")
					{
						// Hides the pressed button's label; ShowButtons turns labels back on.
						hit.transform.FindChild("ButtonText").renderer.enabled = false;
						GoToAdventure();
					}
					else if(hit.transform.name == "Options")
					{
						hit.transform.FindChild("ButtonText").renderer.enabled = false;
						GoToOptions();
					}
					else if(hit.transform.name == "Quit")
					{
						hit.transform.FindChild("ButtonText").renderer.enabled = false;
						HideButtons();
						audio.Stop();
						// Fades to full cover over 0.3 s, then iTween calls QuitGame on this
						// object.
						iTween.CameraFadeTo(iTween.Hash("amount", 1f, "time", 0.3f, "easetype","linear", "oncomplete","QuitGame", "oncompletetarget",gameObject));
					}
					// Plays for any hit in this state, even on objects that match no name.
					AudioSource.PlayClipAtPoint(tapButton, transform.position);
					break;
				
				case menuState.adventureMenu:
					if(hit.transform.name == "StartNewGame")
					{
						hit.transform.FindChild("ButtonText").renderer.enabled = false;
						// The scene exit starts only once the buttons have slid away after 0.15 s.
						Invoke("StartNewGame", buttonMoveTime);
						HideButtons();
					}
					else if(hit.transform.name == "Continue")
					{
						hit.transform.FindChild("ButtonText").renderer.enabled = false;
						Invoke("Continue", buttonMoveTime);
						HideButtons();
					}
					else if(hit.transform.name == "Back")
					{
						hit.transform.FindChild("ButtonText").renderer.enabled = false;
						GoToMainMenu();
					}
					else if(hit.transform.name == "ClearSave")
					{
						// Deletes every PlayerPrefs key, including the sound and quality settings.
						PlayerPrefs.DeleteAll();
					}
					else if(hit.transform.name == "SetSave")
					{
						// Marks every level up to SaveLoad.numberOfLevels as reached.
						SaveLoad.SetHighestLevel(SaveLoad.numberOfLevels);
					}
					AudioSource.PlayClipAtPoint(tapButton, transform.position);
					break;
				case menuState.options:
					if(hit.transform.name == "Back")
					{
						hit.transform.FindChild("ButtonText").renderer.enabled = false;
						GoToMainMenu();
					}
					else if(hit.transform.name == "Sound")
					{
						// ToggleSound flips the stored flag and returns the new state; the tick
						// and listener volume follow it.
						if(SaveLoad.ToggleSound())
						{
							optionsButtons[0].transform.FindChild("Tick").renderer.enabled = true;
							AudioListener.volume = 1;
						}
						else
						{
							optionsButtons[0].transform.FindChild("Tick").renderer.enabled = false;
							AudioListener.volume = 0;
						}
					}
					else if(hit.transform.name == "BestQuality")
					{
						// Quality 1 maps to Fantastic and 0 to Fast, as in Start; the two sibling
						// ticks are kept exclusive.
						SaveLoad.SetQuality(1);
						QualitySettings.currentLevel = QualityLevel.Fantastic;
						
						hit.transform.FindChild("Tick").renderer.enabled = true;
						hit.transform.parent.FindChild("Fastest").FindChild("Tick").renderer.enabled = false;
					}
					else if(hit.transform.name == "Fastest")
					{
						SaveLoad.SetQuality(0);
						QualitySettings.currentLevel = QualityLevel.Fast;
						
						hit.transform.FindChild("Tick").renderer.enabled = true;
						hit.transform.parent.FindChild("BestQuality").FindChild("Tick").renderer.enabled = false;
					}
					AudioSource.PlayClipAtPoint(tapButton, transform.position);
					break;
				case menuState.logo:
					// In the logo state only Start responds, and no tap sound plays.
					if(hit.transform.name == "Start")
					{
						GoToMainMenu();
					}
					break;
				
				}
			}	
		}
	}
	/// <summary>
	/// Called by name as Continue's fade callback, with the scene name as its parameter.
	/// </summary>
	public void GoToLevel(string level){
		Application.LoadLevel(level);
	}
	/// <summary>
	/// Loads through SaveLoad, which resets the midpoint flag first.
	/// </summary>
	public void GoToLevel1(){
		SaveLoad.LoadLevel("Cave 1Cutscene");
	}
	public void QuitGame(){
		Application.Quit();
	}
	
	/// <summary>
	/// HideButtons reads currentState to pick the group to hide, so the state changes after it; the
	/// move starts at 0.15 s and the new buttons arrive at 1.15 s.
	/// </summary>
	public void GoToAdventure(){
		HideButtons();
		currentState = menuState.adventureMenu;
		Invoke("MoveCamera", buttonMoveTime);
		Invoke("ShowButtons", buttonMoveTime+cameraMoveTime);
	}
	/// <summary>
	/// Same sequence, ending at the options anchor.
	/// </summary>
	public void GoToOptions(){
		HideButtons();
		currentState = menuState.options;
		Invoke("MoveCamera", buttonMoveTime);
		Invoke("ShowButtons", buttonMoveTime+cameraMoveTime);
	}
	/// <summary>
	/// Same sequence; when called from the logo, HideButtons also disables the Start prompt.
	/// </summary>
	public void GoToMainMenu(){
		HideButtons();
		currentState = menuState.mainMenu;
		Invoke("MoveCamera", buttonMoveTime);
		Invoke("ShowButtons", buttonMoveTime+cameraMoveTime);
	}
	/// <summary>
	/// Nothing is on screen yet, so the move starts at once, the logo buttons arrive at 1 s and the
	/// Start prompt at 1.15 s.
	/// </summary>
	public void GoToLogo(){
		currentState = menuState.logo;
		MoveCamera();
		Invoke("ShowButtons", cameraMoveTime);
		Invoke("ReadyToStart", cameraMoveTime+buttonMoveTime);
	}
	
	
	public void HideButtons(){
		// Plays the slide sound, tweens the current group to its OffScreen markers, then tidies
		// the anchors once the slide ends.
		AudioSource.PlayClipAtPoint(slideButtons, transform.position);
		switch(currentState)
		{
		case menuState.mainMenu:
			foreach(Transform t in mainMenuButtons)
			{
				iTween.MoveTo(t.gameObject, iTween.Hash("position", t.parent.FindChild("OffScreen").transform.position, "time",buttonMoveTime,"easetype",buttonEaseHide));
			}
			break;
			
		case menuState.adventureMenu:
			foreach(Transform t in adventureMenuButtons)
			{
				iTween.MoveTo(t.gameObject, iTween.Hash("position", t.parent.FindChild("OffScreen").transform.position, "time",buttonMoveTime,"easetype",buttonEaseHide));
			}
			break;
		case menuState.options:
			foreach(Transform t in optionsButtons)
			{
				iTween.MoveTo(t.gameObject, iTween.Hash("position", t.parent.FindChild("OffScreen").transform.position, "time",buttonMoveTime,"easetype",buttonEaseHide));
			}
			break;
		case menuState.logo:
			foreach(Transform t in logoButtons)
			{
				// The Start prompt disappears as soon as the logo begins to hide.
				start.gameObject.SetActive(false);
				iTween.MoveTo(t.gameObject, iTween.Hash("position", t.parent.FindChild("OffScreen").transform.position, "time",buttonMoveTime,"easetype",logoEase));
			}
			break;
		}
		Invoke("ChangeStateComplete", buttonMoveTime);
	}
	public void ShowButtons(){
		// Activates the current anchor, restores the labels and tweens the buttons to their
		// OnScreen markers.
		AudioSource.PlayClipAtPoint(slideButtons, transform.position);
		switch(currentState)
		{
		case menuState.mainMenu:
			mainMenuPos.gameObject.SetActive(true);
			foreach(Transform t in mainMenuButtons)
			{
				t.FindChild("ButtonText").renderer.enabled = true;
				iTween.MoveTo(t.gameObject, iTween.Hash("position", t.parent.FindChild("OnScreen").transform.position, "time",buttonMoveTime,"easetype",buttonEaseShow));
			}
			break;
			
		case menuState.adventureMenu:
			adventurePos.gameObject.SetActive(true);
			foreach(Transform t in adventureMenuButtons)
			{
				t.FindChild("ButtonText").renderer.enabled = true;
				iTween.MoveTo(t.gameObject, iTween.Hash("position", t.parent.FindChild("OnScreen").transform.position, "time",buttonMoveTime,"easetype",buttonEaseShow));
			}
			break;
		case menuState.options:
			optionsPos.gameObject.SetActive(true);
			foreach(Transform t in optionsButtons)
			{
				t.FindChild("ButtonText").renderer.enabled = true;
				iTween.MoveTo(t.gameObject, iTween.Hash("position", t.parent.FindChild("OnScreen").transform.position, "time",buttonMoveTime,"easetype",buttonEaseShow));
			}
			// Ticks are refreshed from the saved settings each time the options open, overwriting
			// their scene state.
			if(SaveLoad.GetVolume() == 1)
			{
				optionsButtons[0].transform.FindChild("Tick").renderer.enabled = true;
			}
			else
			{
				optionsButtons[0].transform.FindChild("Tick").renderer.enabled = false;
			}
			if(SaveLoad.GetQuality() == 0)
			{
				optionsButtons[0].transform.FindChild("Fastest").FindChild("Tick").renderer.enabled = true;
			}
			else
			{
				optionsButtons[0].transform.FindChild("BestQuality").FindChild("Tick").renderer.enabled = true;
			}
			break;
		case menuState.logo:
			logoPos.gameObject.SetActive(true);
			foreach(Transform t in logoButtons)
			{
				t.FindChild("ButtonText").renderer.enabled = true;
				// Logo buttons use the slower 0.3 s entry time.
				iTween.MoveTo(t.gameObject, iTween.Hash("position", t.parent.FindChild("OnScreen").transform.position, "time",logoEnterTime,"easetype",logoEase));
			}
			break;
		}
	}
	
	/// <summary>
	/// Runs 0.15 s after a hide, when currentState already names the new group, so every anchor but
	/// that one is switched off; ShowButtons switches the new one on later.
	/// </summary>
	void ChangeStateComplete(){
		if(currentState != menuState.mainMenu)
		{
			mainMenuPos.gameObject.SetActive(false);
		}
		if(currentState != menuState.adventureMenu)
		{
			adventurePos.gameObject.SetActive(false);
		}
		if(currentState != menuState.options)
		{
			optionsPos.gameObject.SetActive(false);
		}
		if(currentState != menuState.logo)
		{
			logoPos.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Enables the prompt, bobs its label 0.5 units along z and back every 0.5 s without end, and
	/// starts this object's audio, which Quit, StartNewGame and Continue stop.
	/// </summary>
	void ReadyToStart(){
		start.gameObject.SetActive(true);
		iTween.MoveAdd(start.transform.FindChild("ButtonText").gameObject, iTween.Hash("amount", new Vector3(0,0,-0.5f), "time", 0.5f, "looptype", "pingPong", "easetype", "easeInOutSine"));
		audio.Play();
	}
	
	/// <summary>
	/// Tweens this object's position and rotation to the anchor for currentState over one second;
	/// entering adventure or options also plays tapButton2.
	/// </summary>
	void MoveCamera(){
		switch(currentState)
		{
		case menuState.mainMenu:
			iTween.MoveTo(gameObject, iTween.Hash("position", mainMenuPos.position, "time", cameraMoveTime, "easetype", cameraEase));
			iTween.RotateTo(gameObject, iTween.Hash("rotation", mainMenuPos.eulerAngles, "time", cameraMoveTime, "easetype", cameraRotateEase));
			break;
		case menuState.adventureMenu:
			AudioSource.PlayClipAtPoint(tapButton2, transform.position);
			iTween.MoveTo(gameObject, iTween.Hash("position", adventurePos.position, "time", cameraMoveTime, "easetype", cameraEase));
			iTween.RotateTo(gameObject, iTween.Hash("rotation", adventurePos.eulerAngles, "time", cameraMoveTime, "easetype", cameraRotateEase));
			break;
		case menuState.options:
			AudioSource.PlayClipAtPoint(tapButton2, transform.position);
			iTween.MoveTo(gameObject, iTween.Hash("position", optionsPos.position, "time", cameraMoveTime, "easetype", cameraEase));
			iTween.RotateTo(gameObject, iTween.Hash("rotation", optionsPos.eulerAngles, "time", cameraMoveTime, "easetype", cameraRotateEase));
			break;
		case menuState.logo:
			iTween.MoveTo(gameObject, iTween.Hash("position", logoPos.position, "time", cameraMoveTime, "easetype", cameraEase));
			iTween.RotateTo(gameObject, iTween.Hash("rotation", logoPos.eulerAngles, "time", cameraMoveTime, "easetype", cameraRotateEase));
			break;
		case menuState.newGame:
			//nothing
			break;
		}
	}
	
	/// <summary>
	/// Fades to full cover over 2 s, then GoToLevel1 loads the first scene; setting newGame stops
	/// click handling.
	/// </summary>
	void StartNewGame(){
		iTween.CameraFadeSwap(camFadeTex);
		iTween.CameraFadeTo(iTween.Hash("amount", 1f, "time", 2f, "easetype","easeInCubic", "oncomplete","GoToLevel1", "oncompletetarget",gameObject));
		audio.Stop();
		currentState = menuState.newGame;
		
		GameObject enterLevelSFX = (GameObject)Instantiate(audioEnterLevel, transform.position, Quaternion.identity);
		// The enter-level sound object survives the scene load and is destroyed after its clip
		// length.
		DontDestroyOnLoad(enterLevelSFX);
		Destroy(enterLevelSFX, enterLevelSFX.audio.clip.length);
		// Position tweens over 2 s while rotation finishes in 1 s.
		iTween.MoveTo(gameObject, iTween.Hash("position", newGamePos.position, "time", 2f, "easetype","easeInQuad"));
		iTween.RotateTo(gameObject, iTween.Hash("rotation", newGamePos.eulerAngles, "time", 1f, "easetype", cameraRotateEase));
	}
	
	/// <summary>
	/// Same exit pattern over 1 s, ending in GoToLevel with the scene name LevelsMenu.
	/// </summary>
	void Continue(){
		audio.Stop();
		iTween.CameraFadeSwap(camFadeTex);
		iTween.CameraFadeTo(iTween.Hash("amount", 1f, "time", 1f, "easetype","easeInCubic", "oncomplete","GoToLevel", "oncompletetarget",gameObject, "oncompleteparams", "LevelsMenu"));
		currentState = menuState.newGame;
		AudioSource.PlayClipAtPoint(tapButton2, transform.position);
		iTween.MoveTo(gameObject, iTween.Hash("position", continuePos.position, "time", 1f, "easetype","easeInSine"));
		iTween.RotateTo(gameObject, iTween.Hash("rotation", continuePos.eulerAngles, "time", 1f, "easetype", cameraRotateEase));
	}
}
