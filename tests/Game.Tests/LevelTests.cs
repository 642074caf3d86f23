/*
 * Plays through level one's scripted flow with the Play helpers. It covers the fade-in and slow
 * automatic start, the StartLevel stop and tap, midpoint checkpoints kept in SaveLoad, the finish
 * and its clear screen, the EndLevel and EndLastLevel exits, and the pause menu. Node reads
 * positions from the scene's Track object, so expectations follow the track's layout.
 */
using UnityEngine;
using Xunit;

public class LevelTests {

	static Vector3 Node(int i){
		return GameObject.Find("Track").GetComponent<CoasterTrack>().nodes[i].transform.position;
	}

	[Fact]
	public void StartFadesInRunsTheCarSlowlyAndWaitsForATapThenCheckpointsAreSaved(){
		CoasterCar car = Play.Level1();
		GameObject fade = GameObject.Find("iTween Camera Fade");
		Assert.True(fade.guiTexture.color.a > 0.9f);
		Assert.True(car.autoControl);
		Assert.Equal(10, car.speed);
		Assert.Null(GameObject.Find("TapToStart"));
		Host.Run(1);
		Assert.True(fade == null);

		GameObject start = GameObject.FindWithTag("StartLevel");
		Host.Trigger(start, car.gameObject);
		// Triggering StartLevel brakes the car, marks the trigger ready and turns its collider
		// off.
		Assert.True(car.braking && start.GetComponent<StartLevel>().readyToStart);
		Assert.False(start.collider.enabled);
		Play.Until(() => car.speed == 0);
		// Four more seconds after stopping let the camera settle on the CamMoveTo child. Only then
		// is TapToStart present to click.
		Host.Run(4);
		Assert.Equal(start.transform.FindChild("CamMoveTo").position, Camera.main.transform.position);

		Host.Click(GameObject.Find("TapToStart"));
		Host.Step();
		Assert.False(car.autoControl || car.braking);
		// The tap hands control to the player with track speeds from 16 to 22.
		Assert.Equal(16, car.minTrackSpeed);
		Assert.Equal(22, car.maxTrackSpeed);
		Assert.Null(GameObject.Find("TapToStart"));

		MidPoint marker = GameObject.Find("MidPoint(Clone)").GetComponent<MidPoint>();
		Assert.Equal(Node(3), marker.transform.position);
		// The checkpoint marker sits at node 3. Index 1 is saved from the start and becomes 2 once
		// the car passes the marker.
		Assert.Equal(1, SaveLoad.GetMidPointReached());
		Play.Until(() => SaveLoad.GetMidPointReached() == 2);
		Assert.True(marker.reached && marker.lightBulb.activeSelf);
		Assert.True(car.transform.position.x >= Node(3).x);
	}

	// A saved index past the checkpoints falls back to the last one.
	[Theory]
	[InlineData(2)]
	[InlineData(9)]
	public void ASavedCheckpointStartsTheCarThereBrakedWithoutTheIntro(int saved){
		Play.Level1();
		SaveLoad.SetMidPointReached(saved);
		// Reloading with index 2 saved puts the car at node 3 with braking on. There is no fade,
		// StartLevel is already off and the marker is already reached. TapToStart comes after
		// about a second.
		Application.LoadLevel(1);
		Host.Step();
		Host.Step();
		CoasterCar car = Play.Car;

		Assert.Equal(Node(3), car.transform.position);
		Assert.True(car.braking);
		Assert.Null(GameObject.Find("iTween Camera Fade"));
		Assert.False(GameObject.FindWithTag("StartLevel").collider.enabled);
		Assert.True(GameObject.Find("MidPoint(Clone)").GetComponent<MidPoint>().reached);
		Host.Run(1.1f);
		Assert.NotNull(GameObject.Find("TapToStart"));
	}

	[Fact]
	public void ADyingCarPassesACheckpointUnsaved(){
		CoasterCar car = Play.Started();
		car.currentAction = action.dying;
		// Moved past the checkpoint to node 4 while dying, the car leaves the saved index at 1.
		car.transform.position = Node(4);
		Host.Run(0.5f);
		Assert.Equal(1, SaveLoad.GetMidPointReached());
	}

	[Fact]
	public void FinishSavesTheLevelBrakesShowsTheClearGuiAndContinueRunsOnSlowly(){
		CoasterCar car = Play.Started();
		GameObject finish = GameObject.Find("ReachFinish");
		// At the top of the downhill from node 2, where the car can reach the limits that Continue sets.
		finish.transform.position = Node(2);
		Play.Until(() => car.transform.position.x >= finish.transform.position.x);
		Host.Trigger(finish, car.gameObject);

		// Finishing the first level records 1 as the highest level and leaves a LevelInfo flagged
		// as new.
		Assert.Equal(1, SaveLoad.GetHighestLevel());
		PassToLevelMenu info = GameObject.Find("LevelInfo").GetComponent<PassToLevelMenu>();
		Assert.True(info.newLevelReached);
		Assert.Equal(1, info.currentLevel);
		Assert.True(car.autoControl && car.braking);
		Host.Run(1);
		Host.Click(GameObject.Find("LevelClearGui"));
		Host.Step();
		Assert.Null(GameObject.Find("LevelClearGui"));
		Assert.Null(GameObject.Find("ReachFinish"));
		Host.Step();
		// After Continue the car runs on by itself from speed 10, reaching 12 a second later.
		Assert.Equal(10, car.speed);
		Host.Run(1);
		Assert.Equal(12, car.speed);

		Application.LoadLevel(0);
		Host.Step();
		Assert.NotNull(GameObject.Find("LevelInfo"));
	}

