/*
 * Exercises hazards on a started coaster car and on enemy carts. Hazard<T> builds a box-collided
 * object with component T, and Host.Trigger reports its contact with the car. Straight and the
 * hill track give fresh tracks after a host reset, and Enemy seats an EnemyCar on one of their
 * nodes at a set speed. Assertions cover dying and reload, spin and throw by hazard side, lava,
 * death triggers, the crusher, track ends, meeting carts, the roller and lava balls.
 */
using UnityEngine;
using Xunit;

public class HazardTests {

	static GameObject Hazard<T>(Vector3 position) where T : Component {
		GameObject hazard = Level.Make(typeof(T).Name, position);
		hazard.AddComponent<BoxCollider>();
		hazard.AddComponent<T>();
		return hazard;
	}

	[Fact]
	public void AHitCarDiesAndTheLevelReloads(){
		CoasterCar car = Play.Started();
		Host.Trigger(Hazard<StaticEnemy>(car.transform.position + new Vector3(5, 0, 0)), car.gameObject);

		Assert.Equal(action.dying, car.currentAction);
		Assert.False(car.rigidbody.isKinematic);
		// A hit turns the car into a physics body: no longer kinematic, and a trigger under
		// gravity.
		Assert.True(car.collider.isTrigger && car.rigidbody.useGravity);
		Assert.NotNull(GameObject.Find("CartHit(Clone)"));
		GameObject blackScreen = GameObject.FindWithTag("BlackScreenEnd");
		// The black screen comes on between 1.4 and 1.6 after the hit. By 2.7 the car is gone and
		// level 1 has reloaded with a fresh car on its track.
		Host.Run(1.4f);
		Assert.False(blackScreen.renderer.enabled);
		Host.Run(0.2f);
		Assert.True(blackScreen.renderer.enabled && blackScreen.GetComponent<MoveUpdateDestroy>().enabled);

		Host.Run(1.1f);
		Assert.True(car == null);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(action.onTrack, Play.Car.currentAction);
	}

	[Fact]
	public void HitsSpinAndThrowTheCarByTheSideTheHazardIsOn(){
		CoasterCar car = Play.Started();
		float s = car.speed;
		Vector3 at = car.transform.position;
		System.Func<GameObject, Vector3> hit = hazard => {
			// Angular velocity is zeroed before each trigger, so each reading holds only that
			// hit's spin.
			car.rigidbody.angularVelocity = Vector3.zero;
			Host.Trigger(hazard, car.gameObject);
			return car.rigidbody.angularVelocity;
		};

		// Spin grows with the square of speed and takes its sign from the hazard's side. At s =
		// 10, a hazard ahead gives z 120 and one behind gives −120. An EnemyCar adds 80 instead of
		// 20, giving 180.
		Assert.Equal(s * s + 20, hit(Hazard<StaticEnemy>(at + new Vector3(5, 0, 0))).z, 2);
		Assert.Equal(new Vector3(s * 0.5f, 16, -2), car.rigidbody.velocity);
		Assert.Equal(-s * s - 20, hit(Hazard<StaticEnemy>(at + new Vector3(-5, 0, 0))).z, 2);
		// Hazards below or above add an x spin of −500. One straight below gives a negative z,
		// like a hazard behind.
		Assert.Equal(new Vector3(-500, 0, -s * s - 20), hit(Hazard<Rotate>(at + new Vector3(0, -5, 0))));
		Assert.Equal(new Vector3(-500, 0, s * s + 20), hit(Hazard<FlattenEnemy>(at + new Vector3(5, 5, 0))));
		Assert.Equal(s * s + 80, hit(Hazard<EnemyCar>(at + new Vector3(5, 0, 0))).z, 2);
		// An EnemyCar throws the car away from itself: one ahead gives x velocity −s/2, and one
		// behind gives +s/2.
		Assert.Equal(-s * 0.5f, car.rigidbody.velocity.x, 3);
		Assert.Equal(-s * s - 80, hit(Hazard<EnemyCar>(at + new Vector3(-5, 0, 0))).z, 2);
		Assert.Equal(s * 0.5f, car.rigidbody.velocity.x, 3);
	}

