/*
 * Plays a scripted cutscene. Start plays the object's default animation. The other methods are
 * never called from this class; they switch between two cameras, start the cart's fall, play the
 * two characters' talk clips and play sounds at the cart. FadeOut fades to black, and iTween then
 * calls EndScene by name to load "Cave 1".
 */
using UnityEngine;

public class Animator1 : MonoBehaviour {

    public CoasterCar mineCart;
    public GameObject[] animationObjects;
    public Camera cameraA;
    public Camera cameraB;
    public GameObject girl;
    public GameObject boy;
    public Texture2D blackFadeTex;
    public AudioClip fallAudio1;
    public GameObject screamsAudio;
    public AudioClip voice1;
    public AudioClip voice2;
    // Use this for initialization
    void Start() {
        animation.Play();
    }

    // Update is called once per frame
    void Update() {

    }

    void MineCartFall() {
        ToggleCamera();
        // Disabling the cart's script stops its Update from running while the CoasterCarFall clip
        // moves the cart.
        mineCart.enabled = false;
        mineCart.animation.Play("CoasterCarFall");
        foreach (GameObject animationObject in animationObjects) {
            animationObject.animation.Play();
        }

    }

    void FadeOut() {
        iTween.CameraFadeSwap(blackFadeTex);
        // The fade takes 3 seconds at a linear rate.
        iTween.CameraFadeTo(iTween.Hash("amount", 1f, "time", 3f, "easetype", "linear", "oncomplete", "EndScene", "oncompletetarget", gameObject));
    }

    void EndScene() {
        Application.LoadLevel("Cave 1");
    }

    /// <summary>
    /// cameraA's active flag decides the swap, so if both cameras start inactive, cameraA is the
    /// one turned on.
    /// </summary>
    void ToggleCamera() {
        if (cameraA.gameObject.activeSelf) {
            cameraA.gameObject.SetActive(false);
            cameraB.gameObject.SetActive(true);
        } else {
            cameraB.gameObject.SetActive(false);
            cameraA.gameObject.SetActive(true);
        }
    }

    void GirlAnimate1() {
        girl.animation.Play("CutsceneTalk1");
    }

    void BoyAnimate1() {
        boy.animation.Play("BoyCutsceneTalk1");
    }
    void PlayFallAudio() {
        AudioSource.PlayClipAtPoint(fallAudio1, mineCart.transform.position, 0.5f);
    }

    void PlayScreamsAudio() {
        GameObject screamsSound = (GameObject)Instantiate(screamsAudio, mineCart.transform.position, Quaternion.identity);
        // Parenting the spawned sound to the cart makes it follow the cart as it falls.
        screamsSound.transform.parent = mineCart.gameObject.transform;
    }

    void PlayVoiceAudio1() {
        AudioSource.PlayClipAtPoint(voice1, mineCart.transform.position, 0.5f);
    }

    void PlayVoiceAudio2() {
        AudioSource.PlayClipAtPoint(voice2, mineCart.transform.position, 0.5f);
    }
}
