/*
 * Fades this object to transparent while shrinking it to zero scale over 0.2 seconds, then
 * destroys it when the fade completes.
 */
using UnityEngine;

public class MidPointFlash : MonoBehaviour {

	private float time = .2f;
	
	// Use this for initialization
	void Start () {
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 0f, "time", time, "oncomplete", "End", "oncompletetarget", gameObject, "easeType", "linear"));
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0,0,0), "time", time, "easeType", "linear"));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Shrinks the object to zero scale in a tenth of a second.
	/// </summary>
	void Back(){
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0,0,0), "time", .1f, "easeType", "linear"));
	}
	
	void End(){
		Destroy(gameObject);
	}
}
