using UnityEngine;

/// <summary>
/// The first scene's script: starts the game, which loads the Login scene.
/// </summary>
public class AppStart : MonoBehaviour
{
	void Start()
	{
		// The options saved in PlayerPrefs (loaded by GameManager.Init) apply from the start.
		GameManager.Instance.SetOptionValue();
		GameManager.Instance.ApplicationStart();
	}
}
