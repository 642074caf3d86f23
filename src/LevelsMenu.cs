/*
 * Drives the level-select map. It unlocks level markers and the track segments between them from
 * saved progress, moves the camera and a pointer along the track between levels, and starts the
 * chosen level or returns to the main menu. Clicks are read by raycast in Update only after a
 * button slide-in has finished. The pointer runs along the track's node curves using bezierTime,
 * velocity and currentNode. When a leg ends, Update calls one of three arrival handlers, chosen by
 * normalPointer and newLevelReached. Arriving from a finished level runs a timed Invoke sequence
 * that can reveal a newly unlocked level.
 */
using UnityEngine;

public class LevelsMenu : MonoBehaviour {
	
	Ray ray;
	RaycastHit hit;
	
	public Transform[] levels;
	
	private int yOffset;
	/// <summary>
	/// Every camera target from GetCamPos gets this fixed z.
	/// </summary>
	private int zPosition = -23; // position of camera
	string easePointer = "linear";
	float pointerSpeed = 10.0f;
	private int focusLevel;
	/// <summary>
	/// Used both as the slide-out time in HideButtons and as the delay before EnterLevel, so the
	/// fade starts once the buttons are off screen.
	/// </summary>
	float moveButtonTime = 0.3f;
	
	/// <summary>
	/// Set by Ready when a ShowButtons slide-in completes; until then clicks are ignored.
	/// </summary>
	bool ready = false;
	/// <summary>
	/// False while the scripted arrival from a finished level runs; it selects which arrival
	/// handler Update calls when the pointer stops.
	/// </summary>
	bool normalPointer = true;
	
	public GameObject[] buttons;
	public GameObject backButton;
	public GameObject rightButton;
	public GameObject leftButton;
	public GameObject mapPointer;
	
	int pointerZOffset;	
	
	int highestActiveButton;
	
	public AudioClip tapButton;
	public AudioClip slideButtons;
	public AudioClip newTrackAudio;
	public AudioClip newLevelAudio;
	public AudioClip playerMove;
	public AudioClip playerArrive;
	public GameObject audioEnterLevel;
	
	public Texture2D camFadeBlack;
	public Texture2D camFadeWhite;

	/// <summary>
	/// True while the pointer travels, which blocks Left, Right and Play; Back stays usable.
	/// </summary>
	bool movementOff = false;

	public MapTrack track;
	/// <summary>
	/// Position along the current node's curve: 0 at its start level and 1 at its end level.
	/// </summary>
	public float bezierTime;
	public float speed;
	/// <summary>
	/// Rate of change of bezierTime per second. Zero means the pointer is idle; a negative value
	/// runs it back toward a lower level.
	/// </summary>
	private float velocity;
	/// <summary>
	/// Index of the track node the pointer is on; node i joins level i to level i + 1.
	/// </summary>
	private int currentNode;
	private bool newLevelReached = false;
	
	public GameObject mapTrackEffect;
	
