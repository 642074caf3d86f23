/*
 * Drives the example level's car through a started ride, pressing keys, touches, triggers and
 * collisions by hand and checking its action state, speed, angle, camera and physics after each.
 * Every test starts from Play.Started, which resets the host and plays the intro, so no state
 * carries between tests. Host.Step advances the player by one step, and Host.Run advances it by a
 * stretch of time.
 */
using UnityEngine;
using Xunit;

public class RideTests {

	static CoasterTrack Track { get { return GameObject.Find("Track").GetComponent<CoasterTrack>(); } }

	[Fact]
	public void CarRidesWithinItsSpeedsTurnsToTheSlopeIsFollowedAndLeavesTheEnd(){
		CoasterCar car = Play.Started();
		Transform camera = Camera.main.transform;
		// The first sample sets both lowest and highest, and speedAtTop keeps the last speed seen
		// before x 52, which is the baseline for the downhill check.
		float lowest = float.MaxValue, highest = 0, speedAtTop = 0;

		while (car.currentAction == action.onTrack){
			Host.Step();
			// Checking again after the step keeps readings taken after the car has left the track
			// out of the speed range.
			if (car.currentAction != action.onTrack) break;
			lowest = System.Math.Min(lowest, car.speed);
			highest = System.Math.Max(highest, car.speed);
			if (car.transform.position.x < 52) speedAtTop = car.speed;
			// The one-unit window at x 60 to 61 samples a stretch partway down the slope.
			if (car.transform.position.x > 60 && car.transform.position.x < 61){
				// Downhill from the node at x 50 to the one at x 80 the car gains speed.
				Assert.True(car.speed > speedAtTop);
				Vector3 tangent = Track.GetTangent(car.bezierTime, car.currentNode);
				// Atan2 of a downhill tangent is negative, e.g. -30°, while eulerAngles.z comes
				// back in 0 to 360, so adding 360 gives 330 to compare, rounded to whole degrees.
				Assert.Equal(360 + Mathf.Atan2(tangent.y, tangent.x) * Mathf.Rad2Deg, car.transform.eulerAngles.z, 0);
				Assert.Equal(car.transform.position.x + car.camOffset.x, camera.position.x, 3);
			}
		}

		Assert.True(lowest >= car.minTrackSpeed && highest <= car.maxTrackSpeed);
		Assert.Equal(action.falling, car.currentAction);
		Assert.Null(car.track);
		Assert.False(car.rigidbody.isKinematic);
		// The track ends downhill, and the car leaves along it.
		Assert.True(car.transform.eulerAngles.z > 180 && car.rigidbody.velocity.y < 0);
		// Half a second of free fall must drop the car more than 3 units, so its non-kinematic
		// body is now moved by gravity.
		float y = car.transform.position.y;
		Host.Run(0.5f);
		Assert.True(car.transform.position.y < y - 3);
	}

	[Fact]
	public void SpaceBrakesToAStopReturnJumpsAndTheTrackTriggerLandsTheCar(){
		CoasterCar car = Play.Started();
		Host.Hold(KeyCode.Space);
		Host.Step();
		Assert.NotNull(GameObject.Find("CartBrake(Clone)"));
		// Holding Space for one second brings the car's speed down to exactly 0.
		Host.Run(1);
		Assert.Equal(0, car.speed);
		// On release braking ends and the speed restarts at minTrackSpeed.
		Host.Release(KeyCode.Space);
		Host.Step();
		Assert.False(car.braking);
		Assert.Equal(car.minTrackSpeed, car.speed, 3);

		Host.Hold(KeyCode.Return);
		Host.Step();
		Assert.Equal(action.jumping, car.currentAction);
		Assert.Null(car.track);
		Assert.True(car.boy.animation.IsPlaying("Jump") && car.girl.animation.IsPlaying("Jump"));
		// Return is held for a tenth of a second, and 0.05 seconds after release the jump has
		// turned into a fall.
		Host.Run(0.1f);
		Host.Release(KeyCode.Return);
		Host.Run(0.05f);
		Assert.Equal(action.falling, car.currentAction);

		// The landing trigger is sent by hand once the car's height reaches the track's height at
		// its x.
		Play.Until(() => car.transform.position.y <= Level.TrackY(Track, car.transform.position.x));
		float x = car.transform.position.x;
		Host.Trigger(car.gameObject, Track.gameObject);
		Assert.Equal(action.onTrack, car.currentAction);
		Assert.Same(Track, car.track);
		Assert.True(car.rigidbody.isKinematic);
		// The nearest of the node's samples to where the car came down: within half a sample's spacing.
		float halfSample = Track.nodes[car.currentNode].length / Track.NUM_CALC_SEGS / 2;
		Assert.InRange(car.transform.position.x, x - halfSample, x + halfSample);
		Assert.NotNull(car.transform.FindChild("Sparks(Clone)"));
		Assert.True(car.boy.animation.IsPlaying("Land"));
	}

	[Fact]
	public void TouchesOnTheLeftBrakeAndReleaseAndOnTheRightJump(){
		CoasterCar car = Play.Started();
		// The touch checks below run with the platform set to Android.
		Application.platform = RuntimePlatform.Android;
		Vector2 left = new Vector2(100, 100), right = new Vector2(700, 100);

		Host.Touch(left, TouchPhase.Began);
		Host.Step();
		Assert.True(car.braking);
		// A cancelled touch leaves the brake on, and only an ended touch releases it.
		Host.Touch(left, TouchPhase.Canceled);
		Host.Step();
		Assert.True(car.braking);
		Host.Touch(left, TouchPhase.Ended);
		Host.Step();
		Assert.False(car.braking);

		// Not within a tenth of a second of play restarting.
		Host.Touch(right, TouchPhase.Began);
		Host.Step();
		Assert.Equal(action.onTrack, car.currentAction);
		Host.Run(0.1f);
		Host.Touch(right, TouchPhase.Began);
		Host.Step();
		Assert.Equal(action.jumping, car.currentAction);
		// Two steps after the jump starts the car is already falling.
		Host.Step();
		Host.Step();
		Assert.Equal(action.falling, car.currentAction);
	}

	[Fact]
	public void LandingIsIgnoredOnTheTrackAJumpFloorsItsRiseWhileHeldAndHittingTheTrackSideDropsIt(){
		CoasterCar car = Play.Started();
		Vector3 position = car.transform.position;
		// The car is already on the track, so this trigger leaves its position unchanged and
		// spawns no landing effect.
		Host.Trigger(car.gameObject, Track.gameObject);
		Assert.Equal(position, car.transform.position);
		Assert.Null(GameObject.Find("CartLand(Clone)"));

		Host.Hold(KeyCode.Return);
		Host.Run(0.25f);
		Assert.Equal(action.jumping, car.currentAction);
		// After a quarter second of holding Return the car is still rising or level.
		Assert.True(car.rigidbody.velocity.y >= 0);
		GameObject side = Track.transform.FindChild("ColliderBelowTrack").gameObject;
		// Hitting the collider under the track turns the jump into a fall and turns collisions off
		// until the car leaves that collider.
		Host.CollisionEnter(car.gameObject, side);
		Assert.Equal(action.falling, car.currentAction);
		Assert.False(car.rigidbody.detectCollisions);
		Assert.NotNull(GameObject.Find("CartHit2(Clone)"));
		Host.CollisionExit(car.gameObject, side);
		Assert.True(car.rigidbody.detectCollisions);
	}
}
