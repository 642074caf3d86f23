using UnityEngine;

/// <summary>
/// Holds no behaviour; it only marks the prefab spawned along new track.
/// </summary>
public class MapTrackEffect : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
