using UnityEngine;

/// <summary>
/// An enemy's HP or cast gauge on the HUD (GameManager.AddGauge). It stays over the enemy's head:
/// the pelvis plus the enemy's mfGaugePosY.
/// </summary>
public class Gauge : MonoBehaviour
{
	protected Enemy mEnemy;
	protected UIProgressBar mProgressBar;

	void Awake()
	{
		mProgressBar = GetComponent<UIProgressBar>();
	}

	public void SetEnemy( Enemy oEnemy )
	{
		mEnemy = oEnemy;
		UpdatePosition();
	}

	public void SetProgress( float fProgress )
	{
		mProgressBar.value = Mathf.Clamp01( fProgress );
	}

	void UpdatePosition()
	{
		Vector3 WorldPos = mEnemy.mPelvisTransform.position + new Vector3( 0, mEnemy.mfGaugePosY, 0 );
		transform.localPosition = GameManager.Instance.WorldToUIScreenPos( WorldPos );
	}

	void LateUpdate()
	{
		// The enemy destroys its gauges when it goes (Enemy.OnDestroy), so it is here while the
		// gauge is.
		UpdatePosition();
	}
}
