/*
 * Plays the named Jump, Land and Brake clips on the attached legacy animation component when
 * called.
 */
using UnityEngine;

public class CharacterController : MonoBehaviour {
    
	// Use this for initialization
	void Start () {
	
	}
	
	void Update () {
	}

    public void Jump() {
        animation.Play("Jump");
    }
    public void Land() {
        animation.Play("Land");
    }
    public void Brake() {
        animation.Play("Brake");
    }
}
