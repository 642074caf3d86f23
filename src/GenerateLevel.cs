using UnityEngine;
using System.Collections;

/// <summary>
/// Sits on the player: every distance is measured from this transform's x. Track pieces under
/// "Regular" and "Short" are pooled and reused; carts and scenery are instantiated.
/// </summary>
public class GenerateLevel : MonoBehaviour {

	public Vector3 lastNodePosition;
	public Transform trackPrefab;
	public Transform nodePrefab;
	public Transform crashedCartPrefab;
	public Transform enemyCartPrefab;
	public Transform JumpingCartPrefab;
	public GameObject initialLastNode;
	public GameOver gameOver;
	public TextMesh scoreTextMesh;
	private int shortTracksLeft = 0;
	
	private ArrayList tracks = new ArrayList();	//an arrayList of track in the game that can be queued
	/// <summary>
	/// Laid pieces, oldest first; index 0 is the one the player passed longest ago.
	/// </summary>
	private ArrayList activeTracks = new ArrayList();
	private ArrayList shortTracks = new ArrayList();	//an arrayList of track in the game that can be queued
	private ArrayList activeShortTracks = new ArrayList();
	public float trackDrawDistance = 25;
	public int trackDestroyDistance = 25;

	//Level variables
	public int levelLength = 100;	//the distance after which the level gets harder
	private int distanceTravelled = 0; //roughly the score of the player
	public int level;	//the current level
	private float difficulty; //percentage value of the level

	//enemy cart in track variables
	public int minEnemySpeed = 5; //the slowest the enemy car will go
	public int maxEnemySpeed = 15;	//the fastest the enemy car will go
	private int enemySpeedRange = 10;

	//link track variables
	public int minGapHeight = -5;
	public int maxGapHeight = 5;
	private int gapHeightRange;
	
	//scenery variables
	public Transform sceneryObject;
	public float sceneryDrawDistance = 100;
	public Vector3 lastSceneryPosition;
	