	// Use this for initialization
	void Start () {
		
		// Buttons start at their sibling OffScreen marker so ShowButtons can slide them in.
		foreach (GameObject button in buttons){
			button.transform.position = button.transform.parent.FindChild("OffScreen").position;
		}
		
		// Clamps to the last marker index. With four levels and a saved highest level of 4,
		// highestActiveButton is 3.
		if (SaveLoad.GetHighestLevel() < SaveLoad.numberOfLevels){
			highestActiveButton = SaveLoad.GetHighestLevel();
		}
		else {
			highestActiveButton = SaveLoad.numberOfLevels-1;
		}
		for (int i = 0; i <= highestActiveButton; i++){
			levels[i].gameObject.SetActive(true);
		}
		// There is one node fewer than markers, since each node links a level to the next.
		for (int i = 0; i <= highestActiveButton-1; i++){
			track.nodes[i].gameObject.SetActive(true);
		}
		// The newest unlocked marker is switched to white only while some level is still locked.
		if (SaveLoad.GetHighestLevel() < SaveLoad.numberOfLevels){
			levels[highestActiveButton].GetComponentInChildren<LevelButton>().ChangeToWhite();
		}
	

		
		// if coming from "normal" levels
		if (GameObject.Find("LevelInfo")){
			iTween.CameraFadeAdd();
			iTween.CameraFadeFrom(
				iTween.Hash(
					"amount", 1.0f,
					"time", 0.7f,
					"easetype", "linear"
				)
			);
			
			GameObject levelInfo = GameObject.Find("LevelInfo");
			PassToLevelMenu levelData = levelInfo.GetComponent<PassToLevelMenu>();
			
			// The passed level number is 1-based; marker indices are 0-based.
			focusLevel = levelData.currentLevel - 1;
			

			if (levelData.newLevelReached == true){
				// The newest marker and the node leading to it are hidden so that ActivateNewLevel
				// and ActivateNewTrack can reveal them. After 5 s the pointer moves forward to it.
				levels[highestActiveButton].gameObject.SetActive(false);
				track.nodes[highestActiveButton-1].gameObject.SetActive(false);
				
				transform.position = GetCamPos(focusLevel);
				normalPointer = false;
				newLevelReached = true;
				Invoke("ActivateNewLevel",2.5f);
				Invoke("ChangeFocusNewLevel",5.0f);
			}
			else{
				transform.position = GetCamPos(focusLevel);
				normalPointer = false;
				newLevelReached = false;
				// Without a new level, the pointer still steps one level forward after 2.5 s.
				Invoke("ChangeFocusNewLevel",2.5f);
			}
			
			mapPointer.transform.position = new Vector3(levels[focusLevel].transform.position.x,
											levels[focusLevel].transform.position.y,
											levels[focusLevel].transform.position.z+pointerZOffset
											);
			// Removing the carrier means a later load of this scene without it takes the
			// fresh-entry branch below.
			Destroy(levelInfo);
		}
		else {
			iTween.CameraFadeAdd();
			iTween.CameraFadeSwap(camFadeWhite);
			iTween.CameraFadeFrom(
				iTween.Hash(
					"amount", 1.0f,
					"time", 0.7f,
					"easetype", "linear"
				)
			);
			
			// Focuses the newest unlocked level, or the first one once every level is done.
			if (SaveLoad.GetHighestLevel() < SaveLoad.numberOfLevels){
				focusLevel = SaveLoad.GetHighestLevel();
			}
			else{
				focusLevel = 0;
			}
			// CheckMoveButtons runs before ShowButtons so that only buttons valid for this focus
			// slide in.
			CheckMoveButtons();
			transform.position = GetCamPos(focusLevel);
			ShowButtons();
			mapPointer.transform.position = new Vector3(levels[focusLevel].transform.position.x,
											levels[focusLevel].transform.position.y,
											levels[focusLevel].transform.position.z+pointerZOffset
											);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if (ready){
			if (Input.GetMouseButtonDown(0)){
				ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				
				if (Physics.Raycast(ray, out hit)){
					// Left, Right and Play are ignored while the pointer is moving.
					if (!movementOff && hit.transform.name == "Right"){
						ChangeFocus(focusLevel+1,1f);
					}
					else if (!movementOff && hit.transform.name == "Left"){
						ChangeFocus(focusLevel-1,1f);				
					}
					else if (hit.transform.name == "Back"){
						AudioSource.PlayClipAtPoint(tapButton, transform.position);
						hit.transform.FindChild("ButtonText").renderer.enabled = false;
						HideButtons();
						iTween.CameraFadeSwap(camFadeBlack);
						// GoToMenu runs when the fade completes.
						iTween.CameraFadeTo(
							iTween.Hash(
								"amount", 1.0f,
								"time", 0.5f,
								"easetype", "linear",
								"oncomplete", "GoToMenu",
								"oncompletetarget", gameObject
							)
						);
						
					}
					else if (!movementOff && hit.transform.name == "Play"){
						hit.transform.FindChild("ButtonText").renderer.enabled = false;
						AudioSource.PlayClipAtPoint(tapButton, transform.position);
						HideButtons();
						// EnterLevel waits until the buttons have slid out.
						Invoke("EnterLevel",moveButtonTime);
					}
						
				}
				
			}
		}
		
		// Pointer animation runs whether or not input is ready.
		if (velocity != 0){
			bezierTime += Time.deltaTime * velocity;

			// Dropping below 0 ends a backward leg at the start of currentNode, which is the lower
			// level.
			if (bezierTime < 0){
				
				bezierTime = 0;
				velocity = 0;
				if (normalPointer == true){
					OnFocusedNormal();
				}
				else {
					if (newLevelReached == true){
						OnFocusedNewLevel();
					}
					else {
						OnFocusedNotNewLevel();
					}
				}
			} else if (bezierTime > 1){
				// Passing 1 ends a forward leg. Moving to the next node at t = 0 leaves the
				// pointer on the level at the end of the finished node.
				currentNode += 1;
				bezierTime = 0;
				velocity = 0;
				if (normalPointer == true){
					OnFocusedNormal();
				}
				else {
					if (newLevelReached == true){
						OnFocusedNewLevel();
					}
					else {
						OnFocusedNotNewLevel();
					}
				}
			}
			// SmoothStep eases the start and end of each leg. With speed 0.5, a leg lasts 2 s.
			mapPointer.transform.position = track.Interpolate(Mathf.SmoothStep(0, 1, bezierTime), currentNode);
		}
	}
	
	/// <summary>
	/// Moves the focus one step, clamped to the marker range, pans the camera there over the given
	/// time, and starts a pointer leg. Going down from level 3 to 2, currentNode becomes 2 and
	/// bezierTime starts at 1, so node 2 is walked backwards. Going up from 2 to 3 walks node 2
	/// forwards from 0.
	/// </summary>
	void ChangeFocus(int newFocus, float time){
		audio.Play();
		currentNode = focusLevel;
		if (newFocus > levels.Length-1) {
			focusLevel = levels.Length-1;
		}
		else if (newFocus < 0){
			focusLevel = 0;
		}
		else {
			focusLevel = newFocus;
		}
				
		iTween.MoveTo(gameObject,GetCamPos(focusLevel),time);
		if (focusLevel < currentNode){
			currentNode -= 1;
			bezierTime = 1;
			velocity = -speed;
		} else if (focusLevel > currentNode){
			bezierTime = 0;
			velocity = speed;
		} else {
			// Clamped onto the level it is on: a step back from the node's start arrives next frame.
			bezierTime = 0;
			velocity = -speed;
		}
		// Move buttons are updated for the new focus right away.
		movementOff = true;
		CheckMoveButtons();
		if (playerMove != null){
			AudioSource.PlayClipAtPoint(playerMove, transform.position);
		}
	}
	
	/// <summary>
	/// The marker grows in from zero width and depth while keeping its height; ActivateNewTrack
	/// follows 2 s later.
	/// </summary>
	void ActivateNewLevel(){
		if (newLevelAudio!= null){
			AudioSource.PlayClipAtPoint(newLevelAudio, transform.position);
		}
		levels[highestActiveButton].gameObject.SetActive(true);
		iTween.ScaleFrom(levels[highestActiveButton].gameObject, new Vector3(0,levels[highestActiveButton].localScale.y,0),1.0f);
		Invoke("ActivateNewTrack",2.0f);
	}
	
	void ActivateNewTrack(){
		if (newTrackAudio!= null){
			AudioSource.PlayClipAtPoint(newTrackAudio, transform.position);
		}
		// Effects spawn every 0.2 of t along the node leaving the focused level, and that node is
		// then shown.
		for (float step = 0; step <= 1; step += 0.2f){
			Instantiate(mapTrackEffect, track.Interpolate(step,focusLevel),Quaternion.Euler(180,0,0));
		}
		track.nodes[focusLevel].gameObject.SetActive(true);
	}
	
	void ChangeFocusNewLevel(){
		// Steps the pointer one level forward with a 2 s camera pan.
		ChangeFocus(focusLevel+1,2.0f);
		if (playerMove != null){
			AudioSource.PlayClipAtPoint(playerMove, transform.position);
		}
	}
	
	/// <summary>
	/// Arrival after the scripted step: the buttons come back, input unlocks, and later moves use
	/// the normal handler.
	/// </summary>
	void OnFocusedNewLevel(){
		ShowButtons();
		movementOff = false;
		normalPointer = true;
		newLevelReached = false;
		if (playerArrive != null){
			AudioSource.PlayClipAtPoint(playerArrive, transform.position);
		}
		
	}
	
	/// <summary>
	/// Same as OnFocusedNewLevel, but it leaves newLevelReached, which is already false on this
	/// path.
	/// </summary>
	void OnFocusedNotNewLevel(){
		ShowButtons();
		movementOff = false;
		normalPointer = true;
		if (playerArrive != null){
			AudioSource.PlayClipAtPoint(playerArrive, transform.position);
		}
	}
	
	/// <summary>
	/// Left and Right moves never hide the buttons, so arrival only unlocks movement.
	/// </summary>
	void OnFocusedNormal(){
		movementOff = false;
		if (playerArrive != null){
			AudioSource.PlayClipAtPoint(playerArrive, transform.position);
		}
	}
	
	void GoToMenu(){
		Application.LoadLevel("MainMenu");
	}
	
	/// <summary>
	/// Called by the fade in EnterLevel with focusLevel + 1, the 1-based level number.
	/// </summary>
	void GoToLevel(int level){
		SaveLoad.LoadLevel(level);
	}
	
	/// <summary>
	/// Hides the first button at the lowest level and the second at the highest unlocked level, not
	/// at the last marker.
	/// </summary>
	void CheckMoveButtons(){
		if (focusLevel <= 0){
			buttons[0].SetActive(false);
		}
		else {
			buttons[0].SetActive(true);
		}
		if (focusLevel >= highestActiveButton){
			buttons[1].SetActive(false);
		}
		else {
			buttons[1].SetActive(true);
		}
	}
	
	public void HideButtons(){
		AudioSource.PlayClipAtPoint(slideButtons, transform.position);
		foreach (GameObject button in buttons){
			iTween.MoveTo(
				button,
				iTween.Hash(
					"position",button.transform.parent.FindChild("OffScreen").transform.position,
					"time",moveButtonTime,
					"easetype","easeInBack"
				)
			);
		}
	}
	
	/// <summary>
	/// Only active buttons animate and fire Ready. Inactive ones are placed on screen directly, so
	/// they appear in position when CheckMoveButtons re-enables them.
	/// </summary>
	public void ShowButtons(){
		AudioSource.PlayClipAtPoint(slideButtons, transform.position);
		foreach (GameObject button in buttons){
			if (button.activeSelf){
				iTween.MoveTo(
				button,
				iTween.Hash(
					"position",button.transform.parent.FindChild("OnScreen").transform.position,
					"time",0.5f,
					"oncomplete","Ready",
					"oncompletetarget",gameObject,
					"easetype","easeOutQuad"
				)
				);
			}			
			else {
				button.transform.position = button.transform.parent.FindChild("OnScreen").transform.position;
			}
				
		}		
	}
	
	void Ready(){
		ready = true;
	}
	
	/// <summary>
	/// The camera target is the midpoint between the level's sibling CamPos and the marker. CamPos
	/// at (0, 0) and a marker at (10, 4) give (5, 2 + yOffset, -23).
	/// </summary>
	Vector3 GetCamPos(int level){
		Vector3 startPos = levels[level].transform.parent.FindChild("CamPos").position;
		Vector3 camPos = Vector3.Lerp(startPos, levels[level].transform.position,0.5f);
		return new Vector3(camPos.x,camPos.y+yOffset,zPosition);
	}
	
	void EnterLevel(){
		iTween.CameraFadeSwap(camFadeBlack);
		iTween.CameraFadeTo(
			iTween.Hash(
				"amount", 1.0f,
				"time", 0.5f,
				"easetype", "easeInCubic",
				"oncomplete", "GoToLevel",
				"oncompletetarget", gameObject,
				"oncompleteparams", focusLevel+1
			)
		);
		// The sound object survives the scene load and is destroyed when its clip ends.
		GameObject enterLevelSFX = Instantiate(audioEnterLevel, transform.position, Quaternion.identity) as GameObject;
		DontDestroyOnLoad(enterLevelSFX);
		Destroy(enterLevelSFX, enterLevelSFX.audio.clip.length);
	}
}
