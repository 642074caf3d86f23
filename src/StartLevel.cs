/*
 * Sets up the level start by placing the player car at the last saved checkpoint and spawning
 * checkpoint markers. A saved checkpoint resumes with a black screen and a short camera ease.
 * Otherwise the intro fade, sound and camera move play while the car runs at a locked speed. The
 * car brakes on reaching this object's trigger, and a tap on the pulsing TapToStart button then
 * restores its speed limits and control. Meanwhile CheckMidPoint runs on a timer and saves each
 * checkpoint the car passes.
 */
using UnityEngine;

public class StartLevel : MonoBehaviour {
    private CoasterCar player;
    private GameObject tapToStart;
    private GameObject camMoveTo;
    public bool readyToStart = false;
    private CameraControl cameraControl;
    private Ray ray;
    private RaycastHit hit;
    public CoasterTrack[] midPointTracks;
    public int[] midPointNodes;
    public Texture2D camFadeTex;
    public AudioClip introAudio;
    public float startTrackSpeed = 10.0f;
    public MidPoint midPointObject;
    private MidPoint[] midPointObjects;
    private int nextMidPoint;

    /// <summary>
    /// Overwritten in Start with the car's own limits, then given back to the car after the intro
    /// ran it at startTrackSpeed.
    /// </summary>
    private float minTrackSpeed = 16.0f;
    private float maxTrackSpeed = 22.0f;

    // Use this for initialization
    void Start() {
        cameraControl = GameObject.FindWithTag("MainCamera").GetComponent<CameraControl>();
        tapToStart = GameObject.Find("TapToStart");
        player = GameObject.FindWithTag("Player").GetComponent<CoasterCar>();
        minTrackSpeed = player.minTrackSpeed;
        maxTrackSpeed = player.maxTrackSpeed;

        int midPointReached = SaveLoad.GetMidPointReached();
        // Out-of-range saves clamp to the last track: with 5 tracks a saved 7 becomes 4, so
        // nextMidPoint is 5 and CheckMidPoint returns at once.
        if (midPointReached >= midPointTracks.Length || midPointReached >= midPointNodes.Length) {
            midPointReached = midPointTracks.Length - 1;
        }
        player.SetStartPosition(midPointTracks[midPointReached], midPointNodes[midPointReached]);
        nextMidPoint = midPointReached + 1;
        // Polls every 0.2 seconds, starting 0.2 seconds in, rather than every frame.
        InvokeRepeating("CheckMidPoint", 0.2f, 0.2f);

        midPointObjects = new MidPoint[midPointTracks.Length];
        // Markers start at index 2, so entries 0 and 1 stay null; the calls to SetReached below
        // only use indexes from 2 upward.
        for (int i = 2; i < midPointTracks.Length; i++) {
            midPointObjects[i] = Instantiate(midPointObject, midPointTracks[i].nodes[midPointNodes[i]].transform.position, Quaternion.Euler(new Vector3(270, 180, 0))) as MidPoint;
        }
        if (midPointReached > 1) {
            midPointObjects[midPointReached].SetReached();
        }
        else {
            // A save of 0 or 1 is stored as 1, and checking resumes from index 2, the first index
            // with a marker.
            SaveLoad.SetMidPointReached(1);
            nextMidPoint = 2;
        }

        tapToStart.SetActive(false);
        // Any save above 0 skips the intro, including a save of 1, which has no marker.
        if (midPointReached > 0) {
            GameObject blackScreenStart = GameObject.FindWithTag("BlackScreenStart");
            blackScreenStart.renderer.enabled = true;
            blackScreenStart.GetComponent<MoveUpdateDestroy>().enabled = true;
            collider.enabled = false;
            player.Brake();
            // The camera target sits camOffset.y above the car at three quarters of camOffset.z;
            // the camera starts 3 units left of and above it and eases in over 1.5 seconds.
            Vector3 offset = new Vector3(player.transform.position.x, player.transform.position.y + player.camOffset.y, player.camOffset.z * 0.75f);
            cameraControl.transform.position = new Vector3(offset.x - 3, offset.y + 3, offset.z);
            cameraControl.transform.rotation = cameraControl.defaultCameraRotation;
            cameraControl.CameraCorrection(offset, cameraControl.defaultCameraRotation, 1.5f);
        }
        else {
            iTween.CameraFadeAdd();
            iTween.CameraFadeFrom(iTween.Hash("amount", 1.0f, "time", 0.7f, "easetype", "linear", "oncomplete", "DeleteCameraFade", "oncompletetarget", gameObject, "name", "startlevelfade"));

            if (introAudio != null) {
                AudioSource.PlayClipAtPoint(introAudio, transform.position);
            }

            camMoveTo = transform.FindChild("CamMoveTo").gameObject;
            cameraControl.CameraCorrection(camMoveTo.transform.position, camMoveTo.transform.rotation, 5.0f);
            // Equal limits hold the car at startTrackSpeed until the tap in Update restores the
            // stored limits.
            player.minTrackSpeed = startTrackSpeed;
            player.maxTrackSpeed = startTrackSpeed;
        }
    }

    // Update is called once per frame
    void Update() {
        if (readyToStart && Input.GetMouseButtonDown(0)) {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit)) {
                // Only a raycast hit on an object named TapToStart starts the run; other taps are
                // ignored while readyToStart stays true.
                if (hit.transform.name == "TapToStart") {
                    cameraControl.CameraCorrection(player.GetTargetCamOnTrack(), cameraControl.defaultCameraRotation, 1.0f);
                    player.autoControl = false;
                    player.minTrackSpeed = this.minTrackSpeed;
                    player.maxTrackSpeed = this.maxTrackSpeed;
                    player.UnBrake();
                    player.lastUnpauseTime = Time.timeSinceLevelLoad;
                    tapToStart.SetActive(false);
                }
            }
        }
    }

    void OnTriggerEnter(Collider trigger) {
        if (trigger.gameObject.tag == "Player") {
            ArrivedAtStartPoint();
        }
    }
    public void ArrivedAtStartPoint() {
        player.Brake();
        tapToStart.SetActive(true);
        iTween.MoveAdd(tapToStart.transform.FindChild("ButtonText").gameObject,
                                                          iTween.Hash("amount", new Vector3(0.0f, 0.0f, -0.2f),
                                                          "time", 0.5f,
                                                          "looptype", "pingPong",
                                                          "easetype", "easeInOutSine"));
        readyToStart = true;
        // Disabling the collider stops later trigger entries from repeating the braking and button
        // setup.
        this.collider.enabled = false;
    }

    public void CheckMidPoint() {
        if (nextMidPoint >= midPointTracks.Length)
            return;
        if (player.transform.position.x >= midPointTracks[nextMidPoint].nodes[midPointNodes[nextMidPoint]].transform.position.x) {
            // A dying car does not save; nextMidPoint is left unchanged, so the next tick checks
            // again.
            if (player.currentAction == action.dying)
                return;
            SaveLoad.SetMidPointReached(nextMidPoint);
            midPointObjects[nextMidPoint].SetReached(true);
            nextMidPoint++;
        }
    }

    /// <summary>
    /// Called when the intro fade completes; removes the overlay object that iTween created, found
    /// by name.
    /// </summary>
    private void DeleteCameraFade() {
        Destroy(GameObject.Find("iTween Camera Fade"));
    }

}
