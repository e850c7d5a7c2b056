/*
 * Builds a full-screen background under this object at start, or removes this component when
 * UseBackground is off. The instantiated RefBackground must carry a Camera and a
 * SysCamViewportCtrl, plus children named Background, FlameHeader, FlameFooter, FadeHeader and
 * FadeFooter with UI widgets, all sized here in screen pixels. On screens whose width-to-height
 * ratio is at or below WIDE, the frame sprites are stretched to screen width and the fades fill
 * the space out to the screen edges. On wider screens those four children are hidden.
 */
using UnityEngine;

public class SysBackground : MonoBehaviour {
	public bool UseBackground;
	public GameObject RefBackground;

	void Start() {
		if (!UseBackground) {
			RemoveBackgroundComponent();
			return;
		}

		GameObject bg = Instantiate(RefBackground) as GameObject;
		bg.name = "_SysBackground";
		bg.transform.parent = transform;

		int h = Screen.height;
		int w = Screen.width;

		Camera cam = bg.GetComponent<Camera>();
		// Integer half of the screen height, so one world unit matches one pixel; e.g. h = 1280
		// gives 640.
		cam.orthographicSize = h / 2;

		SysCamViewportCtrl ctrl = bg.GetComponent<SysCamViewportCtrl>();
		// Passing the screen size as the target makes both products in ViewportSetting equal, so
		// the else branch runs with a width fraction of 1 and the camera keeps a full-screen
		// viewport.
		ctrl.Setting(h, w);

		Transform tBg = bg.transform.FindChild("Background");
		UITexture texBg = tBg.GetComponentInChildren<UITexture>();
		texBg.height = h;
		texBg.width = w;

		Transform tFlameHeader = bg.transform.FindChild("FlameHeader");
		Transform tFlameFooter = bg.transform.FindChild("FlameFooter");
		Transform tFadeHeader = bg.transform.FindChild("FadeHeader");
		Transform tFadeFooter = bg.transform.FindChild("FadeFooter");

		const float WIDE = 0.5634861f;
		float boardRate = (float)w / (float)h;

		if (boardRate <= WIDE) {
			// Scale from a 640-wide layout, e.g. w = 720 gives 1.125 and puts the header frame at
			// y = 540.
			float rate = (float) w / 640f * 1f;

			UISprite sprFlmH = tFlameHeader.GetComponentInChildren<UISprite>();
			UISprite sprFlmF = tFlameFooter.GetComponentInChildren<UISprite>();

			tFlameHeader.position = new Vector3(tFlameHeader.position.x, 480f * rate, tFlameHeader.position.z);
			tFlameFooter.position = new Vector3(tFlameFooter.position.x, -480f * rate, tFlameFooter.position.z);

			// Scaled to screen width while keeping its aspect and truncating to int, e.g. a 320x50
			// sprite on w = 640 becomes 640x100.
			sprFlmH.height = (int)(((float)sprFlmH.height * (float)w / sprFlmH.width));
			sprFlmH.width = w;

			sprFlmF.height = (int)(((float)sprFlmF.height * (float)w / sprFlmF.width));
			sprFlmF.width = w;

			// Each fade starts at the outer edge of its frame: above the header, below the footer.
			tFadeHeader.position = new Vector3(tFadeHeader.position.x, tFlameHeader.position.y + sprFlmH.height, tFadeHeader.position.z);
			tFadeFooter.position = new Vector3(tFadeFooter.position.x, tFlameFooter.position.y - sprFlmF.height, tFadeFooter.position.z);

			UISprite sprFade = tFadeHeader.GetComponentInChildren<UISprite>();
			UISprite sprFadeFooter = tFadeFooter.GetComponentInChildren<UISprite>();

			// Fills from the fade's y up to half the screen height, e.g. h = 1280 with the fade at
			// 580 gives 60; the footer uses its negated y for the lower half.
			sprFade.height = (int)((((float)h) / 2) - tFadeHeader.position.y);
			sprFade.width = w;

			sprFadeFooter.height = (int)((((float)h) / 2) - -tFadeFooter.position.y);
			sprFadeFooter.width = w;
		} else {
			tFlameHeader.gameObject.SetActive(false);
			tFlameFooter.gameObject.SetActive(false);
			tFadeHeader.gameObject.SetActive(false);
			tFadeFooter.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Removes just this component; the GameObject and its other components stay.
	/// </summary>
	void RemoveBackgroundComponent() {
		RefBackground = null;
		Destroy(this.gameObject.GetComponent<SysBackground>());
	}

}
