/*
 * Runs two cutscene scenes on the stubbed engine and checks what they leave visible. The first
 * registers a scene whose builder wires a brake trigger, a director and two cameras. It loads that
 * scene, fires the trigger with the car, then sends the director's animation events as messages
 * and asserts after each group. The second wires cameras, a cutscene trigger, a tutorial overlay
 * and a sign by hand, then samples them at set game times.
 */
using UnityEngine;
using Xunit;

public class CutsceneTests {

	/// <summary>
	/// Filled in by Build, which the first test hands to Host.AddScene, so the test can reach the
	/// director and the trigger made inside the scene.
	/// </summary>
	Animator1 director;
	GameObject brakeTrigger;

	// The level with a cutscene: a trigger that brakes the car and starts the animator.
	void Build(){
		Level.Build();
		CoasterCar car = Play.Car;
		car.gameObject.AddComponent<Animation>();
		GameObject cutsceneCamera = Level.Make("CutsceneCamera", new Vector3(20, 10, -20));
		cutsceneCamera.AddComponent<Camera>();
		CutsceneCamera look = cutsceneCamera.AddComponent<CutsceneCamera>();
		look.target = car.gameObject;
		look.camFadeTex = new Texture2D(1, 1);
		// Starts off; the first test expects MineCartFall to turn this camera on and the main
		// camera off.
		cutsceneCamera.SetActive(false);

		GameObject animator = Level.Make("Animator", Vector3.zero);
		animator.AddComponent<Animation>();
		director = animator.AddComponent<Animator1>();
		// Left disabled here; after the brake trigger fires, the test expects its animation to be
		// playing and the car to be braking.
		director.enabled = false;
		director.mineCart = car;
		director.cameraA = Camera.main;
		director.cameraB = cutsceneCamera.camera;
		director.girl = car.girl.gameObject;
		director.boy = car.boy.gameObject;
		director.animationObjects = new GameObject[] { Level.Make("Rocks", Vector3.zero) };
		director.animationObjects[0].AddComponent<Animation>();
		director.blackFadeTex = new Texture2D(1, 1);
		director.fallAudio1 = director.voice1 = director.voice2 = Level.Clip();
		director.screamsAudio = Level.Sound("Screams");

		brakeTrigger = Level.Make("BrakeTrigger", Vector3.zero);
		BrakeAndActivateAnimator brake = brakeTrigger.AddComponent<BrakeAndActivateAnimator>();
		brake.player = car;
		brake.animator = director;
	}

