using UnityEngine;

/// <summary>
/// Builds one level in code from the game's scripts, joined as a scene joins them: a track, the
/// player car, the camera, the level start and checkpoints, the pause menu and the finish.
/// </summary>
public static class Level {

	public const string Name = "Cave 1";

	// Scene 0 is an empty main menu, so that the level is build index 1 as the menus load it.
	public static void Register(){
		Host.AddScene("MainMenu", () => { });
		Host.AddScene(Name, Build);
	}

	public static GameObject Make(string name, Vector3 position, GameObject parent = null){
		GameObject go = new GameObject(name);
		if (parent != null){
			go.transform.parent = parent.transform;
		}
		go.transform.position = position;
		return go;
	}

	public static AudioClip Clip(float length = 0.5f){
		return new AudioClip { name = "clip", length = length };
	}

	// A prefab that plays a clip where it is made.
	public static GameObject Sound(string name){
		GameObject sound = Host.Prefab(name);
		sound.AddComponent<AudioSource>().clip = Clip();
		return sound;
	}

	// Nodes with their two control points; built inactive, so Awake finds them set.
	public static CoasterTrack Track(string name, bool circuit, params Vector3[] points){
		GameObject go = new GameObject(name);
		go.SetActive(false);
		CoasterTrack track = go.AddComponent<CoasterTrack>();
		track.circuit = circuit;
		track.trackMaterial = new Material();
		track.Sleeper = Host.Prefab("Sleeper").transform;
		Nodes(track, points);
		go.SetActive(true);
		return track;
	}

	public static void Nodes(Bezier track, params Vector3[] points){
		track.smoothScale = 0.3f;
		track.nodes = new Node[points.Length];
		for (int i = 0; i < points.Length; i++){
			GameObject node = Make("Node" + i, points[i], track.gameObject);
			track.nodes[i] = node.AddComponent<CoasterNode>();
			track.nodes[i].controlPoints = new Transform[] { Make("In", points[i], node).transform, Make("Out", points[i], node).transform };
		}
	}

	// The height of the track at x, as the host sees where the car comes down; none where the
	// track's trigger strip stops, 1.5 short of its ends.
	public static float TrackY(Bezier track, float x){
		Vector3 best = track.nodes[0].transform.position;
		if (x < best.x + 1.5f || x > track.nodes[track.nodes.Length - 1].transform.position.x - 1.5f){
			return float.NegativeInfinity;
		}
		for (int i = 0; i < track.GetNodeCount(); i++){
			for (float t = 0; t <= 1; t += 0.01f){
				Vector3 p = track.Interpolate(t, i);
				if (System.Math.Abs(p.x - x) < System.Math.Abs(best.x - x)){
					best = p;
				}
			}
		}
		return best.y;
	}

	// The camera tagged MainCamera, that Camera.main finds.
	public static GameObject MainCamera(Vector3 position){
		GameObject camera = Make("Main Camera", position);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		return camera;
	}

	// A clickable button at a place in its parent, with its ButtonText.
	public static GameObject Button(string name, Vector3 local, GameObject parent){
		GameObject button = Make(name, parent.transform.position, parent);
		button.transform.localPosition = local;
		button.transform.localScale = new Vector3(1.5f, 0.8f, 0.2f);
		button.AddComponent<BoxCollider>();
		Make("ButtonText", button.transform.position, button).AddComponent<MeshRenderer>();
		return button;
	}

	static GameObject Screen(string tag, bool start){
		GameObject screen = Make(tag, Vector3.zero);
		screen.tag = tag;
		screen.AddComponent<MeshRenderer>().enabled = false;
		MoveUpdateDestroy mover = screen.AddComponent<MoveUpdateDestroy>();
		mover.enabled = false;
		mover.start = start;
		mover.totalTime = 1;
		mover.amount = new Vector3(0, 5, 0);
		return screen;
	}

