/*
 * Plays the level without a player: it resets the host, loads build index 1 and steps frames,
 * reading the car's position, speed and action each frame. Because the host finds no contacts, the
 * loop itself sends the start, landing and finish triggers as the car passes them, and times its
 * tap, brake, jump and clear-screen clicks from those events. It logs each change and stops four
 * seconds after the finish, when the host quits, or after 3600 frames.
 */
using System;
using UnityEngine;

/// <summary>
/// Plays the engine player's part for one level: loads it as the menus do, steps frames of 1/60 s,
/// clicks, holds and presses keys, and delivers the contacts that the engine's physics would.
/// </summary>
public static class Program {

	public static void Main(){
		Host.Reset("CoasterRide.prefs");
		Console.WriteLine("Saved before this run: highest level {0}", SaveLoad.GetHighestLevel());
		Level.Register();
		SaveLoad.LoadLevel(1);
		// The host carries out a requested load at the end of a frame, so this step builds the
		// level before the loop looks for the Player.
		Host.Step();

		bool arrived = false, tapped = false, cleared = false;
		float tapTime = 0, clearTime = 0, jumpTime = 0;
		action lastAction = action.onTrack;
		int lastMidPoint = -1;
		// 3600 frames of 1/60 s is one minute of game time at time scale 1.
		for (int frame = 0; frame < 60 * 60 && !Host.quit; frame++){
			Host.Step();
			CoasterCar car = GameObject.FindWithTag("Player").GetComponent<CoasterCar>();
			Vector3 position = car.transform.position;
			float time = Time.timeSinceLevelLoad;

			GameObject start = GameObject.FindWithTag("StartLevel");
			if (!arrived && position.x >= start.transform.position.x){
				arrived = true;
				Host.Trigger(start, car.gameObject);
				Console.WriteLine("{0,5:F1}s  reached the start: braking", time);
			}
			if (arrived && !tapped && car.speed == 0){
				tapped = true;
				tapTime = time;
				Host.Click(GameObject.Find("TapToStart"));
				Console.WriteLine("{0,5:F1}s  tapped TapToStart", time);
			}
			if (tapped && !cleared){
				// Brakes for half a second, then jumps where the track climbs.
				if (time > tapTime + 1.0f && time < tapTime + 1.5f) Host.Hold(KeyCode.Space);
				else Host.Release(KeyCode.Space);
				// A jumpTime of 0 means no jump yet, so Return is held once, from the first frame
				// past x 45, and released 0.2 s later.
				if (jumpTime == 0 && position.x > 45){
					jumpTime = time;
					Host.Hold(KeyCode.Return);
				}
				else if (jumpTime > 0 && time > jumpTime + 0.2f) Host.Release(KeyCode.Return);
			}
			GameObject track = GameObject.Find("Track");
			// TrackY gives negative infinity off the trigger strip, so no landing is sent there; a
			// falling car within 0.2 above the track gets the track's trigger.
			if (car.currentAction == action.falling && position.y <= Level.TrackY(track.GetComponent<CoasterTrack>(), position.x) + 0.2f){
				Host.Trigger(car.gameObject, track);
			}
			GameObject finish = GameObject.Find("ReachFinish");
			if (!cleared && finish != null && position.x >= finish.transform.position.x){
				cleared = true;
				clearTime = time;
				Host.Trigger(finish, car.gameObject);
				Console.WriteLine("{0,5:F1}s  reached the finish: {1}", time, GameObject.Find("LevelClearGui") != null ? "level cleared" : "not cleared");
			}
			// Clicks at most once every 60 frames, starting a second after the finish, for as long
			// as the clear screen is still found.
			if (cleared && frame % 60 == 0 && GameObject.Find("LevelClearGui") != null && time > clearTime + 1){
				Host.Click(GameObject.Find("LevelClearGui"));
				Console.WriteLine("{0,5:F1}s  clicked LevelClearGui", time);
			}

			if (car.currentAction != lastAction){
				Console.WriteLine("{0,5:F1}s  {1} -> {2} at {3}", time, lastAction, car.currentAction, position);
				lastAction = car.currentAction;
			}
			if (SaveLoad.GetMidPointReached() != lastMidPoint){
				lastMidPoint = SaveLoad.GetMidPointReached();
				Console.WriteLine("{0,5:F1}s  checkpoint saved: {1}", time, lastMidPoint);
			}
			if (frame % 60 == 0){
				Console.WriteLine("{0,5:F1}s  car at {1} speed {2:F1} {3}", time, position, car.speed, car.currentAction);
			}
			if (cleared && time > clearTime + 4){
				break;
			}
		}
		Console.WriteLine("Outcome: {0}; highest level saved {1}, checkpoint {2}", cleared ? "level cleared" : "level not cleared",
			SaveLoad.GetHighestLevel(), SaveLoad.GetMidPointReached());
	}
}
