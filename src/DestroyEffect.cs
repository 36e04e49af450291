using UnityEngine;

/// <summary>
/// Destroys the effect.
/// </summary>
/// 

public class DestroyEffect : MonoBehaviour {
	/// <summary>
	/// The value is in seconds and is read once in Start. Changing it later has no effect.
	/// </summary>
	public float m_DestroyTime = 0.5f;

	// Use this for initialization
	void Start () {
		Destroy(gameObject, m_DestroyTime);
	}
	
}
