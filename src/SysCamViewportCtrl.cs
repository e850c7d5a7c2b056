/*
 * Fits the camera viewport to a target aspect ratio by shrinking it to a centered band when the
 * screen's aspect differs, and maps viewportRect into that band.
 */
using UnityEngine;

public class SysCamViewportCtrl : MonoBehaviour {
	public float targetHeight = 960f;
	public float targetWidth = 640f;

	public Rect viewportRect = new Rect(0f, 0f, 1f, 1f);

	void Awake()
	{
	    ViewportSetting();
	}

	public void ViewportSetting() {
		// Cross-multiplied so the aspects compare without division; h < w means the screen is
		// narrower than the target, giving bars above and below. E.g. a 640x1136 screen against
		// the 640x960 target gives a height fraction of about 0.845 and an offset of about 0.077.
		float h = Screen.width * targetHeight;
		float w = Screen.height * targetWidth;

		// Skips when a screen size or target is zero or negative.
		if (h <= 0f || w <= 0f) {
			return;
		}

		Rect rect = camera.rect;
		if (h < w) {
			float rectHeight = h / w;
			float rateHeight = (1f - rectHeight) / 2f;

			rect.x = viewportRect.x;
			rect.y = viewportRect.y * rectHeight + rateHeight;
			rect.width = viewportRect.width;
			rect.height = viewportRect.height * rectHeight;
		} else {
			float rectWidth = w / h;
			float rateWidth = (1f - rectWidth) / 2f;

			rect.x = viewportRect.x * rectWidth + rateWidth;
			rect.y = viewportRect.y;
			rect.width = viewportRect.width * rectWidth;
			rect.height = viewportRect.height;
		}

		camera.rect = rect;
	}

	public void Setting(float height, float width) {
		targetHeight = height;
		targetWidth = width;
		ViewportSetting();
	}
}
