using UnityEngine;

/// <summary>
/// Carries the finished level and whether it was new across the scene load, found by the name
/// LevelInfo.
/// </summary>
public class PassToLevelMenu : MonoBehaviour {
	
	public int currentLevel =1;
	public bool newLevelReached;
	
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(gameObject);
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
