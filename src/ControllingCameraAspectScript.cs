/*
 * Fits the camera viewport to a centred 16:9 area once at start, adding bars above and below on
 * narrower screens or at the sides on wider ones.
 */
using UnityEngine;

public class ControllingCameraAspectScript : MonoBehaviour
{
	void Start()
	{
		float targetaspect = 16.0f / 9.0f;

		float windowaspect = (float)Screen.width / Screen.height;
		// Example: a 4:3 screen gives 1.333 / 1.778 = 0.75, so the viewport height is 0.75 with y
		// at 0.125.
		float scaleheight = windowaspect / targetaspect;
		Camera camera = GetComponent<Camera>();
		// if scaled height is less than current height, add letterbox
		if (scaleheight < 1.0f)
		{
			Rect rect = camera.rect;
			rect.width = 1.0f;
			rect.height = scaleheight;
			rect.x = 0;
			rect.y = (1.0f - scaleheight) / 2.0f;
			camera.rect = rect;
		}
		else // add pillarbox
		{
			float scalewidth = 1.0f / scaleheight;
			Rect rect = camera.rect;
			rect.width = scalewidth;
			rect.height = 1.0f;
			rect.x = (1.0f - scalewidth) / 2.0f;
			rect.y = 0;
			camera.rect = rect;
		}
	}
}
