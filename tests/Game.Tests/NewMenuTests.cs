/*
 * Tests the sliding main menu. Build puts a NewMenu on the camera with an anchor per screen and
 * each group of buttons in slots beside its anchor. Open loads the menu, waits 1.2 and clicks
 * Start, and To clicks a button and waits 1.4 for the move. Scenes register as MainMenu 0, the
 * first cutscene 1 and LevelsMenu 2.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class NewMenuTests {

	NewMenu menu;

	static Transform Anchor(string name, float x){
		return Level.Make(name, new Vector3(x, 0, -10)).transform;
	}

	// Each button in a slot of its own, between its OnScreen and OffScreen markers.
	static Transform[] Slots(Transform anchor, params string[] names){
		return names.Select((name, i) => {
			// Button i sits 2i − 4 across from its anchor, 2 up and 10 ahead. Its OffScreen marker
			// is 20 lower.
			Vector3 at = anchor.position + new Vector3(2 * i - 4, 2, 10);
			GameObject slot = Level.Make(name + "Slot", at, anchor.gameObject);
			Level.Make("OnScreen", at, slot);
			Level.Make("OffScreen", at + new Vector3(0, -20, 0), slot);
			GameObject button = Level.Button(name, Vector3.zero, slot);
			Level.Make("Tick", at, button).AddComponent<MeshRenderer>();
			return button.transform;
		}).ToArray();
	}

	void Build(){
		GameObject camera = Level.MainCamera(new Vector3(0, 0, -10));
		camera.AddComponent<AudioSource>();
		menu = camera.AddComponent<NewMenu>();
		menu.slideButtons = menu.tapButton = menu.tapButton2 = Level.Clip();
		menu.audioEnterLevel = Level.Sound("EnterLevel");
		menu.audioEnterLevel.audio.clip = Level.Clip(3);
		menu.camFadeTex = new Texture2D(1, 1);
		menu.logoPos = Anchor("LogoPos", 0);
		menu.mainMenuPos = Anchor("MainMenuPos", 20);
		menu.adventurePos = Anchor("AdventurePos", 40);
		menu.optionsPos = Anchor("OptionsPos", 60);
		// New game and continue share the adventure anchor's x of 40.
		menu.newGamePos = Anchor("NewGamePos", 40);
		menu.continuePos = Anchor("ContinuePos", 40);
		menu.logoButtons = Slots(menu.logoPos, "Logo");
		menu.start = Level.Button("Start", new Vector3(0, -2, 10), menu.logoPos.gameObject).transform;
		// Hidden at first; Open waits 1.2 before clicking it.
		menu.start.gameObject.SetActive(false);
		menu.mainMenuButtons = Slots(menu.mainMenuPos, "Adventure", "Options", "Quit");
		menu.adventureMenuButtons = Slots(menu.adventurePos, "StartNewGame", "Continue", "Back", "ClearSave", "SetSave");
		menu.optionsButtons = Slots(menu.optionsPos, "Sound", "Back");
		foreach (string quality in new string[] { "Fastest", "BestQuality" }){
			// The quality buttons are children of the Sound button, Fastest at x 0 and BestQuality
			// at x 2, each with its own Tick.
			GameObject button = Level.Button(quality, new Vector3(quality == "Fastest" ? 0 : 2, -2, 0), menu.optionsButtons[0].gameObject);
			Level.Make("Tick", button.transform.position, button).AddComponent<MeshRenderer>();
		}
	}

	void Open(){
		Host.Reset();
		Host.AddScene("MainMenu", Build);
		Host.AddScene("Cave 1Cutscene", () => { });
		Host.AddScene("LevelsMenu", () => { });
		Application.LoadLevel(0);
		Host.Step();
		Host.Run(1.2f);
		To("Start");
	}

	static void To(string button){
		Host.Click(GameObject.Find(button));
		Host.Run(1.4f);
	}

	static bool Ticked(string button){
		return GameObject.Find(button).transform.FindChild("Tick").renderer.enabled;
	}

	static Vector3 OnScreen(Transform button){
		return button.parent.FindChild("OnScreen").position;
	}

	[Fact]
	public void LogoThenMainMenuThenAdventureSavesAndANewGame(){
		Open();
		Assert.Equal(NewMenu.menuState.mainMenu, menu.currentState);
		Assert.Equal(menu.mainMenuPos.position, menu.transform.position);
		// After Start the camera is on the main menu anchor, its buttons sit at their OnScreen
		// markers and the logo anchor is switched off.
		Assert.All(menu.mainMenuButtons, b => Assert.Equal(OnScreen(b), b.position));
		Assert.False(menu.logoPos.gameObject.activeSelf);

		To("Adventure");
		Assert.Equal(menu.adventurePos.position, menu.transform.position);
		Assert.All(menu.adventureMenuButtons, b => Assert.Equal(OnScreen(b), b.position));
		// Moving to another screen sends the old screen's buttons off their OnScreen markers.
		Assert.All(menu.mainMenuButtons, b => Assert.NotEqual(OnScreen(b), b.position));
		Host.Click(GameObject.Find("SetSave"));
		Host.Step();
		Assert.Equal(SaveLoad.numberOfLevels, SaveLoad.GetHighestLevel());
		Host.Click(GameObject.Find("ClearSave"));
		Host.Step();
		// SetSave unlocks every level, and ClearSave deletes the HighestLevel key.
		Assert.False(PlayerPrefs.HasKey("HighestLevel"));

		SaveLoad.SetMidPointReached(3);
		Host.Click(GameObject.Find("StartNewGame"));
		Host.Run(0.3f);
		Assert.Equal(NewMenu.menuState.newGame, menu.currentState);
		Assert.Same(menu.camFadeTex, GameObject.Find("iTween Camera Fade").guiTexture.texture);
		Host.Run(2);
		Assert.Equal(1, Application.loadedLevel);
		// A new game clears the saved checkpoint, fades with camFadeTex and loads the cutscene,
		// index 1, within 2.3.
		Assert.Equal(0, SaveLoad.GetMidPointReached());
		Assert.NotNull(GameObject.Find("EnterLevel(Clone)"));
	}

	[Fact]
	public void OptionsTickSoundAndQualityThenBackAndQuit(){
		Open();
		To("Options");
		Assert.True(Ticked("Sound") && Ticked("Fastest"));

		Host.Click(GameObject.Find("Sound"));
		Host.Step();
		Assert.Equal(0, SaveLoad.GetVolume());
		Assert.Equal(0, AudioListener.volume);
		// Sound toggles the volume between 0 and 1, saving it and setting its tick to match.
		Assert.False(Ticked("Sound"));
		Host.Click(GameObject.Find("Sound"));
		Host.Step();
		Assert.Equal(1, AudioListener.volume);
		Assert.True(Ticked("Sound"));

		Host.Click(GameObject.Find("BestQuality"));
		Host.Step();
		Assert.Equal(1, SaveLoad.GetQuality());
		// The quality choices are exclusive: BestQuality saves 1 and sets Fantastic, and Fastest
		// sets Fast back.
		Assert.Equal(QualityLevel.Fantastic, QualitySettings.currentLevel);
		Assert.True(Ticked("BestQuality") && !Ticked("Fastest"));
		Host.Click(GameObject.Find("Fastest"));
		Host.Step();
		Assert.Equal(QualityLevel.Fast, QualitySettings.currentLevel);
		Assert.True(Ticked("Fastest") && !Ticked("BestQuality"));

		To("Back");
		Assert.Equal(NewMenu.menuState.mainMenu, menu.currentState);
		Assert.Equal(menu.mainMenuPos.position, menu.transform.position);
		Host.Click(GameObject.Find("Quit"));
		Host.Run(0.2f);
		// Quit takes effect between 0.2 and 0.4 after the click.
		Assert.False(Host.quit);
		Host.Run(0.2f);
		Assert.True(Host.quit);
	}

	[Fact]
	public void ContinueOpensTheLevelsMap(){
		Open();
		To("Adventure");
		Host.Click(GameObject.Find("Continue"));
		// Continue loads the levels map, index 2, within 1.3.
		Host.Run(1.3f);
		Assert.Equal(2, Application.loadedLevel);
	}
}
