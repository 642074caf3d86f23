using UnityEngine;

public class LevelButton : MonoBehaviour {
	
	public Material blue;
	public Material white;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void ChangeToBlue (){
		// Expects a child named "Sphere"; without it the lookup finds nothing and this line fails.
		transform.FindChild("Sphere").renderer.material = blue;
	}
	
	public void ChangeToWhite (){
		transform.FindChild("Sphere").renderer.material = white;
	}
}