	// The player car, with its riders, smoke, sounds and sparks.
	public static CoasterCar Car(){
		GameObject car = Make("CoasterCar", Vector3.zero);
		car.tag = "Player";
		Rigidbody body = car.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		car.AddComponent<BoxCollider>();
		car.AddComponent<AudioSource>();
		CoasterCar coasterCar = car.AddComponent<CoasterCar>();
		coasterCar.smoke = Make("Smoke", Vector3.zero, car).AddComponent<ParticleSystem>();
		coasterCar.boy = Make("Boy", Vector3.zero, car).AddComponent<CharacterController>();
		coasterCar.girl = Make("Girl", Vector3.zero, car).AddComponent<CharacterController>();
		coasterCar.boy.gameObject.AddComponent<Animation>();
		coasterCar.girl.gameObject.AddComponent<Animation>();
		coasterCar.cartMove = Clip();
		coasterCar.cartBraking = Clip();
		coasterCar.cartJumpAudio = Sound("CartJump");
		coasterCar.cartLandAudio = new GameObject[] { Sound("CartLand") };
		coasterCar.jumpGaspBoyAudio = new GameObject[] { Sound("GaspBoy") };
		coasterCar.jumpGaspGirlAudio = new GameObject[] { Sound("GaspGirl") };
		coasterCar.cartBrakeAudio = Sound("CartBrake");
		coasterCar.cartHitAudio = Sound("CartHit");
		coasterCar.cartHit2Audio = Sound("CartHit2");
		coasterCar.sparks = Host.Prefab("Sparks");
		coasterCar.sparks.AddComponent<Sparks>();
		return coasterCar;
	}

	public static void Build(){
		CoasterTrack track = Track("Track", false, new Vector3(0, 10, 0), new Vector3(25, 9, 0), new Vector3(50, 12, 0),
			new Vector3(80, 5, 0), new Vector3(110, 7, 0), new Vector3(140, 6, 0), new Vector3(160, 3, 0));

		GameObject camera = MainCamera(new Vector3(0, 12, -15));
		camera.AddComponent<CameraControl>();

		Car();

		GameObject midPoint = Host.Prefab("MidPoint");
		MidPoint marker = midPoint.AddComponent<MidPoint>();
		marker.lightBulb = Make("LightBulb", Vector3.zero, midPoint);
		marker.lightBulb.SetActive(false);
		marker.flash = Make("Flash", Vector3.zero, midPoint);
		marker.flash.AddComponent<MeshRenderer>().material = new Material();
		marker.flash.AddComponent<MidPointFlash>();
		marker.flash.SetActive(false);
		marker.reachedAudio = Clip();

		GameObject start = Make("StartLevel", new Vector3(22, 10, 0));
		start.tag = "StartLevel";
		start.AddComponent<BoxCollider>();
		Make("CamMoveTo", new Vector3(20, 13, -20), start);
		StartLevel startLevel = start.AddComponent<StartLevel>();
		startLevel.midPointTracks = new CoasterTrack[] { track, track, track };
		startLevel.midPointNodes = new int[] { 0, 1, 3 };
		startLevel.midPointObject = marker;

		Button("TapToStart", new Vector3(0, 1, 5), camera);
		Screen("BlackScreenStart", true);
		Screen("BlackScreenEnd", false);

		GameObject pauseMenu = Make("PauseMenu", camera.transform.position, camera);
		Button("Resume", new Vector3(-2, 0, 6), pauseMenu);
		Button("Retry", new Vector3(0, 0, 6), pauseMenu);
		Button("EndGame", new Vector3(2, 0, 6), pauseMenu);
		pauseMenu.SetActive(false);
		Make("InputControl", Vector3.zero).AddComponent<InputControl>().pauseMenuGui = pauseMenu;

		GameObject finish = Make("ReachFinish", new Vector3(130, 6, 0));
		finish.AddComponent<BoxCollider>();
		finish.AddComponent<ReachFinish>();
		GameObject levelClear = Button("LevelClearGui", new Vector3(0, -1, 5), camera);
		Make("Continue", levelClear.transform.position, levelClear);
	}
}
