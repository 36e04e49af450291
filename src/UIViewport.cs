using UnityEngine;

/// <summary>
/// This script makes it easy to create a viewport widndow into the world. Great for displaying
/// models, such as heroes in the character selection screen. If the object you are displaying
/// uses its own camera (rather than being part of the same scene that the main camera renders),
/// such as is the case with RenderTexture use, the object should be put as the child of this
/// script with a corresponding separate camera attached, essentially emulating a viewport.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// Viewport rect is normalized to 0..1. Screen y grows upward, so the bottom-right
			// marker gives the bottom edge. For example, tl.x = 200 on a 1000-pixel-wide screen
			// gives x = 0.2.
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width,  (tl.y - br.y) / Screen.height);
			// Size scales with the region's height share, so fullSize applies only when the region
			// spans the whole screen height.
			float s = fullSize * rect.height;

			// Assigns only on change, since this runs every frame and also in edit mode.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != s) mCam.orthographicSize = s;
		}
	}
}
