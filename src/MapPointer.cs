using UnityEngine;

/// <summary>
/// Holds no behaviour of its own; the pointer is moved by LevelsMenu.
/// </summary>
public class MapPointer : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
