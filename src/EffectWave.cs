using UnityEngine;

/// <summary>
/// Audioclip of effect.
/// </summary>
/// 
public class EffectWave : MonoBehaviour {
	
	public AudioClip Attack01;
	public AudioClip Skill01;
	public AudioClip Skill02;
	public AudioClip Hit;

	/// <summary>
	/// Values start at 1, and their order differs from the field order above.
	/// </summary>
	public enum Type {
		Attack01 = 1,
		Hit,
		Skill01,
		Skill02
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}
}
