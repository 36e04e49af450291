using UnityEngine;

public class UVAnimation : MonoBehaviour {
	public float scrollSpeed = 0.5f;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// The offset comes from total time; e.g. speed 0.5 at 4 s gives 2.0.
		float offset = (Time.time * scrollSpeed);
		GetComponent<Renderer>().material.SetTextureOffset ("_MainTex", new Vector2(0, offset));
		
	}
}
