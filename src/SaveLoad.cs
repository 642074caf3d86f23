using UnityEngine;

/// <summary>
/// Static wrapper over PlayerPrefs for progress, midpoint, high score, sound and quality.
/// </summary>
public class SaveLoad {
	
	public static int numberOfLevels = 13;//excluding cutscenes and main menu
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public static void SetHighestLevel(int newHighestLevel)
	{
			// Stores the value as given, so callers check that it is higher.
			PlayerPrefs.SetInt("HighestLevel", newHighestLevel);//keep a record of the highest level reached to maintain progression
		PlayerPrefs.Save();
	}
	
	public static void SetMidPointReached(int newMidPointReached)
	{
		PlayerPrefs.SetInt("MidPointReached", newMidPointReached);//is the player at the midpoint of the level?
		PlayerPrefs.Save();
	}
	
	public static int GetHighestLevel()
	{
		// Returns 0 when nothing is saved, meaning no level has been reached.
		if(PlayerPrefs.HasKey("HighestLevel")==true)
		{	
			return PlayerPrefs.GetInt("HighestLevel");
		}
		else
		{	
			return 0;
		}
	}
	
	
	public static int GetMidPointReached()
	{
			return PlayerPrefs.GetInt("MidPointReached");
	}
	
	
	public static void LoadLevel(int level)
	{
		// Every load resets the midpoint to 0, so a level starts from its beginning.
		SetMidPointReached(0);
		Application.LoadLevel(level);
	}
	
	public static void LoadLevel(string level)
	{
		SetMidPointReached(0);
		Application.LoadLevel(level);
	}
	
	public static bool IsHighScore(int highScore)
	{
		// HighScore defaults to 0, so any positive first score counts as new.
		if(highScore > PlayerPrefs.GetInt("HighScore"))
		{
			PlayerPrefs.SetInt("HighScore", highScore);//player can only save a new highscore if it is beaten the current one
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public static int GetHighScore()
	{
		return PlayerPrefs.GetInt("HighScore");
	}
	
	/// <summary>
	/// Sound defaults to 1 (on). The method returns the state after toggling.
	/// </summary>
	public static bool ToggleSound()
	{
		if(PlayerPrefs.GetInt("Sound", 1) == 1)
		{
			PlayerPrefs.SetInt("Sound", 0);
			return false;
		}
		else
		{
			PlayerPrefs.SetInt("Sound", 1);
			return true;
		}
	}
	//is sound on or off?
	public static int GetVolume()
	{
		return PlayerPrefs.GetInt("Sound", 1);
	}
	
	/// <summary>
	/// 0 selects Fast in the menu, and any other value selects Fantastic.
	/// </summary>
	public static void SetQuality(int quality)
	{
		PlayerPrefs.SetInt("Quality", quality);
	}
	public static int GetQuality()
	{
		//defaults to fastest
		return PlayerPrefs.GetInt("Quality", 0);
	}
}
