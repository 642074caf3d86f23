using UnityEngine;

public class LavaMain : MonoBehaviour {
	
	private Vector2 mainOffset;	//scroll speed of texture
	public Vector2 mainOffsetSpeed = new Vector2(0,.5f);

	// Use this for initialization
	void  Start () {
	
	}
	
	// Update is called once per frame
	void  Update () {
		
		float deltaTime = Time.deltaTime;
	
		// The offset accumulates without wrapping; by default the texture scrolls 0.5 per second
		// in v.
		mainOffset = new Vector2(mainOffset.x + deltaTime*mainOffsetSpeed.x, mainOffset.y + deltaTime*mainOffsetSpeed.y);
		renderer.material.mainTextureOffset = mainOffset;
	}
}
