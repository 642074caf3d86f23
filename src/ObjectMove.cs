/*
 * Slides this object up from 100 units below over two seconds while the screen fades in.
 */
using UnityEngine;

public class ObjectMove : MonoBehaviour {

	// Use this for initialization
	void Start () {
		iTween.CameraFadeAdd();
		iTween.MoveFrom(gameObject, new Vector3(transform.position.x, transform.position.y-100, transform.position.z), 2);
		iTween.CameraFadeFrom(iTween.Hash("amount", 1f, "time",0.3f));
	}
}
