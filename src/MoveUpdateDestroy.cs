using UnityEngine;

public class MoveUpdateDestroy : MonoBehaviour {
	//	script that moves position of gameObject at start, and then destroys itself.
	
	public float totalTime;
	public Vector3 amount;
	
	private float time;
	
	private Vector3 fromPos;
	private Vector3 toPos;
	
	public bool start;

	// Use this for initialization
	void Start () {
		// Local positions, so the move is relative to the parent.
		fromPos = transform.localPosition;
		toPos = transform.localPosition + amount;
	}
	
	// Update is called once per frame
	void Update () {
		time += Time.deltaTime;
		
		// Needs totalTime above 0; at 0 it goes straight to the end step.
		if (time < totalTime) {
			transform.localPosition = Vector3.Lerp(fromPos,toPos,time/totalTime);
		}
		else{
			// A start mover tells StartLevel it arrived and removes itself; others end the run.
			if (start){
				GameObject.FindWithTag("StartLevel").GetComponent<StartLevel>().ArrivedAtStartPoint();
				Destroy(gameObject);
			}
			else{
				End();
			}
		}
	}
	
	void End(){
		// Without a GenerateLevel component the current scene reloads.
		if (GetComponent<GenerateLevel>()){
			GetComponent<GenerateLevel>().Die();
		}
		else {
			Application.LoadLevel(Application.loadedLevel);
		}
	}
}