	[Fact]
	public void TheCartBrakesTheAnimatorPlaysItsEventsSwapCamerasDropTheCartAndFadeToTheLevel(){
		Host.Reset();
		Level.Register();
		Host.AddScene("Cave 1Cutscene", Build);
		SaveLoad.LoadLevel("Cave 1Cutscene");
		Host.Step();
		Host.Run(1);
		CoasterCar car = Play.Car;
		Host.Trigger(brakeTrigger, car.gameObject);
		Host.Step();
		Assert.True(car.braking);
		Assert.True(director.animation.isPlaying);

		GameObject animator = director.gameObject, cameraA = director.cameraA.gameObject, cameraB = director.cameraB.gameObject;
		// Animation events are sent as messages by name, a few at a time, so each block of asserts
		// sees only the effects of the events sent before it.
		animator.SendMessage("MineCartFall");
		Assert.False(cameraA.activeSelf);
		Assert.True(cameraB.activeSelf);
		Assert.False(car.enabled);
		Assert.True(car.animation.IsPlaying("CoasterCarFall"));
		Assert.True(director.animationObjects[0].animation.isPlaying);
		Vector3 position = car.transform.position;
		Host.Run(0.5f);
		// Half a second on, the car is still where it was, and cameraB must face it: the unit
		// vector from camera to car lies within 0.001 of the camera's forward vector.
		Assert.Equal(position, car.transform.position);
		Assert.True(Vector3.Distance((position - cameraB.transform.position).normalized, cameraB.transform.forward) < 0.001f);
		Assert.Same(cameraB.GetComponent<CutsceneCamera>().camFadeTex, GameObject.Find("iTween Camera Fade").guiTexture.texture);

		animator.SendMessage("PlayScreamsAudio");
		animator.SendMessage("PlayVoiceAudio1");
		animator.SendMessage("GirlAnimate1");
		animator.SendMessage("BoyAnimate1");
		// The screams are expected as a clone parented to the car, and a voice line as a one-shot
		// audio object.
		Assert.Same(car.transform, GameObject.Find("Screams(Clone)").transform.parent);
		Assert.NotNull(GameObject.Find("One shot audio"));
		Assert.True(car.girl.animation.IsPlaying("CutsceneTalk1") && car.boy.animation.IsPlaying("BoyCutsceneTalk1"));

		animator.SendMessage("FadeOut");
		Assert.Same(director.blackFadeTex, GameObject.Find("iTween Camera Fade").guiTexture.texture);
		// FadeOut swaps the shared fade cover to the black texture; 3.1 seconds of game time
		// later, the level at index 1 must be loaded.
		Host.Run(3.1f);
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void CamerasLookAndSwitchTheTutorialSlidesAwayAndObjectsRiseAsTheScreenFadesIn(){
		Host.Reset();
		GameObject main = Level.MainCamera(new Vector3(0, 0, -10));
		GameObject target = Level.Make("Target", new Vector3(5, 5, 5));
		GameObject look = Level.Make("LookAt", Vector3.zero);
		look.AddComponent<CutsceneLookAt>().target = target;
		CutsceneTrigger1 cut = Level.Make("CutsceneTrigger", Vector3.zero).AddComponent<CutsceneTrigger1>();
		cut.oldCamera = main.camera;
		cut.newCamera = Level.Make("Camera2", Vector3.zero).AddComponent<Camera>();
		cut.newCamera.tag = "MainCamera";
		cut.newCamera.gameObject.SetActive(false);
		GameObject car = Level.Make("Car", Vector3.zero);
		car.AddComponent<BoxCollider>();
		car.AddComponent<CoasterCar>().enabled = false;
		TutorialOverlay overlay = Level.Make("Tutorial", Vector3.zero).AddComponent<TutorialOverlay>();
		overlay.delay = 1;
		overlay.startAudio = overlay.slideButtons = Level.Clip(2);
		overlay.arrow = Level.Make("Arrow", Vector3.zero, overlay.gameObject);
		overlay.screenSide = Level.Make("Side", Vector3.zero, overlay.gameObject);
		overlay.screenSide.AddComponent<MeshRenderer>().material = new Material();
		GameObject sign = Level.Make("Sign", new Vector3(0, 5, 0));
		sign.AddComponent<ObjectMove>();
		Host.Step();

		// One step after setup, the sign made at y 5 sits between -95 and -90. It must be back at
		// 5 after 2.45 seconds in all (0.5 + 0.75 + 0.2 + 1).
		Assert.InRange(sign.transform.position.y, -95, -90);
		Assert.Equal(1, Play.Count("One shot audio"));
		Host.Run(0.5f);
		// After 0.5 seconds, the LookAt object at the origin must face the target at (5, 5, 5).
		Assert.True(Vector3.Distance(new Vector3(5, 5, 5).normalized, look.transform.forward) < 0.001f);
		Host.Trigger(cut.gameObject, car);
		Assert.False(main.activeSelf);
		Assert.True(cut.newCamera.gameObject.activeSelf);
		// Right after the trigger, the fade cover exists at alpha 0, and the tutorial arrow and
		// side panel are partway through their animations.
		Assert.Equal(0, GameObject.Find("iTween Camera Fade").guiTexture.color.a);
		Assert.InRange(overlay.arrow.transform.localScale.y, 0.5f, 0.99f);
		Assert.True(overlay.screenSide.renderer.material.color.a < 1);

		Host.Run(0.75f);
		Assert.True(overlay.transform.position.y > 0);
		Assert.Equal(2, Play.Count("One shot audio"));
		Host.Run(0.2f);
		// The destroyed overlay compares equal to null through the stub's equality operator.
		Assert.True(overlay == null);
		Host.Run(1);
		Assert.Equal(5, sign.transform.position.y);
	}
}
