/*
 * Draws an immediate-mode main menu and level list over a background and logo, switching between
 * them through currentState. Buttons start levels through SaveLoad.LoadLevel, open the level list,
 * or quit. Escape quits from the main menu and returns from the list.
 */
using UnityEngine;

public class Menu : MonoBehaviour {
	
	public Texture2D background;
	public Texture2D logo;
	
	public GUISkin guiSkin;
	
	int buttonWidth; 
	int buttonHeight;
	
	public menuState currentState;
	
	int highestLevel = 1;
	
	public enum menuState {
		mainMenu,
		levels,
		options
	};

	// Use this for initialization
	void Start () {
		// Buttons are half the screen wide and a sixth tall, so rows at buttonHeight times 1 to 5
		// fill everything below the top sixth. On a 1280 by 720 screen, each is 640 by 120.
		buttonWidth = Screen.width/2;
		buttonHeight = Screen.height/6;
	}
	
	void OnGUI() {
		
		if (background != null){
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background);
		}
		if (logo != null){
			// The logo is a 200-pixel square, centred horizontally and 30 pixels from the top.
			GUI.DrawTexture(new Rect(Screen.width / 2 - 100, 30, 200, 200), logo);
		}
		
		GUI.skin = guiSkin;
		switch (currentState){
		
		case menuState.mainMenu:
			// Start always opens level 1; continue goes to the level list.
			if (GUI.Button(new Rect (Screen.width/2 - buttonWidth/2, buttonHeight, buttonWidth, buttonHeight),"startButton")){
				SaveLoad.LoadLevel(1);
			}
			
			if (GUI.Button(new Rect (Screen.width/2 - buttonWidth/2, buttonHeight*2, buttonWidth, buttonHeight),"continueButton")){
				GoToLevels();
			}
			if (GUI.Button(new Rect (Screen.width/2 - buttonWidth/2, buttonHeight*3, buttonWidth, buttonHeight),"options")){
				
			}
			if (GUI.Button(new Rect (Screen.width/2 - buttonWidth/2, buttonHeight*4, buttonWidth, buttonHeight),"quit")){
				Application.Quit();
			}
			
			// Escape (Android back) quits from the main menu but only returns from the level list.
			// OnGUI runs several times a frame, so the key is taken in the repaint alone, once.
			if (Input.GetKeyDown(KeyCode.Escape) && Event.current.type == EventType.Repaint){
				Application.Quit();
			}
			break;
			
		case menuState.levels:
			if (GUI.Button(new Rect (Screen.width/2 - buttonWidth/2, buttonHeight, buttonWidth, buttonHeight),"Level 1")){
				SaveLoad.LoadLevel(1);
			}
			if (GUI.Button(new Rect (Screen.width/2 - buttonWidth/2, buttonHeight*2, buttonWidth, buttonHeight),"Level 2")){
				SaveLoad.LoadLevel(2);
			}
			if (GUI.Button(new Rect (Screen.width/2 - buttonWidth/2, buttonHeight*3, buttonWidth, buttonHeight),"Level 3")){
				SaveLoad.LoadLevel(3);
			}
			if (GUI.Button(new Rect (Screen.width/2 - buttonWidth/2, buttonHeight*4, buttonWidth, buttonHeight),"Level 4")){
				SaveLoad.LoadLevel(4);
			}
			if (GUI.Button(new Rect (Screen.width/2 - buttonWidth/2, buttonHeight*5, buttonWidth, buttonHeight),"Back")){
				GoToMainMenu();
			}
			
			if (Input.GetKeyDown(KeyCode.Escape) && Event.current.type == EventType.Repaint){
				GoToMainMenu();
			}
			break;
		}

	}
	
	public void GoToLevels(){
		// PlayerPrefs.GetInt returns 0 when the key has never been saved.
		highestLevel = PlayerPrefs.GetInt("HighestLevel");
		currentState = menuState.levels;
	}

	public void GoToMainMenu(){
		currentState = menuState.mainMenu;
	}
}
