using UnityEngine;

public class Text : MonoBehaviour {
	private TextMesh text;
	public Color colour;

	// Use this for initialization
	void Start () {
		text = transform.GetComponent<TextMesh>();
		// Colours the font's shared material, so every text using this font changes too.
		text.font.material.color = colour;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