	[Fact]
	public void LavaKillsSilentlyAndADeathTriggerShortensTheWait(){
		CoasterCar car = Play.Started();
		GameObject lava = Hazard<LavaTrigger>(car.transform.position);
		lava.GetComponent<LavaTrigger>().lavaSplash = Host.Prefab("LavaSplash");
		Host.Trigger(lava, car.gameObject);

		Assert.Equal(action.dying, car.currentAction);
		Assert.Equal(new Vector3(0, -5, 0), car.rigidbody.velocity);
		Assert.Null(GameObject.Find("CartHit(Clone)"));
		Assert.NotNull(GameObject.Find("LavaSplash(Clone)"));

		Host.Trigger(Hazard<DeathTrigger>(car.transform.position), car.gameObject);
		// The death trigger cuts the wait to 0.5, so the black screen is on within 0.6 instead of
		// after 1.4.
		Assert.Equal(0.5f, car.deathWaitTime);
		Host.Run(0.6f);
		Assert.True(GameObject.FindWithTag("BlackScreenEnd").renderer.enabled);
	}

	[Fact]
	public void FlattenEnemySwingsOutSlowlyAndSmacksBack(){
		Host.Reset();
		FlattenEnemy enemy = Hazard<FlattenEnemy>(Vector3.zero).GetComponent<FlattenEnemy>();
		enemy.translate = new Vector3(0, 4, 0);
		// With translate 4 and timeBack 1, the enemy is between 1 and 3 up after 0.5.
		enemy.timeBack = 1;
		enemy.flattenAudio = Level.Sound("Flatten");
		Host.Step();

		Host.Run(0.5f);
		Assert.InRange(enemy.transform.position.y, 1, 3);
		// It reaches exactly 4 within 0.6 more. Within 0.3 after that it is back near 0 and has
		// played its Flatten sound.
		Play.Until(() => enemy.transform.position.y == 4, 0.6f);
		Host.Run(0.3f);
		Assert.Equal(0, enemy.transform.position.y, 1);
		Assert.NotNull(GameObject.Find("Flatten(Clone)"));
	}

	static EnemyCar Enemy(CoasterTrack track, int node, float speed){
		GameObject go = Level.Make("EnemyCar", track.nodes[node].transform.position);
		go.AddComponent<Rigidbody>();
		go.AddComponent<BoxCollider>();
		go.AddComponent<AudioSource>();
		EnemyCar enemy = go.AddComponent<EnemyCar>();
		enemy.track = track;
		enemy.currentNode = node;
		enemy.speed = speed;
		return enemy;
	}

	// Straight, unless its end is raised.
	static CoasterTrack Straight(float endY = 0){
		// Resets the host, so a test must call it before building anything else.
		Host.Reset();
		Level.Make("Player", Vector3.zero).tag = "Player";
		return Level.Track("Track", false, new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(20, endY, 0));
	}

	[Theory]
	[InlineData(EnemyCar.behaviour.fall, 0)]
	[InlineData(EnemyCar.behaviour.fall, 5)]
	[InlineData(EnemyCar.behaviour.jump, 0)]
	[InlineData(EnemyCar.behaviour.reverse, 0)]
	public void EnemyCartRunsItsTrackAndFallsJumpsOrReversesAtTheEnd(EnemyCar.behaviour end, float endY){
		EnemyCar enemy = Enemy(Straight(endY), 1, 10);
		enemy.endTrackBehaviour = end;
		Host.Step();
		Assert.True(enemy.rigidbody.isKinematic && enemy.collider.isTrigger);
		// The loop stops when the cart leaves the track or turns round, with a limit of 2. From
		// node 1 at x 10 and speed 10, the end at x 20 is about a second away.
		Play.Until(() => enemy.currentAction != EnemyCar.action.onTrack || enemy.speed < 0, 2);

		if (end == EnemyCar.behaviour.reverse){
			Assert.Equal(-10, enemy.speed);
			float x = enemy.transform.position.x;
			Host.Run(0.5f);
			// Reversed at speed 10, it covers 5 back in 0.5.
			Assert.Equal(x - 5, enemy.transform.position.x, 0);
			return;
		}
		Assert.Equal(EnemyCar.action.falling, enemy.currentAction);
		Assert.Null(enemy.track);
		Assert.False(enemy.rigidbody.isKinematic);
		if (endY > 0){
			// Off a rising end it leaves climbing.
			Assert.True(enemy.rigidbody.velocity.y > 0);
			return;
		}
		// Off a flat end a falling cart keeps its speed of 10 along x, and a jumping one also gets
		// 60 upward.
		Assert.Equal(new Vector3(10, end == EnemyCar.behaviour.jump ? 60 : 0, 0), enemy.rigidbody.velocity);
	}