	// Use this for initialization
	void  Start () {
	
		iTween.CameraFadeAdd();

		lastNodePosition = initialLastNode.transform.position;	//set up the initial last node position
		
		// Level 0..100 maps to difficulty 0..1, which scales gap heights and enemy speed.
		difficulty = level/100f;
		gapHeightRange = maxGapHeight - minGapHeight;
			
		/*get all the regular tracks*/
		CoasterTrack[] t = GameObject.Find ("Regular").GetComponentsInChildren<CoasterTrack>(true);
		foreach( CoasterTrack track in t)	//wherever this script is attached, get component CoasterTrack and add it to the list 
		{
			tracks.Add(track);
			track.gameObject.SetActive(false);
		}

		/*get all the short/special tracks*/
		CoasterTrack[] t2 = GameObject.Find ("Short").GetComponentsInChildren<CoasterTrack>(true);
		
		foreach( CoasterTrack track in t2)	//wherever this script is attached, get component CoasterTrack and add it to the list 
		{
			shortTracks.Add(track);
			track.gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void  Update () {
	
		// With levelLength 100, level 0 becomes 1 past x = 100 and 2 past x = 200; at most one
		// level per frame.
		if (transform.position.x > (level+1) * levelLength) //if the player has travelled for a certain distance
		{			
			NextLevel();
		}

		if (activeTracks.Count > 0)
		{
			CoasterTrack firstTrack = (CoasterTrack)activeTracks[0];
			// Only the oldest piece is checked, one per frame; it goes back to the pool once the
			// player is trackDestroyDistance past its end node.
			if (transform.position.x > firstTrack.nodes[firstTrack.GetNodeCount()].transform.position.x + trackDestroyDistance)	//if the track is a certain distance away from player
			{
				activeTracks.RemoveAt(0);				
				tracks.Add(firstTrack);
				firstTrack.gameObject.SetActive(false);
			}
		}
		
		if (activeShortTracks.Count > 0)
		{
			CoasterTrack firstTrack = (CoasterTrack)activeShortTracks[0];
			if (transform.position.x > firstTrack.nodes[firstTrack.GetNodeCount()].transform.position.x + trackDestroyDistance)	//if the track is a certain distance away from player
			{
				activeShortTracks.RemoveAt(0);				
				shortTracks.Add(firstTrack);
				firstTrack.gameObject.SetActive(false);
			}
		}
		
		/*if next track is yet to be created, generate tracks */
		if (transform.position.x + trackDrawDistance >= lastNodePosition.x)
		{
			if (shortTracksLeft > 0)
			{	//still have tracks left from short tracks
				shortTracksLeft--;
				GenerateNewShortTrack ();
			} else {
				// One in eight chance of a short piece.
				int r = Random.Range(0,8); //chance to generate a short track
				if (r == 0)
				{
					// A fresh draw of 0..7, scaled by difficulty, gives how many short pieces follow.
					shortTracksLeft = (int)(Random.Range(0,8)*difficulty) ;
					GenerateNewShortTrack ();
				} else {
					GenerateNewTrack ();
				}
			}
			
		}
		
		/*if next scenery is yet to be created, generate scenery */
		if (transform.position.x + sceneryDrawDistance >= lastSceneryPosition.x)
		{
			GenerateNewScenery();
		}
		
		// Score is half the distance past x = 15: at x = 215 it shows 100.
		if (distanceTravelled < (transform.position.x-15)*0.5f) {
			distanceTravelled = (int)((transform.position.x-15)*0.5f);
		}
		scoreTextMesh.text = distanceTravelled.ToString();

		/*check if the player has died; if so, bring up the game over menu*/
		if (transform.position.y < lastNodePosition.y -30 ) {
		   Die();
		}
		
	}

	void GenerateNewTrack ()
	{
		CoasterTrack track;
		
		int trackNum = tracks.Count;	//number of tracks left in storage
		
		if (trackNum > 0)	//if we have unused tracks
		{
			int r = Random.Range(0, trackNum); //select a random track from the queue
			track = (CoasterTrack)tracks[r];
			
			tracks.RemoveAt(r);	//remove this from the queue
			activeTracks.Add(track); //put track at the end of the queue
		} else {
			// With the pool empty, the oldest laid piece is taken and moved ahead.
			track = (CoasterTrack)activeTracks[0];	//use the first track
			activeTracks.RemoveAt(0);	// remove it from the queue
			activeTracks.Add(track); //put track at the end of the queue
		}
		
			track.gameObject.SetActive(true);	//turn it on
			// Each piece starts 3 units past the previous end, shifted by a gap scaled by
			// difficulty: at level 50 with -5..5, Random.Range(-2, 2) gives -2..1; at level 0,
			// always 0.
			track.transform.position = new Vector3(lastNodePosition.x+3, lastNodePosition.y+ Random.Range((int)(minGapHeight*difficulty), (int)(maxGapHeight*difficulty)),lastNodePosition.z); //set the new track at the last node position
			// Read after the move, so the next piece joins this one's new end.
			lastNodePosition = track.nodes[track.GetNodeCount()].transform.position; //get the position of the last node from the new track
			
			//add in other stuff
			for( int i = 0 ; i < (track.nodes.Length)-1 ; i++ )
			{
				// chooser 0..99 against level: at level 50, jumping cart 26%, enemy car 25%,
				// crashed cart 25%; at node 0 the enemy share becomes a crashed cart.
				int chooser = Random.Range(0,100);
			
				if (chooser <= level - 25) //jumps up - affects levels greater than 75
				{
					Transform newCart = (Transform)Instantiate(JumpingCartPrefab);
					newCart.transform.position = track.nodes[i].transform.position;
				} else if (chooser <= level && i != 0) //enemy car - affects levels greater than 50 with 100 as max; not on the first node
				{
					Transform newCart = (Transform)Instantiate(enemyCartPrefab);
					EnemyCar newEnemyCar = (EnemyCar)newCart.GetComponent("EnemyCar");
					// At level 50 the speed is 0.5 * 10 + 5 = 10.
					newEnemyCar.speed = difficulty * enemySpeedRange + minEnemySpeed;
					newCart.transform.position = track.nodes[i].transform.position;	//set it to the node position
				} 
				else if (chooser <= level + 25) //crashed cart - affects levels greater than 25
				{
					Transform newCart = (Transform)Instantiate(crashedCartPrefab);

					// The tangent turned a quarter turn in the xy plane gives a unit offset beside
					// the rail; for a piece heading along +x it points down.
					Vector3 normal = track.GetTangent(0.5f,i).normalized;
					normal = new Vector3(normal.y, -normal.x, normal.z);

					newCart.transform.position = track.Interpolate(0.5f,i) + normal;
				}
			}
	}

	void GenerateNewShortTrack ()
	{
		CoasterTrack track;
		
		int trackNum = shortTracks.Count;	//number of tracks left in storage
		
		if (trackNum > 0)	//if we have unused tracks
		{
			int r = Random.Range(0, trackNum); //select a random track from the queue
			track = (CoasterTrack)shortTracks[r];
			
			shortTracks.RemoveAt(r);	//remove this from the queue
			activeShortTracks.Add(track); //put track at the end of the queue
		} else {
			track = (CoasterTrack)activeShortTracks[0];	//use the first track
			activeShortTracks.RemoveAt(0);	// remove it from the queue
			activeShortTracks.Add(track); //put track at the end of the queue
		}
		
		track.gameObject.SetActive(true);	//turn it on
		track.transform.position = new Vector3(lastNodePosition.x+3, lastNodePosition.y+ Random.Range((int)(minGapHeight*difficulty), (int)(maxGapHeight*difficulty)),lastNodePosition.z); //set the new track at the last node position
		lastNodePosition = track.nodes[track.GetNodeCount()].transform.position; //get the position of the last node from the new track
		
		// add crashed cart
		if (track.gameObject.tag != "ClearTrack") {
			// Range(25,100) gives 25..99, so below level 25 there is never a cart and at level 100
			// there always is one.
			int chooser = Random.Range(25,100);
			if (chooser <= level) //crashed cart - affects levels greater than 25
			{
				Transform newCart = (Transform)Instantiate(crashedCartPrefab);
				
				Vector3 normal = track.GetTangent(0.9f,0).normalized;
				normal = new Vector3(normal.y, -normal.x, normal.z);
				
				// Placed 90% along the first segment, 1.3 units off the rail.
				newCart.transform.position = track.Interpolate(0.9f,0) + normal*1.3f;
			}
		}
		}
		

	
	void GenerateNewScenery () //used when the player gets within a certain distance to the end of the tracks
	{
		Transform newScenery = (Transform)Instantiate(sceneryObject);
		// Scenery is spaced sceneryDrawDistance apart along x, 50 below the player at z = 50.
		newScenery.position = new Vector3(lastSceneryPosition.x+sceneryDrawDistance, transform.position.y-50, 50); //set the new scenery ahead of the last scenery position
		newScenery.gameObject.AddComponent("DestroyOnDistance");
		DestroyOnDistance dest = (DestroyOnDistance)newScenery.gameObject.GetComponent("DestroyOnDistance");
		dest.player = gameObject;
		dest.destroyDistance = 500;
		
		lastSceneryPosition = newScenery.position;
	}
	
	void NextLevel () //increase the level and speed when player has travelled some distance
	{
		// Caps the level at 100 so difficulty never exceeds 1.
		if (level >= 100) {
			return;
		}
		level ++;	//up the level
		difficulty = (level)/100f; //scale the level difficulty
	}
	
	public void Die()
	{
		// The score screen only comes up once the 0.3 s fade to black completes.
		iTween.CameraFadeTo(iTween.Hash("amount",1f,"time",0.3f,"oncomplete","CompleteDeath", "onCompleteTarget",gameObject));		
	}
			
	public void CompleteDeath()
	{
		// Activated before SetScores so its texts are shown when set.
		gameOver.gameObject.SetActive(true);
		gameOver.SetScores(distanceTravelled);
		Application.LoadLevel("GeneratingSummary");
	}
}
