/*
 * Flashes the object by tweening its x scale through chained 0.03-second iTween steps, with each
 * step's completion starting the next, then destroys it.
 */
using UnityEngine;

public class Sparks : MonoBehaviour {

	private float time = .03f;
	private float loops = 2;
	private float loop;
	
	// Use this for initialization
	void Start () {
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(-1,1,1), "time", time, "oncomplete", "Shrink", "oncompletetarget", gameObject, "easeType", "linear"));
		loop = 1;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void Shrink(){
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0,1,1), "time", time, "oncomplete", "Grow", "oncompletetarget", gameObject, "easeType", "linear"));
	}
	
	void Grow(){
		// With loops at 2, the first Grow tweens to full scale and the second ends, so x scale
		// goes -1, 0, 1, 0 before destruction.
		if (loop < loops){
			iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1,1,1), "time", time, "oncomplete", "Shrink", "oncompletetarget", gameObject, "easeType", "linear"));
			loop++;
		}else{
			End();
		}
	}
	void End(){
		Destroy(gameObject);
	}
}