	[Fact]
	public void ALevelClearedBeforeIsNotNewAndASecondEntryIsIgnored(){
		CoasterCar car = Play.Started();
		SaveLoad.SetHighestLevel(5);
		GameObject finish = GameObject.Find("ReachFinish");
		Host.Trigger(finish, car.gameObject);
		Host.Step();
		// The second trigger, one step later, adds no second LevelInfo, and the stored 5 is not
		// lowered to 1.
		Host.Trigger(finish, car.gameObject);

		Assert.Equal(5, SaveLoad.GetHighestLevel());
		Assert.False(GameObject.Find("LevelInfo").GetComponent<PassToLevelMenu>().newLevelReached);
		Assert.Equal(1, Play.Count("LevelInfo"));
	}

	[Fact]
	public void EndLevelSlidesTheBlackScreenAndLoadsTheLevelsMap(){
		CoasterCar car = Play.Level1();
		// Registered after Play.Level1's scenes, LevelsMenu takes index 2, which the exit loads
		// within 0.6.
		Host.AddScene("LevelsMenu", () => { });
		GameObject end = Level.Make("EndLevel", Vector3.zero);
		end.AddComponent<EndLevel>();
		Host.Trigger(end, car.gameObject);

		Assert.True(GameObject.FindWithTag("BlackScreenEnd").renderer.enabled);
		Host.Run(0.6f);
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void EndLastLevelFadesToWhiteThenFinishedGameFadesBackToTheMenu(){
		CoasterCar car = Play.Level1();
		Host.AddScene("FinishedGame", () => {
			GameObject text = Level.Make("TheEnd", Vector3.zero);
			text.AddComponent<MeshRenderer>().material = new Material();
			text.AddComponent<FinishedGame>();
		});
		EndLastLevel last = Level.Make("EndLastLevel", Vector3.zero).AddComponent<EndLastLevel>();
		last.camFadeWhite = new Texture2D(1, 1);
		last.camPosition = Level.Make("CamPosition", new Vector3(100, 20, 0)).transform;
		last.fireworksAudio = Level.Sound("Fireworks");
		// Waiting 1 lets level one's own fade finish, so the fade found after the trigger is the
		// white one.
		Host.Run(1);
		Host.Trigger(last.gameObject, car.gameObject);

		Assert.Same(last.camFadeWhite, GameObject.Find("iTween Camera Fade").guiTexture.texture);
		Assert.True(car.autoControl);
		Host.Run(1.1f);
		Assert.NotNull(GameObject.Find("Fireworks(Clone)"));
		// About 8.2 after the trigger, FinishedGame at index 2 is loaded, and the highest level
		// stays 1.
		Host.Run(7.1f);
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(1, SaveLoad.GetHighestLevel());

		Host.Step();
		Material text = GameObject.Find("TheEnd").renderer.material;
		// TheEnd fades in from under 0.1 to full over 4.1, and 6.1 later the main menu loads.
		Assert.True(text.color.a < 0.1f);
		Host.Run(4.1f);
		Assert.Equal(1, text.color.a);
		Host.Run(6.1f);
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void EscapePausesEverythingAndResumeUndoesIt(){
		CoasterCar car = Play.Started();
		GameObject fade = iTween.CameraFadeAdd();
		Host.Hold(KeyCode.Escape);
		Host.Step();
		Host.Release(KeyCode.Escape);

		// Pausing stops time and sound, hides the camera fade and shows Resume. The car does not
		// move during the next 0.5.
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(0, AudioListener.volume);
		Assert.True(car.paused);
		Assert.False(fade.guiTexture.enabled);
		Assert.NotNull(GameObject.Find("Resume"));
		Vector3 position = car.transform.position;
		Host.Run(0.5f);
		Assert.Equal(position, car.transform.position);

		Host.Click(GameObject.Find("Resume"));
		Host.Step();
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(1, AudioListener.volume);
		Assert.False(car.paused);
		Assert.True(fade.guiTexture.enabled);
		Assert.Null(GameObject.Find("Resume"));
		// Resume records the unpause time as the time since the level loaded.
		Assert.Equal(Time.timeSinceLevelLoad, car.lastUnpauseTime);
		Host.Step();
		Assert.True(car.transform.position.x > position.x);
	}

	[Fact]
	public void RetryReloadsTheLevelAndEndGameLoadsTheMainMenu(){
		CoasterCar car = Play.Started();
		Host.Hold(KeyCode.Space);
		Host.Step();
		Host.Release(KeyCode.Space);
		Assert.NotNull(GameObject.Find("CartBrake(Clone)"));
		Host.Hold(KeyCode.Escape);
		Host.Step();
		Host.Release(KeyCode.Escape);
		Host.Click(GameObject.Find("Retry"));
		Host.Step();
		Assert.True(car == null);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(1, Time.timeScale);

		// The brake sound's timed Destroy falls due after the reload removed it.
		Host.Run(0.6f);
		Host.Hold(KeyCode.Escape);
		Host.Step();
		Host.Click(GameObject.Find("EndGame"));
		Host.Step();
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(1, Time.timeScale);
		// EndGame returns to the main menu with time scale 1 and the saved volume restored.
		Assert.Equal(SaveLoad.GetVolume(), AudioListener.volume);
	}
}
