using UnityEngine;

/// <summary>
/// The field's main camera. It keeps the offset it has in the scene from the hero's start point
/// (the origin), eases after the hero every frame, and adds the shake and zoom the battle asks for.
/// </summary>
public class FollowTarget : MonoBehaviour
{
	public Hero mHero;
	public float mfFollowSpeed = 5.0f;
	// 씬에 놓인 카메라의 화각
	public float mfDefaultFOV = 30.0f;

	protected Vector3 mOffset;
	protected Vector3 mLookPos;

	protected float mfShakeIntensity = 0;
	protected float mfShakeDecay = 0;

	protected float mfFOV;
	protected float mfTargetFOV;
	protected float mfZoomSpeed = 0;

	void Awake()
	{
		mOffset = transform.position;
		mLookPos = Vector3.zero;
		mfFOV = mfDefaultFOV;
		mfTargetFOV = mfDefaultFOV;
	}

	/// <summary>
	/// Jumps to Pos at once, with no easing (a new hero in the field).
	/// </summary>
	public void SetLookPos( Vector3 Pos )
	{
		mLookPos = Pos;
		transform.position = GetCameraPos();
	}

	/// <summary>
	/// The shake loses fShakeDecay of its intensity every frame until it is gone.
	/// </summary>
	public void ShakeCamera( float fShakeIntensity, float fShakeDecay )
	{
		mfShakeIntensity = fShakeIntensity;
		mfShakeDecay = fShakeDecay;
	}

	/// <summary>
	/// Turns the view angle towards fTargetFOV at fZoomSpeed degrees a second.
	/// </summary>
	public void ZoomCamera( float fTargetFOV, float fZoomSpeed )
	{
		mfTargetFOV = fTargetFOV;
		mfZoomSpeed = fZoomSpeed;
	}

	/// <summary>
	/// A narrower view angle is shown as a camera closer to the look point along its offset: the
	/// hero fills the same part of the screen as it would with that angle.
	/// </summary>
	Vector3 GetCameraPos()
	{
		float fScale = Mathf.Sin( mfFOV * 0.5f * Mathf.Deg2Rad ) / Mathf.Cos( mfFOV * 0.5f * Mathf.Deg2Rad );
		float fDefaultScale = Mathf.Sin( mfDefaultFOV * 0.5f * Mathf.Deg2Rad ) / Mathf.Cos( mfDefaultFOV * 0.5f * Mathf.Deg2Rad );
		return mLookPos + mOffset * (fScale / fDefaultScale);
	}

	void LateUpdate()
	{
		if ( mHero )
		{
			mLookPos = Vector3.Lerp( mLookPos, mHero.transform.position, Time.deltaTime * mfFollowSpeed );
		}

		if ( mfFOV < mfTargetFOV )
		{
			mfFOV = Mathf.Min( mfFOV + mfZoomSpeed * Time.deltaTime, mfTargetFOV );
		}
		else if ( mfFOV > mfTargetFOV )
		{
			mfFOV = Mathf.Max( mfFOV - mfZoomSpeed * Time.deltaTime, mfTargetFOV );
		}

		Vector3 Pos = GetCameraPos();
		if ( mfShakeIntensity > 0 )
		{
			Vector2 ShakeVec = UnityEngine.Random.insideUnitCircle * mfShakeIntensity;
			Pos += new Vector3( ShakeVec.x, ShakeVec.y, 0 );
			mfShakeIntensity -= mfShakeDecay;
		}
		transform.position = Pos;
	}
}
