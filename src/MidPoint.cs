using UnityEngine;

public class MidPoint : MonoBehaviour {
	
	public bool reached = false;
	public GameObject lightBulb;
	public GameObject flash;
	public AudioClip reachedAudio;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void SetReached(){
		reached = true;
		lightBulb.SetActive(true);
	}

	/// <summary>
	/// The argument is never read; this overload adds the flash and a quiet sound.
	/// </summary>
	public void SetReached(bool playOnEffect){
		flash.SetActive(true);
		SetReached ();
		AudioSource.PlayClipAtPoint(reachedAudio,transform.position, 0.25f);
	}

}