	[Fact]
	public void EnemyCartsMeetingReverseAndOneInADeathTriggerIsRemoved(){
		CoasterTrack track = Straight();
		EnemyCar one = Enemy(track, 0, 5), two = Enemy(track, 1, -5);
		Host.Step();
		Host.Trigger(one.gameObject, two.gameObject);
		Host.Trigger(two.gameObject, one.gameObject);
		Assert.Equal(-5, one.speed);
		Assert.Equal(5, two.speed);

		Host.Trigger(Hazard<DeathTrigger>(Vector3.zero), one.gameObject);
		Assert.Equal(EnemyCar.action.dying, one.currentAction);
		// A dying enemy cart is destroyed between 2.9 and 3.1 after the death trigger.
		Host.Run(2.9f);
		Assert.False(one == null);
		Host.Run(0.2f);
		Assert.True(one == null);
	}

	[Fact]
	public void EnemyRollerSpinsAndSpeedsDownASlopeUpToItsLimit(){
		Host.Reset();
		Level.Make("Player", Vector3.zero).tag = "Player";
		CoasterTrack hill = Level.Track("Hill", false, new Vector3(0, 40, 0), new Vector3(40, 20, 0), new Vector3(80, 0, 0));
		EnemyCar enemy = Enemy(hill, 0, 5);
		enemy.roller = true;
		EnemyRoller roller = enemy.gameObject.AddComponent<EnemyRoller>();
		roller.enemyCar = enemy;
		// Starting at speed 5 on a slope that falls 40 over 80, the speed reaches 7 to 12 within
		// 0.5. Two more seconds later it holds at its limit of 25.
		roller.trackGravity = -20;
		Host.Step();

		Host.Run(0.5f);
		Assert.InRange(enemy.speed, 7, 12);
		Assert.NotEqual(0, enemy.transform.eulerAngles.z);
		Host.Run(2);
		Assert.Equal(25, enemy.speed);
	}

	[Fact]
	public void LavaBallsRiseSplashAndWaitAndBouncingBallsBounceOffTrack(){
		Host.Reset();
		GameObject go = Level.Make("LavaBall", Vector3.zero);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<BoxCollider>();
		LavaBall ball = go.AddComponent<LavaBall>();
		ball.lavaSplash = Host.Prefab("Splash");
		ball.gravity = -20;
		ball.startSpeed = 10;
		ball.timeBetweenJumps = 1;
		GameObject bounce = Level.Make("Bouncing", Vector3.zero);
		EnemyLavaBallBouncing bouncing = bounce.AddComponent<EnemyLavaBallBouncing>();
		bouncing.gravity = -20;
		bouncing.jumpSpeed = 10;
		CoasterTrack track = Level.Track("Track", false, new Vector3(0, 0, 0), new Vector3(10, 0, 0));
		Host.Step();

		Host.Run(0.5f);
		// With start speed 10 and gravity −20, the ball is at 10·0.5 − ½·20·0.5² = 2.5 after 0.5.
		// That is its peak, and it is back at 0 at 1.0.
		Assert.Equal(2.5f, go.transform.position.y, 0);
		Assert.True(go.renderer.enabled);
		Assert.Equal(1, Play.Count("Splash(Clone)"));
		Host.Run(0.6f);
		// Once it has landed it is hidden with its collider off, and a second splash is made.
		// After timeBetweenJumps of 1 it shows again with a third splash.
		Assert.False(go.renderer.enabled || go.collider.enabled);
		Assert.Equal(2, Play.Count("Splash(Clone)"));
		Host.Run(1);
		Assert.True(go.renderer.enabled);
		Assert.Equal(3, Play.Count("Splash(Clone)"));

		float y = bounce.transform.position.y;
		Host.Trigger(bounce, track.gameObject);
		Host.Step();
		Assert.True(bounce.transform.position.y > y);
	}
}
