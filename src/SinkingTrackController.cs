/*
 * Sinks the parent object at sinkSpeed units per second and destroys it once it falls sinkDepth
 * below its starting height; with the defaults -5 and -20 that takes four seconds.
 */
using UnityEngine;

public class SinkingTrackController : MonoBehaviour {
    private float sinkDepthY;
    public float sinkSpeed = -5, sinkDepth = -20;

	// Use this for initialization
	void Start () {
        sinkDepthY = transform.parent.transform.position.y + sinkDepth;
	}
	
	// Update is called once per frame
	void Update () {
        float deltaTime = Time.deltaTime;
        transform.parent.transform.position = new Vector3(transform.parent.transform.position.x, transform.parent.transform.position.y + sinkSpeed * deltaTime, transform.parent.transform.position.z);
        if (transform.parent.transform.position.y < sinkDepthY)
            Destroy(transform.parent.gameObject);
    }
}
