using UnityEngine;

public class TitleHero : MonoBehaviour {

	/// <summary>
	/// The empty handler gives animation events named EffectEvent a receiver, so Unity does not
	/// report a missing one.
	/// </summary>
	void EffectEvent(AnimationEvent AniEvent)
	{
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
