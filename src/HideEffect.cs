using UnityEngine;

/// <summary>
/// A pooled effect (see GameManager.AddHitEffect): Show turns it on from the start and it turns
/// itself off after mfShowTime seconds, ready to be taken from the ring buffer again.
/// </summary>
public class HideEffect : MonoBehaviour
{
	public float mfShowTime = 1.0f;
	private float mfTime = 0;

	public void Show()
	{
		// Off and on again, so an effect still playing restarts from the beginning.
		gameObject.SetActive( false );
		gameObject.SetActive( true );
		mfTime = mfShowTime;
	}

	void Update()
	{
		mfTime -= Time.deltaTime;
		if ( mfTime <= 0 )
		{
			gameObject.SetActive( false );
		}
	}
}
