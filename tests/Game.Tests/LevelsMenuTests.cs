/*
 * Tests the levels map. Build runs when Open loads the LevelsMenu scene. It puts a LevelsMenu on
 * the camera with one inactive level spot per SaveLoad.numberOfLevels, a MapTrack through the
 * spots with hidden nodes, and four buttons in slots with OnScreen and OffScreen markers. Open
 * first stores the highest level and, for the after-clear path, a LevelInfo. Scenes register as
 * MainMenu 0, Cave 1 to 4 as indices 1 to 4, and LevelsMenu 5.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelsMenuTests {

	LevelsMenu menu;
	/// <summary>
	/// Shared by every button, so tests can compare materials by reference.
	/// </summary>
	Material white = new Material(), blue = new Material();

	void Build(){
		GameObject camera = Level.MainCamera(new Vector3(0, 0, -23));
		camera.AddComponent<AudioSource>();
		menu = camera.AddComponent<LevelsMenu>();
		menu.tapButton = menu.slideButtons = Level.Clip();
		menu.audioEnterLevel = Level.Sound("EnterLevel");
		menu.camFadeBlack = menu.camFadeWhite = new Texture2D(1, 1);
		menu.mapTrackEffect = Host.Prefab("Effect");
		menu.mapTrackEffect.AddComponent<MapTrackEffect>();
		menu.mapPointer = Level.Make("MapPointer", Vector3.zero);
		menu.mapPointer.AddComponent<MapPointer>();
		menu.speed = 2;

		GameObject map = Level.Make("Map", Vector3.zero);
		Level.Make("CamPos", new Vector3(0, -6, 0), map);
		// Level i sits at x 10i with y alternating 0 and 1, so level 3 is at (30, 1, 0).
		Vector3[] places = Enumerable.Range(0, SaveLoad.numberOfLevels).Select(i => new Vector3(10 * i, i % 2, 0)).ToArray();
		menu.levels = places.Select(p => {
			GameObject level = Level.Make("Level", p, map);
			LevelButton button = Level.Make("Button", p, level).AddComponent<LevelButton>();
			button.white = white;
			button.blue = blue;
			Level.Make("Sphere", p, button.gameObject).AddComponent<MeshRenderer>();
			level.SetActive(false);
			return level.transform;
		}).ToArray();

		GameObject track = Level.Make("MapTrack", Vector3.zero);
		// The track object stays inactive until its nodes are added and hidden.
		track.SetActive(false);
		menu.track = track.AddComponent<MapTrack>();
		menu.track.circuit = false;
		menu.track.numDrawSegments = 10;
		menu.track.Sleeper = Host.Prefab("Sleeper").transform;
		Level.Nodes(menu.track, places);
		foreach (Node node in menu.track.nodes) node.gameObject.SetActive(false);
		track.SetActive(true);

		menu.buttons = new string[] { "Left", "Right", "Play", "Back" }.Select((name, i) => {
			GameObject slot = Level.Make(name + "Slot", Vector3.zero, camera);
			// The slots sit at local x −3, −1, 1 and 3.
			slot.transform.localPosition = new Vector3(2 * i - 3, -2, 8);
			Level.Make("OnScreen", slot.transform.position, slot);
			Level.Make("OffScreen", slot.transform.position + new Vector3(0, -10, 0), slot);
			return Level.Button(name, Vector3.zero, slot);
		}).ToArray();
	}

	// Opened from the main menu, or after a level was cleared.
	void Open(int highestLevel, int clearedLevel = 0, bool newLevel = false){
		Host.Reset();
		SaveLoad.SetHighestLevel(highestLevel);
		if (clearedLevel > 0){
			PassToLevelMenu info = new GameObject("LevelInfo").AddComponent<PassToLevelMenu>();
			info.currentLevel = clearedLevel;
			info.newLevelReached = newLevel;
		}
		foreach (string scene in new string[] { "MainMenu", "Cave 1", "Cave 2", "Cave 3", "Cave 4" }) Host.AddScene(scene, () => { });
		Host.AddScene("LevelsMenu", Build);
		Application.LoadLevel("LevelsMenu");
		Host.Step();
		Host.Step();
	}

	Vector3 Place(int i){
		return menu.levels[i].position;
	}

	void Click(string button){
		Host.Click(GameObject.Find(button));
		Host.Step();
	}

	[Fact]
	public void FromTheMainMenuTheNewestLevelIsFocusedTheFocusMovesAndPlayLoadsIt(){
		Open(3);
		// With highest level 3, levels 0 to 3 and track node 2 show. Level 3 is white and focused,
		// with the camera at half its x, which is 15.
		Assert.True(menu.levels.Take(4).All(l => l.gameObject.activeSelf));
		Assert.False(menu.levels[4].gameObject.activeSelf);
		Assert.True(menu.track.nodes[2].gameObject.activeSelf);
		Assert.False(menu.track.nodes[3].gameObject.activeSelf);
		Assert.Same(white, menu.levels[3].FindChild("Button").FindChild("Sphere").renderer.material);
		Assert.Equal(Place(3), menu.mapPointer.transform.position);
		Assert.Equal((Place(3).x + 0) / 2, menu.transform.position.x);
		Assert.True(menu.buttons[0].activeSelf);
		// On the newest level Left shows and Right is hidden.
		Assert.False(menu.buttons[1].activeSelf);

		Host.Run(0.6f);
		Click("Left");
		Host.Run(1.1f);
		Assert.Equal(Place(2), menu.mapPointer.transform.position);
		Assert.Equal(Place(2).x / 2, menu.transform.position.x, 3);
		Assert.True(menu.buttons[1].activeSelf);

		SaveLoad.SetMidPointReached(2);
		Click("Play");
		Host.Run(1);
		// Play on level 2 loads scene index 3 and clears the saved checkpoint.
		Assert.Equal(3, Application.loadedLevel);
		Assert.Equal(0, SaveLoad.GetMidPointReached());
	}

	[Fact]
	public void AfterANewLevelItGrowsInItsTrackAppearsAndThePointerMovesToIt(){
		Open(3, 3, true);
		// The LevelInfo is used up. The new level and its track node start hidden, with the
		// pointer on the previous level.
		Assert.Null(GameObject.Find("LevelInfo"));
		Assert.False(menu.levels[3].gameObject.activeSelf || menu.track.nodes[2].gameObject.activeSelf);
		Assert.Equal(Place(2), menu.mapPointer.transform.position);

		// The level appears, scaled below full size, by 2.6. Its node and 5 or 6 track effects
		// appear by 4.6, and the pointer reaches it by 6.1.
		Host.Run(2.6f);
		Assert.True(menu.levels[3].gameObject.activeSelf);
		Assert.True(menu.levels[3].localScale.x < 1);
		Host.Run(2);
		Assert.True(menu.track.nodes[2].gameObject.activeSelf);
		Assert.InRange(Play.Count("Effect(Clone)"), 5, 6);
		Host.Run(1.5f);
		Assert.Equal(Place(3), menu.mapPointer.transform.position);

		Click("Back");
		Host.Run(0.6f);
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void WithEveryLevelDoneTheMapOpensOnTheFirstAndNoneIsWhite(){
		Open(SaveLoad.numberOfLevels);
		Assert.True(menu.levels.All(l => l.gameObject.activeSelf));
		Assert.Equal(Place(0), menu.mapPointer.transform.position);
		// With every level done, focus opens on the first level: Left is hidden and Right is
		// shown. The last level is not white until ChangeToBlue.
		Assert.False(menu.buttons[0].activeSelf);
		Assert.True(menu.buttons[1].activeSelf);
		LevelButton last = menu.levels[12].GetComponentInChildren<LevelButton>();
		Assert.NotSame(white, last.transform.FindChild("Sphere").renderer.sharedMaterial);
		last.ChangeToBlue();
		Assert.Same(blue, last.transform.FindChild("Sphere").renderer.material);
	}

	[Fact]
	public void AfterTheLastLevelTheFocusStaysOnItAndTheButtonsCome(){
		Open(SaveLoad.numberOfLevels, SaveLoad.numberOfLevels);
		Host.Run(3);
		// After the last level is cleared, the focus and camera stay on it.
		Assert.Equal(Place(12), menu.mapPointer.transform.position);
		Assert.Equal((Place(12).x + 0) / 2, menu.transform.position.x, 3);
		Host.Run(0.6f);
		Click("Back");
		Host.Run(0.6f);
		Assert.Equal(0, Application.loadedLevel);
	}
}
