/*
 * Shows the end-of-run scores. Its owner fills them in through SetScores, and Start marks the
 * object to survive the next scene load. SetScores either starts flashing a new high score or
 * shows the saved one. Update flashes that text and handles clicks on the Play and Menu buttons.
 * Each button starts a short camera fade that calls LoadLevel by name with the scene to open.
 */
using UnityEngine;

public class GameOver : MonoBehaviour {

	Ray ray;
	RaycastHit hit;


	
	public TextMesh newScore;
	public TextMesh highScore;
	public TextMesh highScoreM;
	public TextMesh newHighScore;
	public TextMesh newHighScoreM;
	
	private float timeSinceLastFlash = 0.0f;
	private int flashes = 0;
	private bool flashHighScore = false;
	public Material yellowFont;
	public Color yellowColor;

	void Start()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast (ray, out hit)) {
				if ( hit.transform.name == "Play" ){
					hit.transform.FindChild("ButtonText").renderer.enabled = false;
					// oncompleteparams hands the scene name to LoadLevel when the 0.2 s fade ends.
					iTween.CameraFadeTo(iTween.Hash("amount",1f, "time",0.2f, "oncomplete","LoadLevel", "oncompletetarget",gameObject,"oncompleteparams", "Generating" ));
				}
				if ( hit.transform.name == "Menu" ){
					hit.transform.FindChild("ButtonText").renderer.enabled = false;
					iTween.CameraFadeTo(iTween.Hash("amount",1f, "time",0.2f, "oncomplete","LoadLevel", "oncompletetarget",gameObject,"oncompleteparams","MainMenu" ));
				}	
			}
		}
		
		if (flashHighScore == true) {
			timeSinceLastFlash += Time.deltaTime;
			// A toggle happens only after more than 0.2 s. Flashes 1 to 14 toggle both texts, an
			// even count that leaves them as they began, and the 15th forces both visible and
			// stops.
			if (timeSinceLastFlash > 0.2f) {
				flashes++;
				if (flashes < 15) {
					newHighScore.renderer.enabled = !newHighScore.renderer.enabled;
					newHighScoreM.renderer.enabled = !newHighScoreM.renderer.enabled;
					timeSinceLastFlash = 0.0f;
					
				} else {
					newHighScore.renderer.enabled = true;
					newHighScoreM.renderer.enabled = true;
					flashHighScore = false;
				}
			}
		}
	}

	public void SetScores( int newScoreValue )
	{
		// Set current score
		newScore.text = newScoreValue.ToString();
	
		// If the new score is a high score,  flash
		if (SaveLoad.IsHighScore(newScoreValue))
		{
			//hide highscores
			highScore.renderer.enabled = false;
			// The saved high score is hidden so that only the flashing new score shows.
			highScoreM.renderer.enabled = false;
			
			// Set new high score
			newHighScore.text = newScoreValue.ToString();

			// Flash new high score
			flashHighScore = true;
			timeSinceLastFlash = 0.0f ;
			
		}
		else // If the new score is NOT a high score, display the highscore
		{
			// Hide the high score flash
			newHighScore.renderer.enabled = false;
			// The new-high-score texts stay hidden because no flashing starts in this branch.
			newHighScoreM.renderer.enabled = false;


			// Display Current High Score
			highScore.text = SaveLoad.GetHighScore().ToString();
		}
	}

    private void LoadLevel(string level) {
        Application.LoadLevel(level);
        // The object is destroyed when it loads a scene, so the copy kept alive by
        // DontDestroyOnLoad is not carried into that scene.
        Destroy(gameObject);
    }
}
