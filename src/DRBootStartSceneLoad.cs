/*
 * Pushes the splash scene with a dark fade and destroys its GameObject, doing nothing if no
 * transition controller exists.
 */
using UnityEngine;

public class DRBootStartSceneLoad : MonoBehaviour {

	private void OnStartScene()
	{
		if(DRSceneTransCtrl.Inst == null)
		{
			return;
		}

		DRSceneTransCtrl.Inst.PushScene("SplashScene", DRFadeManager.FadeType.DarkFade, true, false);
		Destroy(this.gameObject);
	}
}
