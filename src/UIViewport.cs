using UnityEngine;

/// <summary>
/// Crop the attached camera's rectangle so that it's always viewing just the region specified.
/// We want this instead of trying to use anchors in order to maintain consistent world
/// coordinate mappings relative to the source camera.
/// </summary>
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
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
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Normalized viewport rect; screen y grows upward, so the bottom-right point gives the
			// rect's y. Example: tl (100,500), br (300,200) on 1000x1000 gives (0.1, 0.2, 0.2,
			// 0.3).
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			// Orthographic size scales with the cropped height fraction.
			float size = fullSize * rect.height;

			// Assign only on change, since this runs every frame and in edit mode.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
