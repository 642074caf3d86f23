/*
 * Drives endless mode through the test host. Open fixes the random seed and registers the menu,
 * generating and summary scenes as indices 0, 1 and 2. Loading the generating scene runs Build,
 * which lays a start track, a player or coaster car with GenerateLevel, four pooled pieces and a
 * hidden GameOver panel, and stores them in the fields the tests read. Tests either ride the car,
 * using Land to jump and land it, or move the bare player by hand.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EndlessTests {

	GenerateLevel generator;
	GameOver gameOver;
	CoasterTrack[] pieces;

	static Transform Prefab(string name){
		return Host.Prefab(name).transform;
	}

	void Build(bool car, int level){
		Level.MainCamera(new Vector3(0, 0, -10)).AddComponent<CameraControl>();
		// The third node, at x 40 and height 10, becomes the generator's initialLastNode.
		CoasterTrack start = Level.Track("StartTrack", false, new Vector3(0, 10, 0), new Vector3(20, 10, 0), new Vector3(40, 10, 0));
		GameObject player = Level.Make("Player", new Vector3(0, 10, 0));
		player.tag = "Player";
		if (car){
			Object.Destroy(player);
			CoasterCar coasterCar = Level.Car();
			coasterCar.Generating = true;
			coasterCar.track = start;
			player = coasterCar.gameObject;
		}
		generator = player.AddComponent<GenerateLevel>();
		generator.initialLastNode = start.nodes[2].gameObject;
		generator.level = level;
		generator.levelLength = 50;
		pieces = new string[] { "Regular", "Regular", "Regular", "Short" }.Select(pool => {
			// The first Regular call creates the pool parent and the next two find it. So three
			// Regular pieces share one parent, and the Short piece, pieces[3], has its own.
			GameObject parent = GameObject.Find(pool) ?? Level.Make(pool, Vector3.zero);
			CoasterTrack piece = Level.Track(pool, false, new Vector3(0, 0, 0), new Vector3(15, -2, 0), new Vector3(30, 0, 0));
			piece.transform.parent = parent.transform;
			return piece;
		}).ToArray();
		generator.crashedCartPrefab = Prefab("Crashed");
		generator.JumpingCartPrefab = Prefab("Jumping");
		generator.enemyCartPrefab = Prefab("Enemy");
		generator.enemyCartPrefab.gameObject.AddComponent<Rigidbody>();
		generator.enemyCartPrefab.gameObject.AddComponent<BoxCollider>();
		generator.enemyCartPrefab.gameObject.AddComponent<AudioSource>();
		generator.enemyCartPrefab.gameObject.AddComponent<EnemyCar>();
		generator.sceneryObject = Prefab("Scenery");
		generator.scoreTextMesh = Level.Make("Score", Vector3.zero).AddComponent<TextMesh>();

		GameObject over = Level.Make("GameOver", Vector3.zero);
		gameOver = over.AddComponent<GameOver>();
		TextMesh[] texts = new string[] { "NewScore", "HighScore", "HighScoreM", "NewHighScore", "NewHighScoreM" }.Select(name => {
			GameObject text = Level.Make(name, Vector3.zero, over);
			text.AddComponent<MeshRenderer>();
			return text.AddComponent<TextMesh>();
		}).ToArray();
		gameOver.newScore = texts[0];
		gameOver.highScore = texts[1];
		gameOver.highScoreM = texts[2];
		gameOver.newHighScore = texts[3];
		gameOver.newHighScoreM = texts[4];
		Level.Button("Play", new Vector3(-2, -2, 0), over);
		Level.Button("Menu", new Vector3(2, -2, 0), over);
		over.SetActive(false);
		generator.gameOver = gameOver;
	}

	void Open(bool car, int level = 0){
		Host.Reset();
		// A fixed seed makes the generated piece sequence repeat on every run, so the counts
		// asserted below stay stable.
		Random.seed = 1;
		Host.AddScene("MainMenu", () => { });
		Host.AddScene("Generating", () => Build(car, level));
		Host.AddScene("GeneratingSummary", () => {
			Level.MainCamera(new Vector3(0, 0, -10));
			Level.Make("Summary", Vector3.zero).AddComponent<GeneratingSummary>();
			Level.Make("Title", Vector3.zero).AddComponent<ObjectMove>();
		});
		Application.LoadLevel("Generating");
		Host.Step();
		Host.Step();
	}

	// The player jumps at the end of each piece, and the car lands on the piece it comes down to.
	void Land(CoasterCar car){
		Vector3 at = car.transform.position;
		// && binds tighter than ||, so the distance check runs only when the car is not jumping
		// and still holds a track. Return is held from 3 units before the track's last node, for
		// example from x 37 on a track ending at x 40.
		if (car.currentAction == action.jumping || car.track != null && at.x > car.track.nodes[car.track.nodes.Length - 1].transform.position.x - 3){
			Host.Hold(KeyCode.Return);
		}
		else {
			Host.Release(KeyCode.Return);
		}
		// This is the first active piece whose surface at the car's x is no more than 0.2 below
		// the car. Because of the array order, a Regular piece wins over Short when both qualify.
		CoasterTrack below = pieces.FirstOrDefault(p => p.gameObject.activeInHierarchy && at.y <= Level.TrackY(p, at.x) + 0.2f);
		if (car.currentAction == action.falling && below != null){
			Host.Trigger(car.gameObject, below.gameObject);
		}
	}

	[Fact]
	public void PiecesAreLaidAheadAsTheCarRidesTheLevelAndScoreRiseAndAFallEndsInTheSummary(){
		Open(true);
		CoasterCar car = Play.Car;
		// No correction has turned the camera yet, so it keeps its default rotation.
		Assert.Equal(Camera.main.GetComponent<CameraControl>().defaultCameraRotation, Camera.main.transform.rotation);
		Play.Until(() => {
			Land(car);
			return car.transform.position.x > 160;
		});
		Assert.Equal(3, generator.level);
		// The score is half a point per unit ridden past x 15, with up to 2 points of lag. At x
		// 161 the text must read 71 to 73.
		Assert.InRange(int.Parse(generator.scoreTextMesh.text), (car.transform.position.x - 15) / 2 - 2, (car.transform.position.x - 15) / 2);
		Assert.Contains(pieces, p => !p.gameObject.activeSelf);
		Assert.True(pieces.Count(p => p.gameObject.activeSelf) >= 2);
		Assert.NotNull(GameObject.Find("Scenery(Clone)"));

		Play.Until(() => Application.loadedLevel == 2, 10);
		Host.Step();
		string score = gameOver.newScore.text;
		// The first score is stored as the high score, so the new-high-score text shows it and the
		// plain high-score text is hidden.
		Assert.Equal(int.Parse(score), SaveLoad.GetHighScore());
		Assert.Equal(score, gameOver.newHighScore.text);
		Assert.False(gameOver.highScore.renderer.enabled);
		Assert.Same(GameObject.Find("Summary").transform, gameOver.transform.parent);
		Host.Run(0.25f);
		Assert.False(gameOver.newHighScore.renderer.enabled);
		Host.Run(3);
		Assert.True(gameOver.newHighScore.renderer.enabled);

		// Kept so that after Play the old panel can be checked as destroyed. Unity's == reports a
		// destroyed object as null.
		GameOver shown = gameOver;
		Host.Click(GameObject.Find("Play"));
		Host.Run(0.3f);
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(shown == null);
	}

	[Fact]
	public void AScoreBelowTheStoredHighScoreShowsTheStoredOneAndMenuLoadsTheMainMenu(){
		Open(false);
		SaveLoad.IsHighScore(500);
		Transform player = generator.transform;
		// (215 − 15) / 2 = 100, the score asserted after one step.
		player.position = new Vector3(215, 10, 0);
		Host.Step();
		Assert.Equal("100", generator.scoreTextMesh.text);
		player.position = new Vector3(100, -100, 0);
		Host.Run(0.4f);

		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal("100", gameOver.newScore.text);
		Assert.Equal("500", gameOver.highScore.text);
		Assert.False(gameOver.newHighScore.renderer.enabled);
		Assert.Equal(500, SaveLoad.GetHighScore());
		Host.Click(GameObject.Find("Menu"));
		Host.Run(0.3f);
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void TheLevelStopsAt100WherePiecesAreReusedCartsJumpAndSceneryFarBehindGoes(){
		Open(false, 99);
		// The player starts at level 99 and far along, and the level counter stops at 100.
		generator.transform.position = new Vector3(5001, 10, 0);
		Host.Run(3);

		Assert.Equal(100, generator.level);
		Assert.True(generator.lastNodePosition.x > 5026);
		Assert.All(pieces.Take(3), p => Assert.True(p.transform.position.x > 4500));
		Assert.NotNull(GameObject.Find("Jumping(Clone)"));
		// No scenery clone is left more than 500 behind x 5001.
		Assert.All(Host.SceneObjects().Where(g => g.name == "Scenery(Clone)"), g => Assert.True(g.transform.position.x >= 4501));

		// At level 100 a short piece starts a series of up to seven more, so far more than one
		// piece in eight is short.
		CoasterTrack shortPiece = pieces[3];
		int shorts = 0;
		// Each pass moves the player to the end of the latest piece and steps once. It counts the
		// passes where that end is the short piece's end node.
		for (int i = 0; i < 200; i++){
			generator.transform.position = generator.lastNodePosition;
			Host.Step();
			if (shortPiece.nodes[shortPiece.GetNodeCount()].transform.position == generator.lastNodePosition) shorts++;
		}
		// The bar of 50 is twice the 25 that one piece in eight would give.
		Assert.True(shorts > 200 / 4);
	}
}
