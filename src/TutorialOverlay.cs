/*
 * Shows a tutorial overlay that plays a start sound and pulses an optional arrow and screen-side
 * graphic. After delay seconds it slides up 3 units over 0.3 seconds, and End then destroys it.
 */
using UnityEngine;

public class TutorialOverlay : MonoBehaviour {
    public GameObject arrow;
    public GameObject screenSide;
    public float delay = 4.0f;
    private float time;
    public AudioClip slideButtons;
    public AudioClip startAudio;
    private bool playedAudio = false;

	// Use this for initialization
	void Start () {
        AudioSource.PlayClipAtPoint(startAudio, Camera.mainCamera.transform.position); 
        iTween.MoveAdd(gameObject, iTween.Hash("amount", new Vector3(0, 3, 0),
                                               "delay", delay,
                                               "time", 0.3f,
                                               "easeType", "easeInBack",
                                               "onComplete", "End",
                                               "onCompleteTarget", gameObject));
        if (arrow != null) {
            // Scaling by (1, 0.5, 1) halves the arrow's height and back again in a 0.4 second
            // loop.
            iTween.ScaleBy(arrow, iTween.Hash("amount", new Vector3(1, 0.5f, 1), "time", 0.4f, "looptype", "pingpong", "easetype", "linear"));
        }
        if (screenSide != null) {
            iTween.FadeTo(screenSide, iTween.Hash("alpha", 0, "time", 0.4f, "looptype", "pingpong", "easetype", "linear"));
        }
	}
	

	// Update is called once per frame
	void Update () {
        // Plays slideButtons once, on the first frame after delay seconds have passed, which is
        // when the slide-out begins; playedAudio stops it repeating.
        if (playedAudio)
            return;
        time += Time.deltaTime;
        if (time > delay) {
            AudioSource.PlayClipAtPoint(slideButtons, Camera.mainCamera.transform.position);
            playedAudio = true;
        }
    }
    void End() {
        Destroy(gameObject);
    }
}
