using UnityEngine;

/// <summary>
/// The first scene's script: starts the game, which loads the Login scene.
/// </summary>
public class AppStart : MonoBehaviour
{
	void Start()
	{
		GameManager.Instance.ApplicationStart();
	}
}
