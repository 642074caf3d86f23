using UnityEngine;


/// <summary>
/// Adds no behaviour of its own to Node.
/// </summary>
public class CoasterNode : Node {
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
